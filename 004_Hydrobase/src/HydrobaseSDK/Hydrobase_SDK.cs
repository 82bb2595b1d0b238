using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace HydrobaseSDK
{
    /// <summary>
    /// Empty subclass of Hydrobase.Cryptography, passed to every plug-in in MakeAction so the host
    /// can add shared content without changing the abstract signature.
    /// </summary>
    public class PluginContent : Hydrobase.Cryptography
    {

    }

    /// <summary>
    /// Contract every plug-in implements. The host calls MakeAction with the shared content, the
    /// active form, an arbitrary object and free string parameters, so each plug-in has to agree
    /// with its caller on what tobj and tparam hold.
    /// </summary>
    public abstract class GeneralPluginSDK:Hydrobase.Cryptography
    {
        
        /// <summary>
        /// Kind text used to sort plug-ins. SDKBase.HydroPluginKind lists the kinds GeneralPlugin
        /// and SearchHydroPlugin, but this property is a plain string, so the compiler does not tie
        /// the two together.
        /// </summary>
        public abstract string HydroPluginKind { get; }
        public abstract string Name { get; }
        /// <summary>
        /// tparam may be empty, because params allows a call with no trailing arguments.
        /// </summary>
        public abstract void MakeAction(PluginContent plugcontent,WareForms.WareForm tForm , object tobj, params string[] tparam);
        public abstract string GetHydroPluginVersion();
        /// <summary>
        /// Static, so one value is shared by every plug-in instance in the process; setting it from
        /// one plug-in changes it for all of them.
        /// </summary>
        public static string AppFolder;
        private string tkind;

        /// <summary>
        /// Declared here instead of implementing IDisposable, so a using block will not call it;
        /// the host has to call it explicitly.
        /// </summary>
        public abstract void Dispose();
    }

    /// <summary>
    /// Strongly typed list of plug-ins built on CollectionBase. Every public member casts to or
    /// from GeneralPluginSDK, so the list never holds objects of another type.
    /// </summary>
    public class PluginCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Stores the general HydrobasePlugin.
        /// </summary>
        public GeneralPluginSDK this[int index]
        {
            get
            {
                // Index must be in the range 0 to Count - 1, otherwise the underlying list throws
                // ArgumentOutOfRangeException.
                return ((GeneralPluginSDK)List[index]);
            }
        }

        /// <summary>
        /// Adds an item to the collection. <seealso cref="GeneralPluginSDK" />
        /// </summary>
        public int Add(GeneralPluginSDK value)
        {
            // Returns the zero-based position the item was stored at. Duplicates are allowed; the
            // same plug-in can be added twice.
            return (List.Add(value));
        }


        /// <summary>
        /// Adds one or more items to the collections. <seealso cref="GeneralPluginSDK" />
        /// </summary>
        public void AddRange(GeneralPluginSDK[] value)
        {
            // Items are added in array order, so their relative order is kept. A null array throws
            // on value.Length.
            for (int i = 0; i < value.Length; i++)
            {
                Add(value[i]);
            }
        }

        /// <summary>
        /// Compares if a HydrobasePlugin is comprised by the collection.<seealso cref="GeneralPluginSDK" />
        /// </summary>
        public bool Contains(GeneralPluginSDK value)
        {
            // Comparison uses the plug-in's Equals, which is reference equality unless a plug-in
            // overrides it.
            return (List.Contains(value));
        }

        /// <summary>
        /// Copy to. <seealso cref="GeneralPluginSDK" />
        /// </summary>
        public void CopyTo(GeneralPluginSDK[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <summary>
        /// To array.
        /// </summary>
        public GeneralPluginSDK[] ToArray()
        {
            // The array is sized to Count before copying, so an empty collection gives a
            // zero-length array, not null.
            GeneralPluginSDK[] Arr = new GeneralPluginSDK[this.Count];
            this.CopyTo(Arr, 0);
            return Arr;
        }

        /// <summary>
        /// Return the index of a specific item.<seealso cref="GeneralPluginSDK" />
        /// </summary>
        public int IndexOf(GeneralPluginSDK value)
        {
            // Returns -1 when the plug-in is not in the list.
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Insert a new item at the specified index.<seealso cref="GeneralPluginSDK" />
        /// </summary>
        public void Insert(int index, GeneralPluginSDK value)
        {
            // Items from index onward shift up by one; index may equal Count to append.
            List.Insert(index, value);
        }

        /// <summary>
        /// Remvoe an item from the collection.<seealso cref="GeneralPluginSDK" />
        /// </summary>
        public void Remove(GeneralPluginSDK value)
        {
            // Removes only the first matching occurrence when the same plug-in was added more than
            // once.
            List.Remove(value);
        }

        /// <summary>
        /// Hides CollectionBase.GetEnumerator so foreach over a PluginCollection yields
        /// GeneralPluginSDK directly, without a cast at each call site.
        /// </summary>
        public new PluginCollectionEnumerator GetEnumerator()
        {
            return new PluginCollectionEnumerator(this);
        }

        /// <summary>
        /// Wraps the non-generic enumerator of the collection and casts Current to
        /// GeneralPluginSDK. Changing the collection while enumerating makes MoveNext throw, as for
        /// any CollectionBase.
        /// </summary>
        public class PluginCollectionEnumerator : System.Collections.IEnumerator
        {
            private System.Collections.IEnumerator _enumerator;
            private System.Collections.IEnumerable _temp;

            public PluginCollectionEnumerator(PluginCollection mappings)
            {
                // Cast to IEnumerable so the call reaches the inherited enumerator, not the hiding
                // GetEnumerator above, which would build this wrapper again.
                this._temp = ((System.Collections.IEnumerable)(mappings));
                this._enumerator = _temp.GetEnumerator();
            }

            public GeneralPluginSDK Current
            {
                get
                {
                    return ((GeneralPluginSDK)(_enumerator.Current));
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return (_enumerator.Current);
                }
            }

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }

            void System.Collections.IEnumerator.Reset()
            {
                _enumerator.Reset();
            }
        }



        public PluginCollection()
        {
        }

        /// <summary>
        /// Copy constructor. It copies references, so both collections share the same plug-in
        /// instances.
        /// </summary>
        public PluginCollection(PluginCollection value)
        {
            this.AddRange(value);
        }

        public PluginCollection(GeneralPluginSDK[] value)
        {
            this.AddRange(value);
        }

        /// <summary>
        /// Reads value.Count on every pass, so the loop bound follows the current size of value.
        /// </summary>
        public void AddRange(PluginCollection value)
        {
            for (int i = 0; (i < value.Count); i = (i + 1))
            {
                Add(((GeneralPluginSDK)(value.List[i])));
            }
        }
    }

    /// <summary>
    /// Process-wide holder of the current user's paths, database names and loaded plug-ins. Nearly
    /// every member is static, so all instances and plug-ins see the same values, and each must be
    /// set before code that reads it runs.
    /// </summary>
    public class SDKBase
    {
        #region Var /Prop

        /// <summary>
        /// This string carries the Directory path to where all the temporary files of the application are
        /// stored.
        /// </summary>
        public static string UsersTempDirectory;

        /// <summary>
        /// this string carries the directory path to where all the reports of all the users are
        /// stored.
        /// </summary>
        public static string UserReportFolder;

        /// <summary>
        /// This string carries the directory path to where all the backups of all users are stored
        /// </summary>
        public static string UserBackupFolder;

        /// <summary>
        /// This is the directory path to where all the databases of all the users are stored.
        /// </summary>
        public static string UserBasesPath;

        /// <summary>
        /// This string carries the main directory path of the current user (which is the user who is
        /// currently using the application). Notice that different current  users will have different paths here.
        /// </summary>
        public static string UserMainPath;

        /// <summary>
        /// This string carries the current password of the current user.
        /// </summary>
        public static string UserPassword;

        /// <summary>
        /// This string carries the current passphrase of the current user.
        /// </summary>
        public static string UsersPassphrase;



        /// <summary>
        /// This Prop carries the Hydrobase SDK version.
        /// </summary>
        public  string GetHydrobaseSDKversion()
        {
            // Returns the version of the assembly that holds SDKBase, not the version of the
            // calling application.
            try
            {
               return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
               
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
                // Any failure is reported through errorhandling and shows up to the caller as
                // null, so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// This string carries the Directory path to where all user Preferences of the current user are being 
        /// stored.
        /// </summary>
        public static string ApplicationPreferencesDir;

        /// <summary>
        /// This string carries the datbase path of the current database being in use.
        /// </summary>
        public static string DataBasePath;

        /// <summary>
        /// This string carries the Directory path to where the Plugins Settigns are stored.
        /// </summary>
        public static string PluginsSettingsDir;

        /// <summary>
        /// This string carries the Directory path to where the shared user Preferences of the current user are being 
        /// stored.
        /// </summary>
        public static string SharedApplicationPreferencesDir;


        /// <summary>
        /// This string carries a Hydrobase folder thich contains only shared databases (which will be shared to other pcs).
        /// </summary>
        public static string SharedFolder;

        /// <summary>
        /// This string carries a Hydrobase folder thich contains its own Hydrobase operational structure.
        /// </summary>
        public static string SharedSystemFolder;

        /// <summary>
        /// This string carries the current name of the database who is currently in use.
        /// </summary>
        public static string  DataBasesName;

        /// <summary>
        /// This string Carries a Hydrobase folder which contains Hydrobase its own operational structure (every user will has his own such a Hydrobase folder).
        /// </summary>
        public static string SystemFolder;

        /// <summary>
        /// This string carries the active database'S table path.
        /// </summary>
        public static string ActiveTablePath;
        /// <summary>
        /// This string carries the active database's top path.
        /// </summary>
        public static string ActiveDbsPath;
        /// <summary>
        /// this string carries the Active table's name.
        /// </summary>
        public static string ActiveTableName;
        /// <summary>
        /// This string carries the directory path of the all shared databases folder in the current user environment.
        /// </summary>
        public static string FolderofSharedDataBases;
        private string tSharedDbs;

        /// <summary>
        /// This enum describes the Kind of a Plugin.
        /// </summary>
        public enum HydroPluginKind
        {
            /// <summary>
            /// General plugin
            /// </summary>
            GeneralPlugin,
            /// <summary>
            /// Kind for plug-ins that take part in searches; GeneralPlugin covers the rest.
            /// </summary>
            SearchHydroPlugin
        }
        /// <summary>
        /// Stays null until the host assigns it; readers must check for null.
        /// </summary>
        public static PluginCollection HBLoadedPlugins;
        
        #endregion
    }

    /// <summary>
    /// Finds or creates the "Plugins Settings" folder under ApplicationPreferencesDir and one
    /// subfolder per plug-in name. Every method does nothing while ApplicationPreferencesDir is
    /// null.
    /// </summary>
    public class pluginSettingsManager
    {

        /// <summary>
        /// Folder name joined with a backslash under ApplicationPreferencesDir, for example
        /// "&lt;prefs&gt;\Plugins Settings".
        /// </summary>
        public const string PluginsFolder = @"Plugins Settings";
        Hydrobase.Maintenance_Backup backup = new Hydrobase.Maintenance_Backup();

        /// <summary>
        /// Creates the folder but does not set PluginsSettingsDir; FindSettingsDir sets it only
        /// when it finds the folder already there.
        /// </summary>
        public void CreateSettingsDir()
        {
            try
            {
                if (SDKBase.ApplicationPreferencesDir != null)
                {
                    backup.CreateFolder(SDKBase.ApplicationPreferencesDir + @"\" + pluginSettingsManager.PluginsFolder);

                }
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// Assigns PluginsSettingsDir only when the folder already exists. On the call that creates
        /// it, PluginsSettingsDir keeps its previous value, which may be null, and is set on the
        /// next call.
        /// </summary>
        public void FindSettingsDir()
        {
            try
            {
                if (SDKBase.ApplicationPreferencesDir != null)
                {
                    if (System.IO.Directory.Exists(SDKBase.ApplicationPreferencesDir + @"\" + pluginSettingsManager.PluginsFolder))
                    {
                        SDKBase.PluginsSettingsDir = SDKBase.ApplicationPreferencesDir + @"\" + pluginSettingsManager.PluginsFolder;
                    }
                    else
                    {
                        CreateSettingsDir();
                    }
                }
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// FindSettingsDir runs first so PluginsSettingsDir is filled in when the shared folder
        /// already exists.
        /// </summary>
        public void CreatePluginsSettignsFolder(string plugname)
        {
            try
            {
                FindSettingsDir();
                if ((plugname != null) || (SDKBase.PluginsSettingsDir != null) || (System.IO.Directory.Exists(SDKBase.PluginsSettingsDir)))
                {
                    backup.CreateFolder(SDKBase.PluginsSettingsDir + @"\" + plugname);
                }
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// Returns "&lt;PluginsSettingsDir&gt;\&lt;plugname&gt;", creating the folder first when it
        /// is missing. Returns null when the condition below fails or an exception is reported.
        /// </summary>
        public string FindPluginSettingsDir(string plugname)
        {
            try
            {
                string tresult = null;
                // Refreshes PluginsSettingsDir before the path is built from it.
                FindSettingsDir();
                if ((plugname != null) || (SDKBase.PluginsSettingsDir != null))
                {
                    if (System.IO.Directory.Exists(SDKBase.PluginsSettingsDir + @"\" + plugname))
                    {
                        tresult = SDKBase.PluginsSettingsDir + @"\" + plugname;
                    }
                    else
                    {
                        CreatePluginsSettignsFolder(plugname);
                        // The path is returned even when the folder was only just requested, so
                        // the caller receives it without a second existence check.
                        tresult = SDKBase.PluginsSettingsDir + @"\" + plugname;
                    }
                }
                return tresult;
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
                return null;
            }
        }
    }
}
