/*
 * Locates and creates per-plugin settings folders beneath the application preferences directory.
 * FindSettingsDir resolves the shared Plugins Settings folder, creating it through the backup
 * helper when missing, and stores the result in SDKBase.PluginsSettingsDir. The per-plugin methods
 * call it first, so that static value is set before they build paths. Every method catches
 * exceptions and hands them to BaseClass.errorhandling instead of throwing.
 */
using System;
using System.IO;
using WareForms;
using Hydrobase;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows.Forms;

namespace HydrobaseSDK
{
    public class pluginSettingsManager
    {
        /// <summary>
        /// Joined to ApplicationPreferencesDir with a backslash, e.g. C:\Prefs gives
        /// C:\Prefs\Plugins Settings.
        /// </summary>
        public const string PluginsFolder = "Plugins Settings";
        Maintenance_Backup backup = new Maintenance_Backup();

        public void CreateSettingsDir()
        {
            try
            {
                // With no preferences directory set, nothing is created and no error is reported.
                if (SDKBase.ApplicationPreferencesDir != null)
                {
                    backup.CreateFolder(SDKBase.ApplicationPreferencesDir + "\\" + PluginsFolder);
                }
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// Check if the Dir Exists if not create it
        /// </summary>
        public void FindSettingsDir()
        {
            try
            {
                if (
                    SDKBase.ApplicationPreferencesDir != null
                    )
                {

                    if (Directory.Exists(SDKBase.ApplicationPreferencesDir + "\\" + PluginsFolder))
                    {
                        SDKBase.PluginsSettingsDir = SDKBase.ApplicationPreferencesDir + "\\" + PluginsFolder;
                    }
                    else
                    {
                        CreateSettingsDir();
                        // Existence is checked again after creation, so PluginsSettingsDir is set
                        // only when the folder is really there and otherwise keeps its previous
                        // value.
                        if (Directory.Exists(SDKBase.ApplicationPreferencesDir + "\\" + PluginsFolder))
                        {
                            SDKBase.PluginsSettingsDir = SDKBase.ApplicationPreferencesDir + "\\" + PluginsFolder;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
            }
        }

        public string FindPluginSettingsDir(string plugname)
        {
            try
            {
                
                string plugindir = null;
                FindSettingsDir();
                // A null name, or a settings directory still unset after FindSettingsDir, leaves
                // plugindir null as the result.
                if (plugname != null && SDKBase.PluginsSettingsDir != null)
                {
                    if (Directory.Exists(SDKBase.PluginsSettingsDir + "\\" + plugname))
                    {
                       plugindir= SDKBase.PluginsSettingsDir + "\\" + plugname;
                    }
                    else
                    {
                        CreatePluginsSettignsFolder(plugname);
                        // The path is built from the create call's target, e.g. plugin Foo under
                        // C:\Prefs\Plugins Settings gives C:\Prefs\Plugins Settings\Foo.
                        plugindir = SDKBase.PluginsSettingsDir+ "\\" + plugname;
                    }
                }

                return plugindir;
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
                return null;
            }
        }



        public void CreatePluginsSettignsFolder(string plugname)
        {
            try
            {
                // Refreshes PluginsSettingsDir first, so this method also works when called
                // directly rather than through FindPluginSettingsDir.
                FindSettingsDir();
                if (plugname != null && SDKBase.PluginsSettingsDir != null && Directory.Exists(SDKBase.PluginsSettingsDir))
                {
                    backup.CreateFolder(SDKBase.PluginsSettingsDir + "\\" + plugname);
                }
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
            }
        }
    }
}
