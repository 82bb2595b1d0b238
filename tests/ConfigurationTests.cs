/*
 * Checks that the dynamic configuration manager notices a config file saved with File.Replace and
 * then reloads its settings. A separate AppDomain is created whose configuration file is the
 * library's own .config, the watcher runs inside it, and the outcome comes back through AppDomain
 * data slots, because DoCallBack's delegate returns nothing.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;
using DynamicSettings = DynamicConfigurationManager.DynamicConfigurationManager;

public class ConfigurationTests
{
    static readonly string Config = typeof(DynamicSettings).Assembly.Location + ".config";

    /// <summary>Runs in a domain whose .config is the library's, the file the manager watches when no program started it.</summary>
    static void ReplaceTheConfig()
    {
        AutoResetEvent changed = new AutoResetEvent(false);
        DynamicSettings.ConfigurationChanged += (sender, e) => changed.Set();
        DynamicSettings.Initialise();
        File.WriteAllText(Config + ".new", "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"Pump\" value=\"on\" /></appSettings></configuration>");
        File.Replace(Config + ".new", Config, null);
        // Waits up to ten seconds for ConfigurationChanged, so false means no change event
        // arrived.
        AppDomain.CurrentDomain.SetData("changed", changed.WaitOne(10000));
        AppDomain.CurrentDomain.SetData("pump", DynamicSettings.AppSettings["Pump"]);
    }

    [Fact]
    public void ConfigSavedByReplacingTheFileIsReadAgain()
    {
        // Starts from an empty configuration, so the Pump setting can only come from the
        // replacement file.
        File.WriteAllText(Config, "<?xml version=\"1.0\"?><configuration />");
        AppDomain host = AppDomain.CreateDomain("host", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(Config), ConfigurationFile = Config });
        host.DoCallBack(ReplaceTheConfig);
        Assert.True((bool)host.GetData("changed"));
        Assert.Equal("on", host.GetData("pump"));
        AppDomain.Unload(host);
    }
}
