using System;
using System.Reflection;
using System.Windows.Forms;
using TheDarkOwlLogger;
using Hydrobase;
using WareForms;
namespace HydroMultyUser
{
	//This Class Allows You to work with the Hydrobase
	public class HydroMultyUserCore
	{
		string oldText;
        TheDarkOwlLogger.TheDarkOwlLogger Bugger = new TheDarkOwlLogger.TheDarkOwlLogger();
		public static string ApplFolder;
        Hydrobase.hydrobaseADO Hbado = new hydrobaseADO();

        //Core
        Hydrobase.MultyUser MultyUser = new Hydrobase.MultyUser();
        #region Misc Methods and Properties
        public HydroMultyUserCore()
        {

        }
        /// <summary>
        /// Returns the version of this class
        /// </summary>
        public string GetHydroMultyUserVersion ()
        {
          try{
          // This reads the version of the assembly holding this class, not of the host
          // application.
          return Assembly.GetExecutingAssembly().GetName().Version.ToString();
          }
          catch(Exception e)
            {
               Bugger.TakeTheException2(e,"HydroMultyUser", GetHydroMultyUserVersion());
               return null;
            }
        }
        #endregion
        /// <summary>
        /// This Method Initialise the Multy User Interface, must be started allways !!!
        /// </summary>
        /// <param name="AspEnabled">Is it an Asp Application using Folders ??</param>
        /// <param name="tForm">Your Form ! :(</param>
        public bool initialiseMultyUserInterface (bool AspEnabled,WareForm tForm)
        {
            try{
            string HbDir = null; //Default Null
            bool FirstStart = false;
            // The configuration is read before any folder lookup, so every GetUsersMainFolder call
            // below works from the freshly loaded settings.
            MultyUser.ReadConfig();

            #region  Config
            if (!AspEnabled)
            {
                string TheOSUser = System.Environment.UserName;
                
                // Either a missing main folder or a missing DataBases subfolder counts as a first
                // start, so a user whose DataBases folder was deleted is set up again and reported
                // as new.
                if (!System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(Environment.UserName)) || !System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(Environment.UserName) + "\\DataBases"))
                {
                   // This section creates the File System when the user uses it the First Time
					MultyUser.CreateHydrobaseFileSystem(Environment.UserName);
                    // The DataBases folder is created separately after CreateHydrobaseFileSystem;
                    // the existence check above depends on it being there afterwards.
                    Hbado.CreateFolder(MultyUser.GetUsersMainFolder(Environment.UserName) + "\\DataBases");
                    FirstStart = true;
                    // Ends the Configure Of the FileSystem
                }
                //Configure SDKBase
                HydrobaseSDK.SDKBase.UserMainPath = MultyUser.GetUsersMainFolder(Environment.UserName);
                // HbDir is never changed from null, so DataBasePath is always cleared here; the
                // databases are reached through UserBasesPath instead.
                HydrobaseSDK.SDKBase.DataBasePath = HbDir;
                HydrobaseSDK.SDKBase.UserBackupFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\" + Maintenance_Backup.BackupFolder;
                HydrobaseSDK.SDKBase.UserReportFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\Reports";
                // This is built from UserMainPath rather than from a new lookup, so it must stay
                // after UserMainPath is assigned; moving it earlier would join "\\DataBases" to
                // the previous or null value.
                HydrobaseSDK.SDKBase.UserBasesPath = HydrobaseSDK.SDKBase.UserMainPath  + "\\DataBases";
                HydrobaseSDK.SDKBase.UsersTempDirectory = HydrobaseSDK.SDKBase.UserMainPath + "\\tmp";
                // The form receives the same main path in both ApplicationFolder and Tag, so code
                // reading either one sees this user's root.
                tForm.ApplicationFolder = HydrobaseSDK.SDKBase.UserMainPath;
                tForm.Tag = HydrobaseSDK.SDKBase.UserMainPath;
             	// The SystemFolder value from GetSystemFolder is replaced two lines down, so the
             	// Systems subfolder of the main folder is what SDKBase ends up holding.
             	HydrobaseSDK.SDKBase.SystemFolder = MultyUser.GetSystemFolder(Environment.UserName);
                //Set the System Path (this changes)
                 HydrobaseSDK.SDKBase.SystemFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\System";
                 // The preferences folder depends on the form's ProductName, so two products
                 // sharing one user get separate option folders. The web branch below sets neither
                 // this nor the form.
                 HydrobaseSDK.SDKBase.ApplicationPreferencesDir = MultyUser.GetApplicationOptionsDir(Environment.UserName,tForm.ProductName);
            }
            else
            {
            	//Is an Asp APplication This Setting
            string TheOSUser = System.Environment.UserName;

                if (!System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(Environment.UserName)) || !System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(Environment.UserName) + "\\DataBases"))
                {
                    // This section creates the File System when the user uses it the First Time
					MultyUser.CreateHydrobaseFileSystem(Environment.UserName);
                    Hbado.CreateFolder(MultyUser.GetUsersMainFolder(Environment.UserName) + "\\DataBases");
                    FirstStart = true;
                    // Ends the Configure Of the FileSystem
                }
                
