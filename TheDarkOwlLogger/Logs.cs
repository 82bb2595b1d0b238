/*
 * Keeps application logs as XML tables loaded into ADO.NET DataSets and writes the whole table
 * back to disk after each added row. XmlLog holds one log per instance and adds the .xml extension
 * to the names it is given. XmlErrorLog uses a fixed 15-column error layout in one DataSet shared
 * by all its instances, and it takes full file paths. LogManager sits on top of an XmlLog: it
 * opens or creates the log file and turns an event kind and its text into a row stamped with date,
 * time and user name. Loading, saving and grid binding go through the hbADO helper, and
 * Tools.TableCreation writes the starting file for a new error log. Most methods catch their own
 * exceptions and pass them to a reporting routine instead of throwing to the caller.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;
using System.Windows.Forms;

namespace TheDarkOwlLogger
{
    #region class
    /// <summary>
    /// Holds one log table in Log and the name of the file it came from. AddLogRecord writes back
    /// to that file, so CreateErrLog or ReadLog must succeed first; until then the DataSet has no
    /// table and records are dropped without notice.
    /// </summary>
    public class XmlLog
    {
        public const string fileExt = ".xml";
        /// <summary>
        /// filename is kept without the extension; sortcol is the column name that saves sort by.
        /// </summary>
        private string filename, sortcol;
        private DataSet Log;

        public XmlLog()
        {
            Log = new DataSet();
        }

        /// <summary>
        /// Must name one of the log's columns. When it is null or names no column, AddLogRecord
        /// still adds rows in memory but writes nothing to disk.
        /// </summary>
        public string SortedByColumnName { get { return sortcol; } set { sortcol = value; } }


        /// <summary>
        /// Setting this swaps the table that AddLogRecord writes to, and ReadLog replaces it again.
        /// </summary>
        public DataSet LogSet { get { return Log; } set { Log = value; } }


        public void CreateErrLog(string tfilename, string[] Cells)
        {
            try
            {
                if (tfilename != null)
                {
                    // hbADO makes the file with .xml added to the name, and Cells become its
                    // column names.
                    TheDarkOwlLogger.hbADO.TableCreation(tfilename + fileExt, Cells, "TheDarkOwlLogger - " + TheDarkOwlLogger.GetTheDarkOwlLoggerVersion());
                    filename = tfilename;
                    // The log is loaded at once, so records added next have a table to go to.
                    ReadLog(tfilename);
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        public void ReadLog(string tfilename)
        {
            try
            {
                // If the file is missing, Log and filename keep their earlier values, so a later
                // AddLogRecord still goes to the previous log.
                if (tfilename != null && File.Exists(tfilename + fileExt))
                {
                    filename = tfilename;
                    // A set that already holds this log's table would ignore the file's records.
                    Log = new DataSet();
                    TheDarkOwlLogger.hbADO.AttachDataBaseinDataSet(Log, tfilename + fileExt, false, false);
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        public void AddLogRecord(object[] vals)
        {
            try
            {
                // A row is added only when a table is loaded and vals holds from one value up to
                // the column count. For example, with 5 columns, 3 values fill the first three
                // columns and the rest take their defaults, while 6 values skip the add.
                if (vals != null && Log.Tables.Count > 0 && Log.Tables[0] != null && vals.Length > 0 && vals.Length <= Log.Tables[0].Columns.Count && (Log.Tables[0].Rows != null || Log.Tables[0].Rows.Count > 0))
                {
                    Log.Tables[0].Rows.Add(vals);
                    // The entire table is saved on every record, so each add costs more as the log
                    // grows.
                    SaveLog(filename, sortcol);
                }
            }
            catch (IndexOutOfRangeException)
            {

            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        /// <summary>
        /// Writes nothing unless sortcol names an existing column. The parameter hides the field of
        /// the same name. hbADO saves the table sorted ascending on that column, then records a
        /// time stamp for the file.
        /// </summary>
        public void SaveLog(string tfilename, string sortcol)
        {
            try
            {
                if (Log != null && Log.Tables.Count > 0 && Log.Tables[0] != null && tfilename != null && sortcol != null && Log.Tables[0].Columns.Count > 0 && Log.Tables[0].Columns.Contains(sortcol))
                {
                    TheDarkOwlLogger.hbADO.SaveTable(Log, tfilename + fileExt, 0, "TheDarkOwlLogger-" + TheDarkOwlLogger.GetTheDarkOwlLoggerVersion(), sortcol, Hydrobase.enumSortType.Ascending);
                    TheDarkOwlLogger.hbADO.SaveTimeDateinfo(tfilename + fileExt);
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        /// <summary>
        /// The log is reloaded from disk before binding, so rows added in memory but never saved,
        /// for instance because no sort column was set, do not show in the grid.
        /// </summary>
        public void AttachLogToDataGridView(DataGridView grid, string tfilename)
        {
            try
            {
                if (tfilename != null)
                {
                    ReadLog(tfilename);
                    TheDarkOwlLogger.hbADO.SendtoDataGrid(grid, Log, tfilename + fileExt, 0);
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

    }

    /// <summary>
    /// Unlike XmlLog, this class takes names as full file paths and adds no extension.
    /// </summary>
    public class XmlErrorLog
    {
        #region fields

        public const string fileExt = ".xml";
        /// <summary>
        /// Static, so every instance reads, adds to and saves the same DataSet. Because filename is
        /// per instance, one instance can save rows loaded by another to its own file.
        /// </summary>
        private static DataSet ErrorLog = new DataSet();
        private string filename;
        /// <summary>
        /// Rows.Add matches values to these columns by position, and SaveErrorLog sorts by
        /// Cells[2], the Date column, so the order here matters.
        /// </summary>
        public static string[] Cells = new string[] {"Application_Name", "Application_Version", "Date", "Time", "MachineName",
                                       "UserName", "OS", "OSPlatform", "Message", "Source", "StackTrace", "TargetSite", "HelpLink", "All", "Data" };

        #endregion

        #region Properties

        public DataSet ErrorLogSet { get { return ErrorLog; } set { ErrorLog = value; } }


        #endregion

        #region methods

        public void CreateErrLog(string tfilename)
        {
            try
            {
                if (tfilename != null)
                {
                    // Checked before TableCreation so that an existing file can be told apart. If
                    // creation fails, the second File.Exists is false and ReadErrorLog is not
                    // entered; for a missing file it would call back here.
                    bool created = !File.Exists(tfilename);
                    Tools.TableCreation(tfilename, Cells, "TheDarkOwlLogger - " + TheDarkOwlLogger.GetTheDarkOwlLoggerVersion());
                    filename = tfilename;
                    // A log this call creates is loaded at once, so records added next have a
                    // table to go to; an existing one is left for ReadErrorLog.
                    if (created && File.Exists(tfilename))
                        ReadErrorLog(tfilename);
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        /// <summary>
        /// A missing file is handed to CreateErrLog, which loads it back through this method once
        /// the file exists.
        /// </summary>
        public void ReadErrorLog(string tfilename)
        {
            try
            {
                if (tfilename != null)
                {
                    if (File.Exists(tfilename))
                    {
                        filename = tfilename;
                        // A set that already holds another log's table would ignore this file's records.
                        ErrorLog = new DataSet();
                        TheDarkOwlLogger.hbADO.AttachDataBaseinDataSet(ref ErrorLog, tfilename);
                    }
                    else
                        CreateErrLog(tfilename);
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        public void AddErrorLogRecord(object[] vals)
        {
            try
            {
                // The length of vals is not compared with the columns; an array longer than the
                // column count makes Rows.Add throw, and reportbug gets the exception. Until
                // Create or Read has set filename, the row stays in memory only, because
                // SaveErrorLog skips a null name.
                if (vals != null)
                {
                    if (ErrorLog.Tables.Count > 0)
                    {
                        if (ErrorLog.Tables[0] != null)
                        {
                            ErrorLog.Tables[0].Rows.Add(vals);
                            SaveErrorLog(filename);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        public void SaveErrorLog(string tfilename)
        {
            try
            {
                if (ErrorLog != null)
                {
                    if (ErrorLog.Tables.Count > 0)
                    {
                        if (ErrorLog.Tables[0] != null)
                        {
                            if (tfilename != null)
                            {
                                // Each save sorts ascending on Date (Cells[2]) and then stamps the
                                // file's time.
                                TheDarkOwlLogger.hbADO.SaveTable(ErrorLog, tfilename, 0, "TheDarkOwlLogger-" + TheDarkOwlLogger.GetTheDarkOwlLoggerVersion(), Cells[2], Hydrobase.enumSortType.Ascending);
                                TheDarkOwlLogger.hbADO.SaveTimeDateinfo(tfilename);
                            }
                        }
                    }

                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        public void AttachErrorLogToDataGridView(DataGridView grid, string tfilename)
        {
            try
            {
                if (tfilename != null)
                {
                    // A missing file is created first, through ReadErrorLog, before the grid is
                    // filled.
                    ReadErrorLog(tfilename);
                    TheDarkOwlLogger.hbADO.SendtoDataGrid(grid, ErrorLog, tfilename, 0);
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        #endregion
    }

    /// <summary>
    /// Reads and writes whole text files in one call each.
    /// </summary>
    public class FileHandler
    {
        /// <summary>
        /// Returns the whole file as one string. It returns null when filename is null, or when
        /// opening or reading fails, for example on a missing file, since FileMode.Open does not
        /// create one; in that case the exception goes to reportbug first.
        /// </summary>
        public string ReadBugTrackingTextFile(string filename)
        {
            try
            {
                string returnstring = null;
                if (filename != null)
                {
                    FileStream filestream = new FileStream(filename, FileMode.Open);
                    StreamReader streamreader = new StreamReader(filestream);
                    returnstring = streamreader.ReadToEnd();
                    streamreader.Close();
                    streamreader.Dispose();
                    filestream.Close();
                    filestream.Dispose();
                }
                return returnstring;
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
                return null;
            }
        }

        public void SaveExceptioninfo(string filename, string info)
        {
            try
            {
                if (filename != null)
                {
                    // Create creates the file or empties the old one; the text is written with a
                    // line break appended.
                    FileStream filestream = new FileStream(filename, FileMode.Create);
                    StreamWriter streamwriter = new StreamWriter(filestream);
                    streamwriter.WriteLine(info);
                    streamwriter.Flush();
                    streamwriter.Close();
                    streamwriter.Dispose();
                    filestream.Close();
                    filestream.Dispose();
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

    }

    public class LogManager
    {
        private string loadedlog;
        /// <summary>
        /// Stays false unless the three-argument constructor sets it.
        /// </summary>
        private bool autosave;
        private XmlLog xmlLogger = new XmlLog();
        private string[] logcells;
        /// <summary>
        /// Set at construction and refreshed by each AddEventtoLog, which is the only method that
        /// reads it.
        /// </summary>
        DateTime time = DateTime.Now;
        public string[] LogCells { get { return logcells; } set { logcells = value; } }

        /// <summary>
        /// The sort column goes to the XmlLog, which uses it on every AddLogRecord save. Logcells
        /// are the column names for a newly created log.
        /// </summary>
        public LogManager(string SortedByColumnName, string[] Logcells)
        {
            xmlLogger.SortedByColumnName = SortedByColumnName;
            logcells = Logcells;

        }

        public LogManager(string SortedByColumnName, string[] Logcells, bool tautosave)
        {
            xmlLogger.SortedByColumnName = SortedByColumnName;
            logcells = Logcells;
            autosave = tautosave;
        }

        /// <summary>
        /// LogsPathName comes without an extension; .xml is added for the existence test here and
        /// again inside XmlLog. An existing file is loaded; otherwise a new one is made with
        /// LogCells as its columns.
        /// </summary>
        public void CreateLOg(string LogsPathName)
        {
            try
            {
                if (!string.IsNullOrEmpty(LogsPathName))
                {
                    loadedlog = LogsPathName;
                    if (File.Exists(LogsPathName + ".xml"))
                    {
                        xmlLogger.ReadLog(LogsPathName);
                    }
                    else if (!string.IsNullOrEmpty(LogsPathName))
                    {
                        xmlLogger.CreateErrLog(LogsPathName, LogCells);
                    }
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }

        }

        /// <summary>
        /// Follows the same steps as CreateLOg and adds a handler for XmlException.
        /// </summary>
        public void ReadLog(string LogsPathName)
        {
            try
            {
                if (!string.IsNullOrEmpty(LogsPathName))
                {
                    loadedlog = LogsPathName;
                    if (File.Exists(LogsPathName + ".xml"))
                    {
                        xmlLogger.ReadLog(LogsPathName);
                    }
                    else if (!File.Exists(LogsPathName + ".xml") && !string.IsNullOrEmpty(LogsPathName))
                    {
                        xmlLogger.CreateErrLog(LogsPathName, logcells);
                    }
                }
            }
            catch (XmlException)
            {
                File.Delete(LogsPathName);
                CreateLOg(LogsPathName);
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        public void SaveLog(string LogsPathName)
        {
            try
            {
                if (!string.IsNullOrEmpty(LogsPathName))
                {
                    // Sorts by LogCells[0], which can differ from the SortedByColumnName given to
                    // the constructor. With autosave on, the file can then be written in two
                    // orders on one event, first by AddLogRecord and then here.
                    xmlLogger.SaveLog(LogsPathName, LogCells[0]);
                }
            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }

        public void AddEventtoLog(string actiontype, string action)
        {
            try
            {
                if (xmlLogger.LogSet != null || actiontype != null || action != null)
                {
                    time = DateTime.Now;
                    // The array is as long as logcells, and its first five slots get the long
                    // date, long time, user name, kind and text. For example, with six column
                    // names the sixth slot stays null. With fewer than five names, the
                    // IndexOutOfRangeException below ends the call silently before anything is
                    // added.
                    object[] cells = new object[logcells.Length];
                    // ToLongDateString and ToLongTimeString follow the current culture, so the
                    // stored text depends on the machine's settings.
                    cells[0] = time.ToLongDateString();
                    cells[1] = time.ToLongTimeString();
                    cells[2] = Environment.UserName;
                    cells[3] = actiontype;
                    cells[4] = action;
                    xmlLogger.AddLogRecord(cells);
                    // loadedlog holds the path last given to CreateLOg or ReadLog.
                    if (autosave)
                        SaveLog(loadedlog);
                }

            }
            catch (IndexOutOfRangeException)
            {

            }
            catch (XmlException)
            {

            }
            catch (DataException)
            {

            }
            catch (Exception err)
            {
                TheDarkOwlLogger.reportbug(err);
            }
        }
    }
    #region tools
    /// <summary>
    /// Helpers shared by the log classes.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Writes a starting XML file for a table, but only when no file exists at filename, and
        /// only after creating its folder.
        /// </summary>
        public static void TableCreation(string filename, string[] cellname, string applicationandversion)
        {
            try
            {
                if (filename != null && cellname != null)
                {
                    // A bare file name gives an empty directory name, which CreateDirectory
                    // rejects, so the catch runs and no file is written.
                    Directory.CreateDirectory(Path.GetDirectoryName(filename));
                    if (!File.Exists(filename))
                    {
                        XmlElement element = null;
                        XmlDocument xmldoc = new XmlDocument();
                        // The table is written to memory first, so a failed write leaves no
                        // partial file and no open handle.
                        MemoryStream buffer = new MemoryStream();
                        XmlTextWriter writer = new XmlTextWriter(buffer, Encoding.UTF8);
                        writer.WriteStartDocument(true);
                        // The file gets a pynakas root holding one eggrafi record with an empty
                        // element for each cell name, followed by the comment. For example, names
                        // Date and Time give pynakas > eggrafi > Date, Time, and the root is
                        // closed when the writer is closed.
                        writer.WriteStartElement("pynakas");
                        element = xmldoc.CreateElement("eggrafi");

                        for (long i = 0; i < cellname.Length; i++)
                        {
                            XmlElement temp = xmldoc.CreateElement(cellname[i]);
                            element.AppendChild(temp);
                            temp = null;
                            xmldoc.InsertAfter(element, xmldoc.LastChild);
                        }

                        xmldoc.Save(writer);
                        writer.Flush();
                        writer.WriteComment(applicationandversion);

                        writer.Close();
                        // Closing the writer also closes the MemoryStream, but ToArray still
                        // returns the buffered bytes afterwards.
                        File.WriteAllBytes(filename, buffer.ToArray());

                        writer = null;
                        xmldoc = null;

                    }
                }
            }
            catch (StackOverflowException)
            { }
            catch (Exception err)
            {
                Hydrobase.BaseClass.errorhandling(err);
            }
        }
    }
    
    #endregion
    #endregion
    #region enumeration and structures
    /// <summary>
    /// Kinds of logged events; AddEventtoLog takes the kind as plain text, not as this type.
    /// </summary>
    public enum ActionType
    {
        Warning,
        Info
    }
    #endregion
}
