/*
 * Tests mailing bug reports through a local SMTP server that a Python script runs once for the
 * whole class. A settings table is written beside the library, either per application or as the
 * central file, with one row per application holding recipient, user, password, server, port and
 * sender. A logger is constructed for the application before each report call. The report calls
 * return 1 when the mail is accepted and -1 when the login fails. The server saves each accepted
 * mail as an .eml file, and the tests pick theirs out by application name.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Hydrobase;
using Xunit;
using Logger = TheDarkOwlLogger.TheDarkOwlLogger;

/// <summary>Starts the SMTP stand-in of stubs/ for the mail tests and stops it afterwards.</summary>
public class SmtpStandIn : IDisposable
{
    public readonly int Port;
    public readonly string MailFolder = TestFolder.Create();
    readonly Process server;

    public SmtpStandIn()
    {
        // Binding port 0 lets the system pick a free port, which is released at once and handed to
        // the server.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SmtpStandIn).Assembly.Location), "../../../../stubs/smtp_server.py"));
        // The script receives the port, the user name and password it accepts, and the folder
        // where received mails go.
        server = Process.Start(new ProcessStartInfo("/usr/bin/python3", string.Format("\"{0}\" {1} reporter s3cret \"{2}\"", script, Port, MailFolder))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        // Reading the first line waits until the server reports that it is listening, so no test
        // connects too early.
        Assert.StartsWith("listening", server.StandardOutput.ReadLine());
    }

    public string[] Mails()
    {
        return Directory.GetFiles(MailFolder, "*.eml").Select(File.ReadAllText).ToArray();
    }

    public void Dispose()
    {
        // xUnit disposes a class fixture after all tests of the class, so the server is killed
        // once at the end.
        server.Kill();
    }
}

public class MailTests : IClassFixture<SmtpStandIn>
{
    static readonly string Library = Path.GetDirectoryName(typeof(Logger).Assembly.Location);
    readonly SmtpStandIn smtp;

    public MailTests(SmtpStandIn smtp)
    {
        this.smtp = smtp;
    }

    /// <summary>Writes the settings table at path with one row per application.</summary>
    static void WriteSettings(string path, params string[][] rows)
    {
        hydrobaseADO ado = new hydrobaseADO();
        // The old file is deleted because TableCreation returns without creating when the file
        // already exists.
        File.Delete(path);
        ado.TableCreation(path, Logger.supDetails, "Tests");
        DataSet set = new DataSet();
        ado.AttachDataBaseinDataSet(set, path);
        // Creation leaves a row in the table, which is cleared so that only the given rows are
        // saved.
        set.Tables[0].Rows.Clear();
        foreach (string[] row in rows)
        {
            set.Tables[0].Rows.Add(row);
        }
        ado.SaveTable(set, path, 0, "Tests");
    }

    string[] Row(string app, string password, string to)
    {
        // The values are given in the order of the settings columns: application, recipient, user
        // name, password, server, port from the fixture, and sender.
        return new[] { app, to, "reporter", password, "localhost", smtp.Port.ToString(), "app@hydro.example" };
    }

    static string Trace(string app)
    {
        // Each trace sits in its own folder and contains the application name, which lets the test
        // find its mail among the server's files.
        string trace = Path.Combine(TestFolder.Create(), app + "_BugTrace.txt");
        File.WriteAllText(trace, "fault in " + app);
        return trace;
    }

    [Fact]
    public void BugReportIsMailedWithTheTraceAttached()
    {
        string app = "Mail" + Guid.NewGuid().ToString("N");
        WriteSettings(Library + "\\" + app + Logger.configfile, Row(app, "s3cret", "support@hydro.example"));
        Logger logger = new Logger(false, false, false, app);

        // 1 means the mail was sent, and the attachment keeps the trace's file name.
        Assert.Equal(1, logger.ReportBug2Mail(app, Trace(app)));
        string mail = smtp.Mails().Single(m => m.Contains(app));
        Assert.Contains("To: support@hydro.example", mail);
        Assert.Contains("From: app@hydro.example", mail);
        Assert.Contains("filename=" + app + "_BugTrace.txt", mail);
    }

    [Fact]
    public void WrongPasswordGivesMinusOne()
    {
        string app = "Wrong" + Guid.NewGuid().ToString("N");
        WriteSettings(Library + "\\" + app + Logger.configfile, Row(app, "guess", "support@hydro.example"));
        new Logger(false, false, false, app);
        string trace = Trace(app);
        // The server refuses this password, so the static report call gives -1.
        Assert.Equal(-1, Logger.ReportBugtoMail(app, trace));
        // Writing the trace afterwards succeeds only if the failed send released the file.
        File.WriteAllText(trace, "the trace is free again");
    }

    [Fact]
    public void LoggerWithoutSettingsMailsWithTheBuiltInOnes()
    {
        Logger logger = new Logger();
        logger.mailserver = "localhost";
        // With null, the static call loads the built-in settings, overwriting the server assigned
        // just before on this instance.
        Logger.statGetConfig(null);
        Assert.Equal("smtp.gmail.com", logger.mailserver);
        Assert.Equal("support@bugmail.example", logger.mailaddress_to);
    }

    [Fact]
    public void CentralFileRowOfTheApplicationIsUsed()
    {
        string app = "Central" + Guid.NewGuid().ToString("N");
        // The central file holds rows for two applications, and only the row whose name matches is
        // used.
        WriteSettings(Library + "\\" + Logger.General_configfile,
            Row("Other", "s3cret", "other@hydro.example"),
            Row(app, "s3cret", "central@hydro.example"));
        // With the third flag true and no per-application file, the settings come from the central
        // file.
        new Logger(false, false, true, app);
        Assert.Equal(1, Logger.ReportBugtoMail(app, Trace(app)));
        Assert.Contains("central@hydro.example", smtp.Mails().Single(m => m.Contains(app)));
    }

    [Fact]
    public void SenderComesFromTheContactFileWhenAsked()
    {
        string app = "Contact" + Guid.NewGuid().ToString("N");
        WriteSettings(Library + "\\" + app + Logger.configfile, Row(app, "s3cret", "support@hydro.example"));
        // The second flag true makes the sender come from the saved contact details instead of the
        // settings row.
        Logger logger = new Logger(false, true, false, app);
        logger.Senders_name = "Ada Hydro";
        logger.mailaddress_from = "ada@hydro.example";
        logger.SaveConctactInfo();

        Assert.Equal(1, Logger.ReportBugtoMail(app, Trace(app)));
        Assert.Contains("From: ada@hydro.example", smtp.Mails().Single(m => m.Contains(app)));
    }
}