                // The web branch fills the same SDKBase paths as the desktop one, but leaves the
                // form and the preferences folder untouched.
                HydrobaseSDK.SDKBase.UserMainPath = MultyUser.GetUsersMainFolder(Environment.UserName);
                HydrobaseSDK.SDKBase.DataBasePath = HbDir;
                HydrobaseSDK.SDKBase.UserBackupFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\" + Maintenance_Backup.BackupFolder;
                HydrobaseSDK.SDKBase.UserReportFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\Reports";
                HydrobaseSDK.SDKBase.UserBasesPath = HydrobaseSDK.SDKBase.UserMainPath  + "\\DataBases";
                HydrobaseSDK.SDKBase.UsersTempDirectory = HydrobaseSDK.SDKBase.UserMainPath + "\\tmp";
                HydrobaseSDK.SDKBase.SystemFolder = MultyUser.GetSystemFolder(Environment.UserName);
                //Set the System Path (this changes)
                 HydrobaseSDK.SDKBase.SystemFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\System";
            }
           
            #endregion
            
            // A failure in the catch below also returns false, so false alone does not prove the
            // user's folders already existed.
            return (FirstStart);
         }
         catch(Exception e)
         {
            Bugger.TakeTheException2(e,"HydroMultyUser", GetHydroMultyUserVersion());
            return false;
         }
     }

        /// <summary>
        /// Without a form, the desktop branch only creates the folders and returns; SDKBase paths
        /// are set only when AspEnabled is true.
        /// </summary>
        public bool initialiseMultyUserInterface (bool AspEnabled)
        {
            try{
            string HbDir = null; //Default Null
            bool FirstStart = false;
            MultyUser.ReadConfig();

            #region  Config
            if (!AspEnabled)
            {
                

                if (!System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(Environment.UserName)) || !System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(Environment.UserName) + "\\DataBases"))
                {
                   // This section creates the File System when the user uses it the First Time
					MultyUser.CreateHydrobaseFileSystem(Environment.UserName);
                    Hbado.CreateFolder(MultyUser.GetUsersMainFolder(Environment.UserName) + "\\DataBases");
                    FirstStart = true;
                    // Ends the Configure Of the FileSystem
                }
            }
            else
            {
            	//Is an Asp APplication This Setting
                if (!System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(Environment.UserName)) || !System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(Environment.UserName) + "\\DataBases"))
                {
                    // This section creates the File System when the user uses it the First Time
					MultyUser.CreateHydrobaseFileSystem(Environment.UserName);
                    Hbado.CreateFolder(MultyUser.GetUsersMainFolder(Environment.UserName) + "\\DataBases");
                    FirstStart = true;
                    // Ends the Configure Of the FileSystem
                }
                
                HydrobaseSDK.SDKBase.UserMainPath = MultyUser.GetUsersMainFolder(Environment.UserName);
                HydrobaseSDK.SDKBase.DataBasePath = HbDir;
                HydrobaseSDK.SDKBase.UserBackupFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\" + Maintenance_Backup.BackupFolder;
                HydrobaseSDK.SDKBase.UserReportFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\Reports";
                HydrobaseSDK.SDKBase.UserBasesPath = HydrobaseSDK.SDKBase.UserMainPath  + "\\DataBases";
                HydrobaseSDK.SDKBase.UsersTempDirectory = HydrobaseSDK.SDKBase.UserMainPath + "\\tmp";
                HydrobaseSDK.SDKBase.SystemFolder = MultyUser.GetSystemFolder(Environment.UserName);
                //Set the System Path (this changes)
                 HydrobaseSDK.SDKBase.SystemFolder = MultyUser.GetUsersMainFolder(Environment.UserName) + "\\System";
            }
            
            	
            #endregion   
             return (FirstStart);
         }
         catch(Exception e)
         {
            Bugger.TakeTheException2(e,"HydroMultyUser", GetHydroMultyUserVersion());
            return false;
         }
     }
     /// <summary>
     /// This Method Initialise the Multy User Interface(Specifying A Custom Root Dir), must be started allways !!
     /// </summary>
     /// <param name="tForm">Your Form ! :(</param>
     /// <param name="AspEnabled">Are you using an Asp Application ?? Generaly false strings , you are using a regular app </param>
     /// <returns>Returns true if you are starting with this software for the first time</returns>
        public bool initialiseMultyUserInterface (WareForm tForm, bool AspEnabled, string customRootDir)
        {
            try{
            string HbDir = null; //Default Null
            bool FirstStart = false;
            MultyUser.ReadConfig();

            #region  Config
            if (!AspEnabled)
            {
                

                // A null root skips creation, yet the paths below are still built from it. In C# a
                // null string joins as empty, so a root of "C:\Data" gives "C:\Data\Reports",
                // while null gives just "\Reports".
                if (customRootDir != null && !System.IO.Directory.Exists(customRootDir))
                {
                   // This section creates the File System when the user uses it the First Time
                    Hbado.CreateFolder(customRootDir);
                    // Only the root folder itself is created here; DataBases, Reports, tmp and the
                    // backup folder are not, and first start means only that the root was missing.
                    FirstStart = true;
                    // Ends the Configure Of the FileSystem
                }
                //Configure SDKBase
                HydrobaseSDK.SDKBase.UserMainPath = customRootDir;
                HydrobaseSDK.SDKBase.DataBasePath = HbDir;
                // The backup folder name comes from Maintenance_Backup.BackupFolder, so renaming
                // it there moves backups for every overload at once.
                HydrobaseSDK.SDKBase.UserBackupFolder = customRootDir + "\\" + Maintenance_Backup.BackupFolder;
                HydrobaseSDK.SDKBase.UserReportFolder = customRootDir + "\\Reports";
                HydrobaseSDK.SDKBase.UserBasesPath = customRootDir  + "\\DataBases";
                // The temp path is taken from UserMainPath, which was just set to customRootDir,
                // so it equals customRootDir plus "\\tmp".
                HydrobaseSDK.SDKBase.UsersTempDirectory = HydrobaseSDK.SDKBase.UserMainPath + "\\tmp";
                tForm.ApplicationFolder = HydrobaseSDK.SDKBase.UserMainPath;
                tForm.Tag = HydrobaseSDK.SDKBase.UserMainPath;
                //Set the System Path (this changes)
                 HydrobaseSDK.SDKBase.SystemFolder = customRootDir;
                 HydrobaseSDK.SDKBase.ApplicationPreferencesDir = customRootDir ;
            }
            else
            {
            	//Is an Asp APplication This Setting
                if (customRootDir != null && !System.IO.Directory.Exists(customRootDir))
                {
                    // This section creates the File System when the user uses it the First Time
                    Hbado.CreateFolder(customRootDir);
                    FirstStart = true;
                    // Ends the Configure Of the FileSystem
                }
                
                HydrobaseSDK.SDKBase.UserMainPath = customRootDir;
                HydrobaseSDK.SDKBase.DataBasePath = HbDir;
                HydrobaseSDK.SDKBase.UserBackupFolder = customRootDir + "\\" + Maintenance_Backup.BackupFolder;
                HydrobaseSDK.SDKBase.UserReportFolder = customRootDir + "\\Reports";
                HydrobaseSDK.SDKBase.UserBasesPath = customRootDir  + "\\DataBases";
                HydrobaseSDK.SDKBase.UsersTempDirectory = HydrobaseSDK.SDKBase.UserMainPath + "\\tmp";
                // In this overload the web branch also updates the form, unlike the overloads that
                // derive the root from the user name.
                tForm.ApplicationFolder = HydrobaseSDK.SDKBase.UserMainPath;
                tForm.Tag = HydrobaseSDK.SDKBase.UserMainPath;
                //Set the System Path (this changes)
                 HydrobaseSDK.SDKBase.SystemFolder = customRootDir;
                 HydrobaseSDK.SDKBase.ApplicationPreferencesDir = customRootDir;
            }
           
            #endregion               
            return (FirstStart);
         }
         catch(Exception e)
         {
            Bugger.TakeTheException2(e,"HydroMultyUser", GetHydroMultyUserVersion());
            return false;
         }
     }

     /// <summary>
     /// This Method Initialise the Multy User Interface(Specifying A Custom Root Dir), must be started allways !!
     /// </summary>
     /// <param name="AspEnabled">Are you using an Asp Application ?? Generaly false strings , you are using a regular app </param>
     /// <param name="customRootDir">Custom root dir of the Database</param>
     /// <returns>Returns true if you are starting with this software for the first time</returns>
     public bool initialiseMultyUserInterface (bool AspEnabled,string customRootDir)
        {
            // This overload sets the same paths as the one taking a form, for callers that have no
            // WareForm to update.
            try{
            string HbDir = null; //Default Null
            bool FirstStart = false;
            MultyUser.ReadConfig();

            #region  Config
             if (!AspEnabled)
            {
                

                // A root that already exists gives false even if it is empty, since only the
                // root's existence is checked.
                if (customRootDir != null && !System.IO.Directory.Exists(customRootDir))
                {
                   // This section creates the File System when the user uses it the First Time
                    Hbado.CreateFolder(customRootDir);
                    FirstStart = true;
                    // Ends the Configure Of the FileSystem
                }
                //Configure SDKBase
                HydrobaseSDK.SDKBase.UserMainPath = customRootDir;
                HydrobaseSDK.SDKBase.DataBasePath = HbDir;
                HydrobaseSDK.SDKBase.UserBackupFolder = customRootDir + "\\" + Maintenance_Backup.BackupFolder;
                HydrobaseSDK.SDKBase.UserReportFolder = customRootDir + "\\Reports";
                HydrobaseSDK.SDKBase.UserBasesPath = customRootDir  + "\\DataBases";
                HydrobaseSDK.SDKBase.UsersTempDirectory = HydrobaseSDK.SDKBase.UserMainPath + "\\tmp";
                //Set the System Path (this changes)
                 HydrobaseSDK.SDKBase.SystemFolder = customRootDir;
                 HydrobaseSDK.SDKBase.ApplicationPreferencesDir = customRootDir ;
            }
            else
            {
            	//Is an Asp APplication This Setting
                if (customRootDir != null && !System.IO.Directory.Exists(customRootDir))
                {
                    // This section creates the File System when the user uses it the First Time
                    Hbado.CreateFolder(customRootDir);
                    FirstStart = true;
                    // Ends the Configure Of the FileSystem
                }
                
                HydrobaseSDK.SDKBase.UserMainPath = customRootDir;
                HydrobaseSDK.SDKBase.DataBasePath = HbDir;
                HydrobaseSDK.SDKBase.UserBackupFolder = customRootDir + "\\" + Maintenance_Backup.BackupFolder;
                HydrobaseSDK.SDKBase.UserReportFolder = customRootDir + "\\Reports";
                HydrobaseSDK.SDKBase.UserBasesPath = customRootDir  + "\\DataBases";
                HydrobaseSDK.SDKBase.UsersTempDirectory = HydrobaseSDK.SDKBase.UserMainPath + "\\tmp";
                //Set the System Path (this changes)
                 HydrobaseSDK.SDKBase.SystemFolder = customRootDir;
                 HydrobaseSDK.SDKBase.ApplicationPreferencesDir = customRootDir;
            }
             #endregion                 
            return (FirstStart);
         }
         catch(Exception e)
         {
            Bugger.TakeTheException2(e,"HydroMultyUser", GetHydroMultyUserVersion());
            return false;
         }
     }
		
         

    }//End of Class
} //End of namespace
