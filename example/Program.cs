/*
 * Drives the library end to end from the console: it prepares the user folder, creates a database
 * with a three-row table, then saves, searches and backs it up, logs an event and a caught
 * exception, and finally edits a setting and waits for the change notification. Main returns 0, or
 * 1 when no notification comes within ten seconds.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Threading;
using Hydrobase;
using HydrobaseSDK;
using HydroMultyUser;
using TheDarkOwlLogger;
using WareForms;
using DynamicSettings = DynamicConfigurationManager.DynamicConfigurationManager;

/// <summary>A host application's use of the library, one step a line of output.</summary>
static class Program
{
    static int Main()
    {
        bool firstStart = new HydroMultyUserCore().initialiseMultyUserInterface(false, new WareForm());
        Console.WriteLine("User folder: " + SDKBase.UserMainPath + (firstStart ? " (created)" : ""));

        hydrobaseADO ado = new hydrobaseADO();
        ado.DataBaseCreation("water", SDKBase.UserBasesPath);
        string database = Path.Combine(SDKBase.UserBasesPath, "water");
        string table = Path.Combine(database, "rivers" + BaseClass.default_fileextension);
        ado.TableCreation(table, new[] { "_.id", "river_name", "sea" }, "Example 1.0");
        DataSet set = new DataSet();
        ado.AttachDataBaseinDataSet(set, table);
        // Dropping any rows the attach step loaded means the save writes exactly the three rows
        // added below.
        set.Tables["rivers"].Rows.Clear();
        set.Tables["rivers"].Rows.Add("1", "Nile", "Mediterranean");
        set.Tables["rivers"].Rows.Add("2", "Danube", "Black");
        set.Tables["rivers"].Rows.Add("3", "Dnieper", "Black");
        ado.SaveTable(set, table, 0, "Example 1.0");
        Console.WriteLine("Saved table: " + table + " with " + set.Tables["rivers"].Rows.Count + " records");

        // With the rows above, a match on sea "Black" would be Danube and Dnieper.
        foreach (DataRow row in ado.Search2(set, "sea", "Black", "rivers", 0))
        {
            Console.WriteLine("Found in the Black sea: " + row["river_name"]);
        }

        Console.WriteLine("Backup: " + ado.CreateBackupofDB(database, BaseClass.default_fileextension, SDKBase.UserMainPath, "water", false));

        string log = Path.Combine(SDKBase.SystemFolder, "events");
        LogManager events = new LogManager("Date", new[] { "Date", "Time", "User", "Type", "Action" });
        events.CreateLOg(log);
        events.ReadLog(log);
        events.AddEventtoLog(ActionType.Info.ToString(), "rivers saved and backed up");
        Console.WriteLine("Event logged to: " + log + XmlLog.fileExt);

        try
        {
            // The set has no lakes table, so the name lookup gives null and Clear throws the
            // NullReferenceException caught below.
            set.Tables["lakes"].Clear();
        }
        catch (NullReferenceException e)
        {
            TheDarkOwlLogger.TheDarkOwlLogger.TakeTheExceptiontoXmlLog(e, "Example", "1.0");
            Console.WriteLine("Exception logged to: " + TheDarkOwlLogger.TheDarkOwlLogger.ErrorFolder + "\\Example_BugTrace.xml");
        }

        Console.WriteLine("Greeting: " + DynamicSettings.AppSettings["Greeting"]);
        ManualResetEvent changed = new ManualResetEvent(false);
        // The handler is subscribed before the save, so a change raised during the save is not
        // missed.
        DynamicSettings.ConfigurationChanged += (sender, e) => changed.Set();
        Configuration config = DynamicSettings.OpenExeConfiguration(ConfigurationUserLevel.None);
        // The time stamp makes the new value differ from the old one on each run. A missing
        // Greeting key would make the lookup null and this line throw.
        config.AppSettings.Settings["Greeting"].Value = "Hello from the settings changed at " + DateTime.Now.ToLongTimeString();
        config.Save();
        // Blocks for up to 10000 ms while waiting for the handler to set the event.
        if (!changed.WaitOne(10000))
        {
            Console.WriteLine("ConfigurationChanged was not raised");
            return 1;
        }
        Console.WriteLine("Greeting after ConfigurationChanged: " + DynamicSettings.AppSettings["Greeting"]);
        return 0;
    }
}
