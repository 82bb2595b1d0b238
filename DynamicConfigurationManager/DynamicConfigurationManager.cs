/*
 * Watches the application's own config file, refreshes every section its configuration lists when
 * the file is written, created or renamed into place, and then raises a static event. The static
 * constructor sets up the watcher the first time any member is touched, so calling Initialise is
 * enough to start watching. The read accessors open the exe configuration again on each call, so
 * they see the file's current values. The remaining members pass straight through to
 * ConfigurationManager. Watcher events run on a thread-pool thread, so listeners are called there.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace DynamicConfigurationManager
{
    public static class DynamicConfigurationManager
    {
        public static event EventHandler ConfigurationChanged;

        private static readonly FileSystemWatcher _fsw;
        private static readonly string _configFileName;

        private static void OnConfigurationChanged()
        {
            // Copying the delegate first stops a listener removed between the check and the call
            // from causing a null dereference; the sender is null because the class is static.
            var handler = ConfigurationChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        public static void Initialise()
        {
            Console.Out.WriteLine("DynamicConfigurationManager Initialised");
        }

        static DynamicConfigurationManager()
        {
            // The name is the entry assembly's path with ".config" appended, so C:\app\Tool.exe
            // gives C:\app\Tool.exe.config; the watcher's directory and filter both come from it.
            _configFileName = GetDefaultConfigFileName();
            
            _fsw = new FileSystemWatcher(Path.GetDirectoryName(_configFileName));
            _fsw.Filter = Path.GetFileName(_configFileName);
            _fsw.Changed += Fsw_Changed;
            // An editor that saves by writing a new file and putting it in place of the old one
            // raises Created or Renamed instead of Changed.
            _fsw.Created += Fsw_Changed;
            _fsw.Renamed += Fsw_Changed;

            // this is how we receive the notifications for config changes
            _fsw.EnableRaisingEvents = true;
        }

        private static void Fsw_Changed(object sender, FileSystemEventArgs e)
        {
            // The comparison is exact and case-sensitive, so the watcher's path must match the
            // stored name character for character; for Renamed, FullPath is the new name, so only
            // a rename onto the config file passes.
            if (e.FullPath == _configFileName &&
                (e.ChangeType == WatcherChangeTypes.Changed || e.ChangeType == WatcherChangeTypes.Created || e.ChangeType == WatcherChangeTypes.Renamed))
            {
                try
                {
                    var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    foreach (ConfigurationSection section in config.Sections)
                    {
                        // Refreshing drops the cached copy of the section, so the next
                        // ConfigurationManager read of it loads from disk.
                        ConfigurationManager.RefreshSection(section.SectionInformation.Name);
                    }
                }
                // A file that the editor still holds, or has written only in part, fails to open
                // or parse; its next write raises another event, and listeners wait for that one.
                catch (ConfigurationErrorsException)
                {
                    return;
                }
                catch (IOException)
                {
                    return;
                }

                // Listeners hear of a change only after every section has refreshed without an
                // error.
                OnConfigurationChanged();
            }
        }

        private static string GetDefaultConfigFileName()
        {
            // GetEntryAssembly can return null when the process was not started from a managed
            // executable, so the fallback is this assembly.
            var entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return entryAssembly.Location + ".config";
        }

        public static NameValueCollection AppSettings
        {
            get
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var section = (AppSettingsSection)config.GetSection("appSettings");
                var settings = new NameValueCollection();
                // The settings are copied into a new collection, so changes to the returned object
                // are not written back to the file.
                foreach (KeyValueConfigurationElement item in section.Settings)
                    settings.Add(item.Key, item.Value);
                return settings;
            }
        }

        public static ConnectionStringSettingsCollection ConnectionStrings
        {
            get
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var section = (ConnectionStringsSection)config.GetSection("connectionStrings");
                // Each call reopens the file, so the returned collection reflects the file at the
                // moment of the call.
                return section.ConnectionStrings;
            }
        }

        public static object GetSection(string sectionName)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            return config.GetSection(sectionName);
        }

        /// <summary>
        /// From here on each member just passes its arguments to ConfigurationManager.
        /// </summary>
        public static Configuration OpenExeConfiguration(ConfigurationUserLevel userLevel)
        {
            return ConfigurationManager.OpenExeConfiguration(userLevel);
        }

        public static Configuration OpenExeConfiguration(string exePath)
        {
            return ConfigurationManager.OpenExeConfiguration(exePath);
        }

        public static Configuration OpenMachineConfiguration()
        {
            return ConfigurationManager.OpenMachineConfiguration();
        }

        public static Configuration OpenMappedExeConfiguration(ExeConfigurationFileMap fileMap, ConfigurationUserLevel userLevel)
        {
            return ConfigurationManager.OpenMappedExeConfiguration(fileMap, userLevel);
        }

        public static Configuration OpenMappedMachineConfiguration(ConfigurationFileMap fileMap)
        {
            return ConfigurationManager.OpenMappedMachineConfiguration(fileMap);
        }

        public static void RefreshSection(string sectionName)
        {
            ConfigurationManager.RefreshSection(sectionName);
        }
    }
}
