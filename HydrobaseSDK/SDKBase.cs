using System;
using System.IO;
using WareForms;
using Hydrobase;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Reflection;

namespace HydrobaseSDK
{
    /// <summary>
    /// Process-wide settings shared by the host and add-ins; every field is static, so one value
    /// serves all instances and threads.
    /// </summary>
    public class SDKBase
    {
    
        /// <summary>
        /// Short name of the Database
        /// </summary>
        public static string DataBasesName;

        /// <summary>
        /// Path of targetted database
        /// </summary>
        public static string DataBasePath;

        /// <summary>
        /// Path of Users Bases directory
        /// </summary>
        public static string UserBasesPath;

        /// <summary>
        /// Main path of the user
        /// </summary>
        public static string UserMainPath;

        /// <summary>
        /// Path where user's backups are stored
        /// </summary>
        public static string UserBackupFolder;

        /// <summary>
        /// Path where user's reports are stored
        /// </summary>
        public static string UserReportFolder;

        /// <summary>
        /// User's password
        /// </summary>
        public static string UserPassword;

        /// <summary>
        /// Path where Active Dbs are stored
        /// </summary>
        public static string ActiveDbsPath;

        /// <summary>
        /// Path of an active table
        /// </summary>
        public static string ActiveTablePath;

        /// <summary>
        /// Name of the table in the active database
        /// </summary>
        public static string ActiveTableName;

        /// <summary>
        /// Path of the user's temporary directory
        /// </summary>
        public static string UsersTempDirectory;

        /// <summary>
        /// Path of the folder where funtional files are stored
        /// </summary>
        public static string SystemFolder;

        /// <summary>
        /// Path of the Application Preferences Directory
        /// </summary>
        public static string ApplicationPreferencesDir;

        /// <summary>
        /// Passphrase of the user's databases
        /// </summary>
        public static string UsersPassphrase;

        /// <summary>
        /// The path of the folder where Shared Databases are stored
        /// </summary>
        public static string SharedFolder;

        
        /// <summary>
        /// Path of the folder inside Shared Folder where sharede databases are stored
        /// </summary>
        public static string FolderofSharedDataBases;

        /// <summary>
        /// Path of the Shared System Folder  it should be under the SharedFolder
        /// </summary>
        public static string SharedSystemFolder;

        /// <summary>
        /// Path of the Application Preferences Folder that is shared across the Hoydrobase Network
        /// </summary>
        public static string SharedApplicationPreferencesDir;


        /// <summary>
        /// Kind of Hydro Plugin
        /// </summary>
        public enum HydroPluginKind
        {
            /// <summary>
            /// When derived will be the open any window with any permissions
            /// </summary>
            GeneralPlugin,
            /// <summary>
            /// When derived will be Search Option added to work only in the entry form.
            /// </summary>
            SearchHydroPlugin
        }

        /// <summary>
        /// The list of plugins loaded
        /// </summary>
        public static PluginCollection HBLoadedPlugins;

        /// <summary>
        /// Set by pluginSettingsManager.FindSettingsDir; stays null until the folder exists under
        /// ApplicationPreferencesDir.
        /// </summary>
        public static string PluginsSettingsDir;

     

              
        /// <summary>
        /// Returns the version of the SDK assembly
        /// </summary>
        public string GetHydrobaseSDKversion()
        {
            // Any failure is reported through BaseClass.errorhandling and the caller gets null
            // instead of an exception.
            try
            {
                // Reads the version of the assembly holding this code, not of the calling add-in.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }


        private string tSharedDbs;





    }
}
