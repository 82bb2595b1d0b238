/*
 * Tests TheDarkOwlLogger's logging paths. These are text and XML bug traces written to the error
 * folder beside the library, exception types kept out of the trace or moved to a separate
 * ignored-errors log, and contact details saved and reloaded. It also covers the LogManager,
 * XmlLog, XmlErrorLog and FileHandler helpers. Trace files are named by application, so each test
 * builds a unique name from a new Guid and never reads another run's entries. Written tables are
 * checked by loading them through hydrobaseADO.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TheDarkOwlLogger;
using Xunit;
using Logger = TheDarkOwlLogger.TheDarkOwlLogger;

public class LoggerTests
{
    static readonly string Library = Path.GetDirectoryName(typeof(Logger).Assembly.Location);

    /// <summary>
    /// Throwing and catching gives the exception a stack trace, as a real fault would carry, before
    /// it reaches the logger.
    /// </summary>
    static Exception Thrown(Exception e)
    {
        try { throw e; } catch (Exception caught) { return caught; }
    }

    [Fact]
    public void ExceptionsAreLoggedToTheTextBugTrace()
    {
        string app = "Text" + Guid.NewGuid().ToString("N");
        Logger logger = new Logger();
        // With the trailing flags true and false, the fault is written to the application's text
        // trace.
        logger.TakeTheException2(Thrown(new ArgumentException("first fault")), app, "1.0", true, false);
        // The trace path is the library folder, then the logger's ErrorFolder, then the
        // application name joined to Error_File2.
        string trace = Library + "\\" + Logger.ErrorFolder + "\\" + app + "_" + Logger.Error_File2;
        Assert.Contains("first fault", File.ReadAllText(trace));

        // The overload without flags appends to the existing trace rather than replacing it, so
        // both messages are present.
        logger.TakeTheException2(Thrown(new FormatException("second fault")), app, "1.0");
        string text = File.ReadAllText(trace);
        Assert.Contains("first fault", text);
        Assert.Contains("second fault", text);
    }

    [Fact]
    public void DroppedExceptionTypesAndDeletedTracesLeaveNoFile()
    {
        string app = "Drop" + Guid.NewGuid().ToString("N");
        string trace = Library + "\\" + Logger.ErrorFolder + "\\" + app + "_" + Logger.Error_File2;
        Logger logger = new Logger();
        // An IOException leaves no trace file, even with the same flags that write an
        // ArgumentException.
        logger.TakeTheException2(Thrown(new IOException("io")), app, "1.0", true, false);
        Assert.False(File.Exists(trace));
        // With the last flag true, no trace stays on disk even for a type that is otherwise
        // written.
        logger.TakeTheException2(Thrown(new ArgumentException("gone")), app, "1.0", true, true);
        Assert.False(File.Exists(trace));
    }

    static DataTable LoadTable(string path)
    {
        DataSet set = new DataSet();
        // The first table of the loaded set is returned, since each file read here holds a single
        // table.
        new Hydrobase.hydrobaseADO().AttachDataBaseinDataSet(set, path);
        return set.Tables[0];
    }

    [Fact]
    public void ExceptionsAreLoggedToTheXmlBugTraceAndIgnoredOnesApart()
    {
        string app = "Xml" + Guid.NewGuid().ToString("N");
        string trace = Library + "\\" + Logger.ErrorFolder + "\\" + app + "_BugTrace.xml";
        string ignored = Library + "\\\\Logs\\Ingored_errors.xml";
        // The ignored-errors log path has no application in it, so it is deleted first to start
        // from an empty file.
        File.Delete(ignored);
        // This constructor registers TimeoutException as an ignored type for the application; the
        // instance itself is not kept.
        new Logger(false, false, false, app, new Exception[] { new TimeoutException() });

        // The static and the instance XML calls both append to the same trace file for the
        // application.
        Logger.TakeTheExceptiontoXmlLog(Thrown(new ArgumentException("first xml fault")), app, "1.0");
        new Logger().TakeTheException2XmlLog(Thrown(new FormatException("second xml fault")), app, "1.0");
        // A TimeoutException is written to the ignored-errors log instead of the application's
        // trace.
        Logger.TakeTheExceptiontoXmlLog(Thrown(new TimeoutException("ignored fault")), app, "1.0");

        string[] messages = LoadTable(trace).Rows.Cast<DataRow>().Select(r => r["Message"] as string).ToArray();
        Assert.Contains("first xml fault", messages);
        Assert.Contains("second xml fault", messages);
        Assert.DoesNotContain("ignored fault", messages);
        // The last record carries the application name in its Application_Name column.
        Assert.Equal(app, LoadTable(trace).Rows.Cast<DataRow>().Last()["Application_Name"]);
        string[] ignoredMessages = LoadTable(ignored).Rows.Cast<DataRow>().Select(r => r["Message"] as string).ToArray();
        Assert.Contains("ignored fault", ignoredMessages);
        Assert.DoesNotContain("first xml fault", ignoredMessages);
    }

    [Fact]
    public void ContactInfoIsSavedAndLoadedBack()
    {
        Logger logger = new Logger(false, true, false, "Contact");
        logger.Senders_name = "Ada Hydro";
        logger.mailaddress_from = "ada@hydro.example";
        // SaveConctactInfo writes the sender's name and address to the contact file beside the
        // library.
        logger.SaveConctactInfo();

        // Clearing both fields first proves the values come back from the file, not from memory.
        logger.Senders_name = null;
        logger.mailaddress_from = null;
        // LoadContactSettings is static yet refills this instance's fields, so those fields are
        // backed by state the static call reaches.
        Logger.LoadContactSettings();
        Assert.Equal("Ada Hydro", logger.Senders_name);
        Assert.Equal("ada@hydro.example", logger.mailaddress_from);
        DataRow row = LoadTable(Library + "\\" + Logger.contactfile).Rows[0];
        Assert.Equal("ada@hydro.example", row["Email"]);
    }

    [Fact]
    public void LogManagerKeepsEventsSortedByItsColumn()
    {
        string log = Path.Combine(TestFolder.Create(), "events");
        // The first argument names the column that sorts saved events, and the array lists the
        // columns of each record.
        LogManager manager = new LogManager("Action", new[] { "Date", "Time", "User", "Type", "Action" });
        manager.CreateLOg(log);
        manager.AddEventtoLog(ActionType.Info.ToString(), "b saved the table");
        manager.SaveLog(log);
        // A fresh manager reads the saved log, so the second event is added to the existing
        // records.
        manager = new LogManager("Action", new[] { "Date", "Time", "User", "Type", "Action" });
        manager.ReadLog(log);
        manager.AddEventtoLog(ActionType.Warning.ToString(), "a opened the table");
        manager.SaveLog(log);

        // Events record the current user name, which selects the rows written by this test.
        DataRow[] rows = LoadTable(log + XmlLog.fileExt).Rows.Cast<DataRow>().Where(r => r["User"] as string == Environment.UserName).ToArray();
        // Sorted by Action, the later "a opened" event comes before "b saved", and each type stays
        // with its own event.
        Assert.Equal(new[] { "a opened the table", "b saved the table" }, rows.Select(r => r["Action"]));
        Assert.Equal(new[] { "Warning", "Info" }, rows.Select(r => r["Type"]));
    }

    [Fact]
    public void XmlLogSkipsARecordLongerThanItsColumns()
    {
        string log = Path.Combine(TestFolder.Create(), "pumps");
        XmlLog xmlLog = new XmlLog();
        xmlLog.SortedByColumnName = "Action";
        xmlLog.CreateErrLog(log, new[] { "Date", "Action" });
        string own = Library + "\\" + Logger.ErrorFolder + "\\TheDarkOwlLogger_" + Logger.Error_File2;
        string reported = File.Exists(own) ? File.ReadAllText(own) : "";
        // Three values against two columns: the record is skipped without adding to the logger's
        // own error trace.
        xmlLog.AddLogRecord(new object[] { "today", "pump started", "one value too many" });
        // Comparing with the text read before the call shows the overlong record produced no new
        // report.
        Assert.Equal(reported, File.Exists(own) ? File.ReadAllText(own) : "");
        Assert.DoesNotContain("pump started", File.ReadAllText(log + XmlLog.fileExt));
    }

    [Fact]
    public void XmlErrorLogAddsRecordsAndAttachesToAGrid()
    {
        string path = Path.Combine(TestFolder.Create(), "errors.xml");
        XmlErrorLog errors = new XmlErrorLog();
        // Reading a path that does not exist yet still leaves the log ready to take records.
        errors.ReadErrorLog(path);
        // The record has one slot per XmlErrorLog column, and the slots not set stay null.
        object[] values = new object[XmlErrorLog.Cells.Length];
        values[0] = "Pumps";
        values[2] = "2026-12-13";
        errors.AddErrorLogRecord(values);
        errors.SaveErrorLog(path);
        // Other rows may hold empty or "-" names, so only real names are compared.
        Assert.Equal(new[] { "Pumps" }, LoadTable(path).Rows.Cast<DataRow>().Select(r => r["Application_Name"] as string).Where(name => !string.IsNullOrEmpty(name) && name != "-"));

        using (Form form = new Form())
        {
            DataGridView grid = new DataGridView();
            form.Controls.Add(grid);
            // The form is shown so the grid has a handle and builds its rows from the bound data.
            form.Show();
            errors.AttachErrorLogToDataGridView(grid, path);
            Assert.Contains("Pumps", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Application_Name"].Value as string));
        }
    }

    [Fact]
    public void FileHandlerSavesOverALongerFileAndReadsBackText()
    {
        string path = Path.Combine(TestFolder.Create(), "note.txt");
        FileHandler files = new FileHandler();
        files.SaveExceptioninfo(path, "pump stopped at the northern well");
        // The shorter second text replaces the first entirely, leaving no tail of the longer one.
        files.SaveExceptioninfo(path, "pump stopped");
        // ReadBugTrackingTextFile returns the saved text followed by a newline.
        Assert.Equal("pump stopped" + Environment.NewLine, files.ReadBugTrackingTextFile(path));
    }
}
