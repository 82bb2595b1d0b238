using System;
using System.IO;
using Xunit;
using Logger = TheDarkOwlLogger.TheDarkOwlLogger;

public class LoggerTests
{
    static readonly string Library = Path.GetDirectoryName(typeof(Logger).Assembly.Location);

    static Exception Thrown(Exception e)
    {
        try { throw e; } catch (Exception caught) { return caught; }
    }

    [Fact]
    public void ExceptionsAreLoggedToTheTextBugTrace()
    {
        string app = "Text" + Guid.NewGuid().ToString("N");
        Logger logger = new Logger();
        logger.TakeTheException2(Thrown(new ArgumentException("first fault")), app, "1.0", true, false);
        string trace = Library + "\\" + Logger.ErrorFolder + "\\" + app + "_" + Logger.Error_File2;
        Assert.Contains("first fault", File.ReadAllText(trace));

        logger.TakeTheException2(Thrown(new FormatException("second fault")), app, "1.0", true, false);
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
        logger.TakeTheException2(Thrown(new IOException("io")), app, "1.0", true, false);
        Assert.False(File.Exists(trace));
        logger.TakeTheException2(Thrown(new ArgumentException("gone")), app, "1.0", true, true);
        Assert.False(File.Exists(trace));
    }
}
