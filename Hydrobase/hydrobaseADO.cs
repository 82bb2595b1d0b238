/*
 * Keeps tables as XML files and moves them between those files, ADO.NET DataSets and DataTables,
 * and Windows Forms DataGridView controls. Loading reads a file, renames the table called
 * recordtag after the file name up to its first dot, builds a primary key from columns marked by a
 * name prefix, and turns underscores in captions into spaces. The AttachDataBaseinDataSet
 * overloads also attach shared row event handlers. SaveTable renames the table back to recordtag
 * in a set named tabletag, writes it through a memory buffer, replaces the file, stamps its times
 * and loads it again. The search methods filter a copy of the named table with DataTable.Select,
 * then either return its rows or write them to a per-user tmp file that SendtoDataGrid shows in a
 * grid. Most public methods pass exceptions to BaseClass.errorhandling and report failure as null,
 * -1 or no effect.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Data;
using System.Xml.Serialization;
using System.Data.OleDb;
using System.Data.Common;
using HydrobaseSDK;
using System.Data.SqlClient;
namespace Hydrobase
{
    /// <summary>
    /// Derives from Maintenance_Backup but also holds a separate Maintenance_Backup instance.
    /// DataBaseCreation and the search methods call CreateFolder on that instance, while the
    /// readconf constructor calls the inherited CreateFolder through base.
    /// </summary>
    public class hydrobaseADO : Maintenance_Backup
    {
        /// <summary>
        /// Only the runtime type of this instance is used. The catch blocks below compare
        /// e.GetType() with it before they call errorhandling.
        /// </summary>
        private static System.StackOverflowException stckexc = new System.StackOverflowException();
        /// <summary>
        /// The separate helper object that DataBaseCreation and the search methods use to create
        /// folders.
        /// </summary>
        private Maintenance_Backup backup;

        /// <summary>
        /// Set only by the readconf constructor, from MultyUser.GetEnabledLog. When it is true,
        /// that constructor configures NLog file logging.
        /// </summary>
        private bool logenabled;

        /// <summary>
        /// Each constructor creates an instance. The paths, however, are assigned to static members
        /// of SDKBase, so every hydrobaseADO shares them and each new readconf construction
        /// overwrites them.
        /// </summary>
        private HydrobaseSDK.SDKBase Sdkbase;

        /// <summary>
        /// Holds DateTime.Now, in local time, taken when the object is constructed.
        /// </summary>
        private System.DateTime Time;

        /// <summary>
        /// Reads the multi-user configuration and sets the fields. It assigns no SDKBase paths and
        /// no logger, and it has no catch, so an exception from ReadConfig reaches the caller.
        /// </summary>
        public hydrobaseADO()
        {
            this.backup = new Maintenance_Backup();
            this.Time = System.DateTime.Now;
            this.Sdkbase = new HydrobaseSDK.SDKBase();
            MultyUser.ReadConfig();
        }

        /// <summary>
        /// When readconf is false, only the fields are set, and nothing on disk or in SDKBase
        /// changes. When it is true, the constructor makes sure the user's main folder and its
        /// DataBases subfolder exist, publishes the per-user paths to the static SDKBase members,
        /// and turns on NLog file logging if the configuration enables it.
        /// </summary>
        public hydrobaseADO(bool readconf)
        {
            this.backup = new Maintenance_Backup();
            this.Time = System.DateTime.Now;
            this.Sdkbase = new HydrobaseSDK.SDKBase();
            try
            {
                string text = null;
                if (readconf)
                {
                    // The per-user file system is rebuilt when either the main folder or its
                    // DataBases subfolder is missing. The inherited CreateFolder call then creates
                    // DataBases explicitly.
                    if (!System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(System.Environment.UserName)) || !System.IO.Directory.Exists(MultyUser.GetUsersMainFolder(System.Environment.UserName) + "\\DataBases"))
                    {
                        MultyUser.CreateHydrobaseFileSystem(System.Environment.UserName);
                        base.CreateFolder(MultyUser.GetUsersMainFolder(System.Environment.UserName) + "\\DataBases");
                    }
                    // With main folder M, the assignments below give UserBackupFolder M\ followed
                    // by BackupFolder, UserReportFolder M\Reports, UserBasesPath M\DataBases and
                    // UsersTempDirectory M\tmp.
                    HydrobaseSDK.SDKBase.UserMainPath = MultyUser.GetUsersMainFolder(System.Environment.UserName);
                    HydrobaseSDK.SDKBase.DataBasePath = text;
                    HydrobaseSDK.SDKBase.UserBackupFolder = MultyUser.GetUsersMainFolder(System.Environment.UserName) + "\\" + Maintenance_Backup.BackupFolder;
                    HydrobaseSDK.SDKBase.UserReportFolder = MultyUser.GetUsersMainFolder(System.Environment.UserName) + "\\Reports";
                    HydrobaseSDK.SDKBase.UserBasesPath = HydrobaseSDK.SDKBase.UserMainPath + "\\DataBases";
                    HydrobaseSDK.SDKBase.UsersTempDirectory = HydrobaseSDK.SDKBase.UserMainPath + "\\tmp";
                    // SystemFolder is assigned twice, and the second value, M\System, is the one
                    // that remains. The log path below still calls MultyUser.GetSystemFolder
                    // directly.
                    HydrobaseSDK.SDKBase.SystemFolder = MultyUser.GetSystemFolder(System.Environment.UserName);
                    HydrobaseSDK.SDKBase.SystemFolder = MultyUser.GetUsersMainFolder(System.Environment.UserName) + "\\System";
                    this.logenabled = MultyUser.GetEnabledLog();
                    if (this.logenabled)
                    {
                        // logman is static on BaseClass, and every logging call in this class
                        // tests it for null first. This is the only place in this class that sets
                        // it.
                        BaseClass.logman = NLog.LogManager.GetCurrentClassLogger();
                        // With system folder S and product name P, the log file path is
                        // S\Logs\P\Hydrobase_Log. GetFullPath makes it absolute before NLog is
                        // told to write Trace level and above to that file.
                        BaseClass.Logpath = System.IO.Path.Combine(MultyUser.GetSystemFolder(System.Environment.UserName), "Logs\\" + System.Windows.Forms.Application.ProductName + "\\Hydrobase_Log");
                        NLog.Config.SimpleConfigurator.ConfigureForFileLogging(System.IO.Path.GetFullPath(BaseClass.Logpath), NLog.LogLevel.Trace);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors from the folder and logging setup go to errorhandling, so construction
                // still completes. Some SDKBase paths may already be set and others not.
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Loads one table file into tDataset. It renames the table, builds its key from the
        /// FileTagPrimKey columns, rewrites the captions and attaches the default row handlers.
        /// Nothing happens when path or tDataset is null.
        /// </summary>
        public void AttachDataBaseinDataSet(System.Data.DataSet tDataset, string path)
        {
            try
            {
                if (path != null && tDataset != null)
                {
                    // ReadXml adds the file's tables and rows to whatever tDataset already holds;
                    // it does not replace the set's contents.
                    tDataset.ReadXml(path);
                    string fileName = System.IO.Path.GetFileName(path);
                    // The table name is the file name up to its first dot. For data\Pumps.v2.xml,
                    // fileName is Pumps.v2.xml, num is 5 and the table becomes Pumps. A file name
                    // with no dot gives -1, so Substring throws and errorhandling receives the
                    // exception after the key has been set.
                    int num = fileName.IndexOf(".");
                    // The indexer returns null when the file held no table named recordtag. In
                    // that case the method ends without renaming anything or attaching handlers.
                    System.Data.DataTable dataTable = tDataset.Tables[recordtag];
                    if (dataTable != null)
                    {
                        // The array has one slot per column, and only key columns fill their own
                        // slot. For columns Name, FileTagPrimKey plus Id, and Flow, the array is
                        // null, that column, null.
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            // Key columns are recognised by the FileTagPrimKey prefix on
                            // ColumnName. Only the Caption is rewritten, with "&" in place of the
                            // prefix, so code that looks columns up by name is unaffected.
                            if (dataTable.Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                            {
                                array[i] = dataTable.Columns[i];
                                dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace(FileTagPrimKey, "&");
                            }
                            // Every caption, key column or not, shows underscores as spaces.
                            // SaveTable turns the spaces back into underscores.
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        // The empty slots of the other columns are left out, because a null would end
                        // the key there.
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        // The rename throws DuplicateNameException when the set already has a
                        // table of that name, for example when the same file is loaded a second
                        // time into the same set.
                        tDataset.Tables[recordtag].TableName = fileName.Substring(0, num);
                        // The lookup by the new name returns the table just renamed, and that
                        // table gets the default TableNewRow and RowChanged handlers.
                        ConnectEventstoDataTable(tDataset.Tables[fileName.Substring(0, num)]);
                        if (BaseClass.logman != null)
                        {
                            // The logged name is that of the set's first table. It names the
                            // loaded table only when that table is first in the set.
                            BaseClass.logman.Info(string.Format("Loaded Table {0}  ", tDataset.Tables[0].TableName, path));
                        }
                    }
                }
            }
            catch (System.StackOverflowException)
            {
            }
            catch (System.Exception e)
            {
                if (e.GetType() != stckexc.GetType())
                {
                    BaseClass.errorhandling(e);
                }
            }
        }

        /// <summary>
        /// Same loading steps as the overload above, without the log line. The ref parameter is
        /// never reassigned, so the caller keeps the set it passed in. GetTableVersion, SaveTable
        /// and SetTableVersion load through this overload.
        /// </summary>
        public void AttachDataBaseinDataSet(ref System.Data.DataSet tDataset, string path)
        {
            try
            {
                if (path != null && tDataset != null)
                {
                    tDataset.ReadXml(path);
                    string fileName = System.IO.Path.GetFileName(path);
                    int num = fileName.IndexOf(".");
                    System.Data.DataTable dataTable = tDataset.Tables[recordtag];
                    if (dataTable != null)
                    {
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            if (dataTable.Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                            {
                                array[i] = dataTable.Columns[i];
                                dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace(FileTagPrimKey, "&");
                            }
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        tDataset.Tables[recordtag].TableName = fileName.Substring(0, num);
                        ConnectEventstoDataTable(tDataset.Tables[fileName.Substring(0, num)]);
                    }
                }
            }
            catch (System.StackOverflowException)
            {
            }
            catch (System.Exception e)
            {
                if (e.GetType() != stckexc.GetType())
                {
                    BaseClass.errorhandling(e);
                }
            }
        }

        /// <summary>
        /// Stream variant. The table name comes from tablename instead of a file name, so no dot is
        /// needed. A null stream, set or name skips everything, and ReadXml reads from the stream's
        /// current position.
        /// </summary>
        public void AttachDataBaseinDataSet(System.Data.DataSet tDataset, System.IO.Stream stream, string tablename)
        {
            try
            {
                if (stream != null && tDataset != null && tablename != null)
                {
                    tDataset.ReadXml(stream);
                    string text = tablename;
                    System.Data.DataTable dataTable = tDataset.Tables[recordtag];
                    if (dataTable != null)
                    {
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            if (dataTable.Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                            {
                                array[i] = dataTable.Columns[i];
                                dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace(FileTagPrimKey, "&");
                            }
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        // tablename must not already name another table in the set. Otherwise the
                        // rename throws and errorhandling receives the exception.
                        tDataset.Tables[recordtag].TableName = text;
                        ConnectEventstoDataTable(tDataset.Tables[text]);
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Table {0} Loaded ", tablename));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Like the path overload, but CaseSensitive is set on the loaded table before its key is
        /// built. When it is false, key values that differ only in case, such as ab and AB, count
        /// as duplicates and setting PrimaryKey fails.
        /// </summary>
        public void AttachDataBaseinDataSet(System.Data.DataSet tDataset, string path, bool casesensitive)
        {
            try
            {
                if (path != null && tDataset != null)
                {
                    tDataset.ReadXml(path);
                    string fileName = System.IO.Path.GetFileName(path);
                    int num = fileName.IndexOf(".");
                    System.Data.DataTable dataTable = tDataset.Tables[recordtag];
                    if (dataTable != null)
                    {
                        dataTable.CaseSensitive = casesensitive;
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            if (dataTable.Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                            {
                                array[i] = dataTable.Columns[i];
                                dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace(FileTagPrimKey, "&");
                            }
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        tDataset.Tables[recordtag].TableName = fileName.Substring(0, num);
                        ConnectEventstoDataTable(tDataset.Tables[fileName.Substring(0, num)]);
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Loaded Table {0}  ", tDataset.Tables[0].TableName, path));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Stream counterpart of the case-sensitive overload. Naming, key and handlers follow the
        /// stream overload above, and CaseSensitive is applied before the key.
        /// </summary>
        public void AttachDataBaseinDataSet(System.Data.DataSet tDataset, System.IO.Stream stream, string tablename, bool casesensitive)
        {
            try
            {
                if (stream != null && tDataset != null && tablename != null)
                {
                    tDataset.ReadXml(stream);
                    string text = tablename;
                    System.Data.DataTable dataTable = tDataset.Tables[recordtag];
                    if (dataTable != null)
                    {
                        dataTable.CaseSensitive = casesensitive;
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            if (dataTable.Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                            {
                                array[i] = dataTable.Columns[i];
                                dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace(FileTagPrimKey, "&");
                            }
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        tDataset.Tables[recordtag].TableName = text;
                        ConnectEventstoDataTable(tDataset.Tables[text]);
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Loaded  Table {0} ", tablename));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Loads through the case-sensitive path overload. When connectDefEventhandlers is false,
        /// it then removes the handlers that the load attached.
        /// </summary>
        public void AttachDataBaseinDataSet(System.Data.DataSet tDataset, string path, bool casesensitive, bool connectDefEventhandlers)
        {
            try
            {
                if (!connectDefEventhandlers)
                {
                    AttachDataBaseinDataSet(tDataset, path, casesensitive);
                    // The table is found again with GetFileNameWithoutExtension, which gives Pumps
                    // for Pumps.xml, the same name the load assigned. If the lookup returns null,
                    // DisconnectEventstoDataTable does nothing.
                    DisconnectEventstoDataTable(tDataset.Tables[System.IO.Path.GetFileNameWithoutExtension(path)]);
                }
                else
                {
                    AttachDataBaseinDataSet(tDataset, path, casesensitive);
                }
            }
            catch (System.StackOverflowException)
            {
            }
            catch (System.Exception e)
            {
                if (e.GetType() != stckexc.GetType())
                {
                    BaseClass.errorhandling(e);
                }
            }
        }

        /// <summary>
        /// Stream counterpart of the overload above. The handlers are detached from the table named
        /// tablename.
        /// </summary>
        public void AttachDataBaseinDataSet(System.Data.DataSet tDataset, System.IO.Stream stream, string tablename, bool casesensitive, bool connenctdefEventhandlers)
        {
            try
            {
                if (!connenctdefEventhandlers)
                {
                    AttachDataBaseinDataSet(tDataset, stream, tablename, casesensitive);
                    DisconnectEventstoDataTable(tDataset.Tables[tablename]);
                }
                else
                {
                    AttachDataBaseinDataSet(tDataset, stream, tablename, casesensitive);
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Loads into a single DataTable instead of a set. Unlike the set overloads, it attaches no
        /// event handlers, and the key is the first column whose name starts with an underscore,
        /// not FileTagPrimKey.
        /// </summary>
        public void AttachDataBaseinDataTable(System.Data.DataTable tDataset, string path)
        {
            try
            {
                if (path != null && tDataset != null)
                {
                    System.IO.StreamReader streamReader = new System.IO.StreamReader(path);
                    string text = null;
                    text = streamReader.ReadToEnd();
                    streamReader.Close();
                    string fileName = System.IO.Path.GetFileName(path);
                    // DataTable.ReadXml cannot infer a schema. tDataset must already have matching
                    // columns, or the file must carry an inline schema; otherwise ReadXml throws
                    // and errorhandling receives the exception.
                    tDataset.ReadXml(new System.IO.StringReader(text));
                    int num = fileName.IndexOf(".");
                    System.Data.DataTable dataTable = tDataset;
                    if (dataTable != null)
                    {
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            // The loop stops at the first underscore column, so at most one key
                            // column is used. For columns Name, _Id, Flow_Rate: Name keeps its
                            // caption, _Id becomes the key with its caption unchanged, and
                            // Flow_Rate is never reached, so it keeps its underscore.
                            if (dataTable.Columns[i].ColumnName.StartsWith("_"))
                            {
                                array[i] = dataTable.Columns[i];
                                break;
                            }
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        // The same first-dot rule as in the set overloads applies, so Pumps.xml
                        // names the table Pumps.
                        tDataset.TableName = fileName.Substring(0, num);
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Loaded Table {0}  ", tDataset.TableName, path));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Stream counterpart of the method above, naming the table from tablename. The same single
        /// underscore key rule applies, and no handlers are attached.
        /// </summary>
        public void AttachDataBaseinDataTable(System.Data.DataTable tDataset, System.IO.Stream stream, string tablename)
        {
            try
            {
                if (stream != null && tDataset != null && tablename != null)
                {
                    tDataset.ReadXml(stream);
                    string text = tablename;
                    System.Data.DataTable dataTable = tDataset;
                    if (dataTable != null)
                    {
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            if (dataTable.Columns[i].ColumnName.StartsWith("_"))
                            {
                                array[i] = dataTable.Columns[i];
                                break;
                            }
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        tDataset.TableName = text;
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Loaded Table {0}  ", tDataset.TableName));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Reads the file into a fresh set named tabletag and adds to tDataset a Clone of that
        /// set's last table. The clone carries the columns, key and name, but no rows.
        /// </summary>
        public void AttachDataBaseinNewDataTable(System.Data.DataSet tDataset, string path)
        {
            try
            {
                System.Data.DataTable dataTable = new System.Data.DataTable();
                System.Data.DataSet dataSet = new System.Data.DataSet(tabletag);
                if (path != null || tDataset != null)
                {
                    string fileName = System.IO.Path.GetFileName(path);
                    int num = fileName.IndexOf(".");
                    dataSet.ReadXml(path);
                    // The last table read is the one used. A file that yields no table makes the
                    // index -1, and the call throws.
                    dataSet.Tables[dataSet.Tables.Count - 1].TableName = fileName.Substring(0, num);
                    dataTable = dataSet.Tables[dataSet.Tables.Count - 1];
                    if (dataTable != null)
                    {
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            // The same single-key rule as AttachDataBaseinDataTable applies: the
                            // first column starting with an underscore becomes the key, and the
                            // loop stops there.
                            if (dataTable.Columns[i].ColumnName.StartsWith("_"))
                            {
                                array[i] = dataTable.Columns[i];
                                break;
                            }
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        // Clone copies structure without rows. Adding it fails with
                        // DuplicateNameException when tDataset already has a table of that name.
                        tDataset.Tables.Add(dataTable.Clone());
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Loaded Table {0}  ", tDataset.Tables[0].TableName, path));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// As above, with CaseSensitive set on the table that was read. When
        /// connectDefEventhandlers is true, the default handlers are attached to that table before
        /// its Clone is added to tDataset.
        /// </summary>
        public void AttachDataBaseinNewDataTable(System.Data.DataSet tDataset, string path, bool casesensitive, bool connectDefEventhandlers)
        {
            try
            {
                System.Data.DataTable dataTable = new System.Data.DataTable();
                System.Data.DataSet dataSet = new System.Data.DataSet(tabletag);
                if (path != null || tDataset != null)
                {
                    string fileName = System.IO.Path.GetFileName(path);
                    int num = fileName.IndexOf(".");
                    dataSet.ReadXml(path);
                    dataSet.Tables[dataSet.Tables.Count - 1].TableName = fileName.Substring(0, num);
                    dataTable = dataSet.Tables[dataSet.Tables.Count - 1];
                    if (dataTable != null)
                    {
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dataTable.Columns.Count];
                        for (int i = 0; i < dataTable.Columns.Count; i++)
                        {
                            if (dataTable.Columns[i].ColumnName.StartsWith("_"))
                            {
                                array[i] = dataTable.Columns[i];
                                break;
                            }
                            dataTable.Columns[i].Caption = dataTable.Columns[i].Caption.Replace("_", " ");
                        }
                        dataTable.PrimaryKey = System.Array.FindAll(array, column => column != null);
                        dataTable.CaseSensitive = casesensitive;
                        if (connectDefEventhandlers)
                        {
                            ConnectEventstoDataTable(dataTable);
                        }
                        tDataset.Tables.Add(dataTable.Clone());
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Loaded Table {0}  ", tDataset.Tables[0].TableName, path));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Returns 1 only when both arguments are the same column object, because DataColumn does
        /// not override Equals. Returns 0 for different or null columns, and -1 when an exception
        /// reaches the catch.
        /// </summary>
        private int CheckColumnExistance(System.Data.DataColumn Source, System.Data.DataColumn target)
        {
            try
            {
                int result = 0;
                if (Source != null && target != null)
                {
                    if (Source.Equals(target))
                    {
                        result = 1;
                    }
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Clear removes every row from every table but keeps the tables, columns and keys, so the
        /// load methods can fill the set again.
        /// </summary>
        public void CloseDataBase(System.Data.DataSet tmpDataset)
        {
            try
            {
                if (tmpDataset != null)
                {
                    tmpDataset.Clear();
                    tmpDataset.EndInit();
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Table Closed"));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Adds the shared DataError handler. Each call adds it once more, so binding the same grid
        /// twice makes the handler run twice per error.
        /// </summary>
        public void ConnectEventstoDataGrid(DataGridView grid)
        {
            try
            {
                if (grid != null)
                {
                    grid.DataError += defaultinternaleventhandlers.datagridviewDataErr;
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Attaches the shared new-row and row-changed handlers. Repeated calls stack them, and
        /// each DisconnectEventstoDataTable call removes one pair.
        /// </summary>
        public void ConnectEventstoDataTable(System.Data.DataTable table)
        {
            try
            {
                if (table != null)
                {
                    table.TableNewRow += defaultinternaleventhandlers.newRecordadded;
                    table.RowChanged += defaultinternaleventhandlers.dataTableRowChanged;
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Creates path_untilDatabase, then the database folder inside it, parent first: for Plant
        /// and root, that is root and then root\Plant. It then makes sure the per-user file system
        /// exists. No table files are created.
        /// </summary>
        public void DataBaseCreation(string DataBaseName, string path_untilDatabase)
        {
            try
            {
                if (DataBaseName != null && path_untilDatabase != null)
                {
                    this.backup.CreateFolder(path_untilDatabase);
                    this.backup.CreateFolder(path_untilDatabase + "\\" + DataBaseName);
                    MultyUser.CreateHydrobaseFileSystem(System.Environment.UserName);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("DataBase  {0}  Created  ", DataBaseName));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Removes one subscription of each default handler. Removing a handler that is not
        /// attached leaves the table unchanged.
        /// </summary>
        public void DisconnectEventstoDataTable(System.Data.DataTable table)
        {
            try
            {
                if (table != null)
                {
                    table.TableNewRow -= defaultinternaleventhandlers.newRecordadded;
                    table.RowChanged -= defaultinternaleventhandlers.dataTableRowChanged;
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Reads the whole file and, for pos 2, returns the text between the first CommentOpenTag
        /// and the first CommentCloseTag. pos 2 is the only value that returns text; other values
        /// and read errors give null.
        /// </summary>
        public string FindApplicationInfo(string path, int pos)
        {
            try
            {
                int num;
                int num2;
                string result = null;
                string content = null;
                StreamReader streamReader = new StreamReader(path);
                content = streamReader.ReadToEnd();
                streamReader.Close();
                if (pos == 1)
                {
                    num = content.IndexOf(CommentOpenTag);
                    // num2 is the distance from the start of the open tag to the close tag. A
                    // negative distance is made positive.
                    num2 = content.IndexOf(CommentCloseTag) - num;
                    if (num2 < 0)
                    {
                        num2 *= -1;
                    }
                    return result;
                }
                if (pos == 2)
                {
                    num = content.IndexOf(CommentOpenTag);
                    num2 = content.IndexOf(CommentCloseTag) - num;
                    if (num2 < 0)
                    {
                        num2 *= -1;
                    }
                    // Example: an open tag at index 10 with length 4 and a close tag at index 30
                    // give num2 20 and Substring(14, 16). That is characters 14 through 29,
                    // exactly the text between the tags.
                    return content.Substring(num + CommentOpenTag.Length, num2 - CommentOpenTag.Length);
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return null;
            }
        }

        /// <summary>
        /// Returns the ordinals of the key columns in key order: a key of Id at ordinal 2, then
        /// Code at ordinal 0, gives {2, 0}. A table without a key gives an empty array, because
        /// PrimaryKey is then an empty array.
        /// </summary>
        public static int[] GetPrimaryIndexes(System.Data.DataTable table)
        {
            try
            {
                int[] array = null;
                if (table != null || table.PrimaryKey != null)
                {
                    array = new int[table.PrimaryKey.Length];
                    for (int i = 0; i < array.Length; i++)
                    {
                        array[i] = table.PrimaryKey[i].Ordinal;
                    }
                }
                return array;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return null;
            }
        }

        /// <summary>
        /// Reads the version file, whose path is path with TableVersionIndo appended directly
        /// rather than combined as a path, and returns the first cell of its first row as text.
        /// SetTableVersion writes that file. A missing file or an empty table ends in null.
        /// </summary>
        public string GetTableVersion(string path)
        {
            try
            {
                string result = null;
                System.Data.DataSet dataSet = new System.Data.DataSet();
                if (path != null)
                {
                    AttachDataBaseinDataSet(ref dataSet, path + TableVersionIndo);
                    // Convert.ToString turns a DBNull cell into an empty string, not null.
                    result = System.Convert.ToString(dataSet.Tables[0].Rows[0].ItemArray[0]);
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return null;
            }
        }

        /// <summary>
        /// Returns the file's last write time as a long date and a long time, both formatted in the
        /// current culture. A null path gives an array of two nulls. For a missing file,
        /// GetLastWriteTime throws nothing and returns a fixed placeholder time, which is formatted
        /// like any other.
        /// </summary>
        public string[] GetTimeAndDateTableLastUpdated(string path)
        {
            try
            {
                string[] array = new string[2];
                if (path != null)
                {
                    System.DateTime lastWriteTime = System.IO.File.GetLastWriteTime(path);
                    array[0] = lastWriteTime.ToLongDateString();
                    array[1] = lastWriteTime.ToLongTimeString();
                }
                return array;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return null;
            }
        }

        /// <summary>
        /// Sets Tag to TagPimKey on each grid column whose DataPropertyName equals the ColumnName
        /// of a non-null entry in prim. Null slots, as the callers' per-column arrays contain, are
        /// skipped. Grid columns not bound to a data column never match.
        /// </summary>
        private void MarkPrimColumns(System.Data.DataColumn[] prim, DataGridView Grid)
        {
            try
            {
                if (Grid != null && prim != null)
                {
                    System.Windows.Forms.DataGridViewColumnCollection columns = Grid.Columns;
                    foreach (System.Windows.Forms.DataGridViewColumn dataGridViewColumn in columns)
                    {
                        if (System.Array.Exists(prim, column => column != null && column.ColumnName == dataGridViewColumn.DataPropertyName))
                        {
                            dataGridViewColumn.Tag = TagPimKey;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Moves the DataColumn object itself, with its values, from Source to Target.
        /// </summary>
        public void MoveCelltoAnotherTable(System.Data.DataTable Source, System.Data.DataTable Target, string ColumnName)
        {
            try
            {
                if (Source != null && Target != null && ColumnName != null)
                {
                    System.Data.DataColumn dataColumn = Source.Columns[ColumnName];
                    // The values are kept first, and Target's rows take them in row order.
                    object[] values = ColumnValues(Source, dataColumn);
                    // A DataColumn can belong to only one table, so it is removed before it is
                    // added. Remove throws when the column is part of a key or constraint; the
                    // values have only been read by then, so neither table changes.
                    Source.Columns.Remove(dataColumn);
                    Target.Columns.Add(dataColumn);
                    // Value i goes to Target row i. With 3 Source rows and 1 Target row, row 0
                    // gets value 0, and two new rows are added for values 1 and 2, with their
                    // other columns at defaults.
                    FillColumn(Target, dataColumn, values);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Cell moved from {0} to {1}", Source.TableName, Target.TableName));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// The values of column in the rows of table, in row order.
        /// </summary>
        internal static object[] ColumnValues(System.Data.DataTable table, System.Data.DataColumn column)
        {
            // An empty table gives an empty array, and FillColumn then writes nothing.
            object[] values = new object[table.Rows.Count];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = table.Rows[i][column];
            }
            return values;
        }

        /// <summary>
        /// Writes values into column of the rows of table in row order, adding rows where table
        /// has fewer.
        /// </summary>
        internal static void FillColumn(System.Data.DataTable table, System.Data.DataColumn column, object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // A row is added only when i reaches the current row count, so rows are added one
                // at a time as needed. Target rows beyond values.Length are left as they are.
                if (i == table.Rows.Count)
                {
                    // There is no catch here, so a failing NewRow or Add propagates to the
                    // caller's catch.
                    table.Rows.Add(table.NewRow());
                }
                table.Rows[i][column] = values[i];
            }
        }

        /// <summary>
        /// Swaps the positions of two columns by ordinal. Both names must exist in the table;
        /// otherwise nothing changes.
        /// </summary>
        public void MovePositionBetweenTwoCollumns(System.Data.DataTable table, string cellname1, string cellname2)
        {
            try
            {
                if (table != null && cellname1 != null && cellname2 != null && table.Columns.Contains(cellname1) && table.Columns.Contains(cellname2))
                {
                    System.Data.DataColumnCollection columns = table.Columns;
                    System.Data.DataColumn[] array = new System.Data.DataColumn[columns.Count];
                    columns.CopyTo(array, 0);
                    int ordinal = columns.IndexOf(cellname1);
                    int ordinal2 = columns.IndexOf(cellname2);
                    // Example with columns A, B, C, D, cellname1 B and cellname2 D: the ordinals
                    // are 1 and 3. Moving D to 1 gives A, D, B, C, then moving B to 3 gives A, D,
                    // C, B, so B and D have traded places. This also works in either argument
                    // order and for neighbouring columns.
                    table.Columns[cellname2].SetOrdinal(ordinal);
                    table.Columns[cellname1].SetOrdinal(ordinal2);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Cell positions changed between {0} to {1}", cellname1, cellname2));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Unbinds the grid only. The table keeps its rows and any handlers attached to it.
        /// </summary>
        public void RemoveTableFromDataGrid(DataGridView grid)
        {
            try
            {
                if (grid != null)
                {
                    grid.DataSource = null;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Table Removed from Datagrid"));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Returns the index that the table named after the file, up to the first dot, had in
        /// tDtsData before saving; -1 when no table has that name or on error. Every table in the
        /// set is written, and the rows are then reloaded from the file.
        /// </summary>
        public int SaveTable(System.Data.DataSet tDtsData, string path, int Tableindex, string applicationandversion)
        {
            try
            {
                int num = -1;
                // The table is written to memory first, so the file keeps its old contents when
                // any step of the save fails.
                System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                if (tDtsData != null || path != null)
                {
                    string fileName = System.IO.Path.GetFileName(path);
                    int num2 = fileName.IndexOf(".");
                    // num is taken before the rename below, while the table still has its loaded
                    // name. If the file name has no dot, Substring throws here, before anything is
                    // written.
                    num = tDtsData.Tables.IndexOf(fileName.Substring(0, num2));
                    tDtsData.DataSetName = tabletag;
                    xmlWriter.WriteStartDocument(true);
                    // A negative index is raised by one, so -1, which IndexOf returns for an
                    // unknown name, selects table 0.
                    if (Tableindex < 0)
                    {
                        Tableindex++;
                    }
                    // The table is named recordtag and the set tabletag, so the XML uses the
                    // element names the load methods look for: tabletag as the root and one
                    // recordtag element per row.
                    tDtsData.Tables[Tableindex].TableName = recordtag;
                    // WriteXml writes every table of the set, not only the one at Tableindex.
                    tDtsData.WriteXml(xmlWriter);
                    for (int i = 0; i < tDtsData.Tables[Tableindex].Columns.Count; i++)
                    {
                        // Captions return to underscore form, the reverse of the load step.
                        // Captions are not part of the data that WriteXml writes.
                        tDtsData.Tables[Tableindex].Columns[i].Caption = tDtsData.Tables[Tableindex].Columns[i].Caption.Replace(" ", "_");
                    }
                    // The application and version text is appended after the data as an XML
                    // comment.
                    xmlWriter.WriteComment(applicationandversion);
                    xmlWriter.Flush();
                    // Clear empties every table before the reload below, so the rows are not
                    // doubled when the file is read back into the same set.
                    tDtsData.Clear();
                    xmlWriter.Close();
                    // The file is replaced only after the whole document is in memory, in a single
                    // write of the buffer.
                    System.IO.File.WriteAllBytes(path, buffer.ToArray());
                    // Both file times are then set to the same current moment.
                    SaveTimeDateinfo(path);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Saved Table {0}  to {1} ", tDtsData.Tables[Tableindex].TableName, path));
                    }
                    // Reloading renames recordtag back to the file name, sets the key again and
                    // adds the default handlers once more, on top of any already attached to that
                    // table.
                    AttachDataBaseinDataSet(ref tDtsData, path);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Saved Table {0}  to {1} ", tDtsData.Tables[Tableindex].TableName, path));
                    }
                }
                return num;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Sorted variant. Only the table at Tableindex is written, with its rows ordered by
        /// sortCollumn, and the set is then reloaded. Returns 0 without saving when an argument is
        /// null, and -1 on errors.
        /// </summary>
        public int SaveTable(System.Data.DataSet tDtsData, string path, int Tableindex, string applicationandversion, string sortCollumn, enumSortType SortType)
        {
            try
            {
                int num = 0;
                // The table is written to memory first, so the file keeps its old contents when
                // any step of the save fails.
                System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                if (tDtsData != null && path != null && sortCollumn != null)
                {
                    string fileName = System.IO.Path.GetFileName(path);
                    int num2 = fileName.IndexOf(".");
                    num = tDtsData.Tables.IndexOf(fileName.Substring(0, num2));
                    xmlWriter.WriteStartDocument(true);
                    if (Tableindex < 0)
                    {
                        Tableindex++;
                    }
                    tDtsData.Tables[Tableindex].TableName = recordtag;
                    tDtsData.DataSetName = tabletag;
                    // The DataView leaves the table's own row order unchanged. ToTable builds a
                    // new table named recordtag with the rows in view order, placed in a separate
                    // set named tabletag.
                    System.Data.DataView dataView = new System.Data.DataView(tDtsData.Tables[Tableindex]);
                    // The sort string is the column name followed by ASC or DESC, for example Qty
                    // with Ascending gives "Qty ASC".
                    dataView.Sort = sortCollumn + (SortType == enumSortType.Descending ? " DESC" : " ASC");
                    System.Data.DataSet dataSet = new System.Data.DataSet(tabletag);
                    dataSet.Tables.Add(dataView.ToTable(recordtag));
                    // Because that table belongs to a set named tabletag, DataTable.WriteXml uses
                    // tabletag as the root, giving the same layout as the unsorted save.
                    dataSet.Tables[0].WriteXml(xmlWriter);
                    for (int i = 0; i < tDtsData.Tables[Tableindex].Columns.Count; i++)
                    {
                        dataSet.Tables[0].Columns[i].Caption = tDtsData.Tables[Tableindex].Columns[i].Caption.Replace(" ", "_");
                    }
                    xmlWriter.WriteComment(applicationandversion);
                    xmlWriter.Flush();
                    tDtsData.Clear();
                    xmlWriter.Close();
                    System.IO.File.WriteAllBytes(path, buffer.ToArray());
                    SaveTimeDateinfo(path);
                    AttachDataBaseinDataSet(ref tDtsData, path);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Saved Table {0}  ", tDtsData.Tables[Tableindex].TableName));
                    }
                }
                return num;
            }
            catch (System.ArgumentException)
            {
                // Argument errors, including the ArgumentOutOfRangeException from a file name with
                // no dot, return -1 without reaching errorhandling.
                return -1;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Same as the sorted save. When enablemirror is true, it then copies the saved file into
        /// MultyUser.GetDBMirroFolder() under the same file name, overwriting any earlier copy
        /// there.
        /// </summary>
        public int SaveTable(System.Data.DataSet tDtsData, string path, int Tableindex, string applicationandversion, string sortCollumn, enumSortType SortType, bool enablemirror)
        {
            try
            {
                int num = 0;
                // The table is written to memory first, so the file keeps its old contents when
                // any step of the save fails.
                System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                if (tDtsData != null && path != null && sortCollumn != null)
                {
                    string fileName = System.IO.Path.GetFileName(path);
                    int num2 = fileName.IndexOf(".");
                    num = tDtsData.Tables.IndexOf(fileName.Substring(0, num2));
                    xmlWriter.WriteStartDocument(true);
                    if (Tableindex < 0)
                    {
                        Tableindex++;
                    }
                    tDtsData.Tables[Tableindex].TableName = recordtag;
                    tDtsData.DataSetName = tabletag;
                    System.Data.DataView dataView = new System.Data.DataView(tDtsData.Tables[Tableindex]);
                    dataView.Sort = sortCollumn + (SortType == enumSortType.Descending ? " DESC" : " ASC");
                    System.Data.DataSet dataSet = new System.Data.DataSet(tabletag);
                    dataSet.Tables.Add(dataView.ToTable(recordtag));
                    dataSet.Tables[0].WriteXml(xmlWriter);
                    for (int i = 0; i < tDtsData.Tables[Tableindex].Columns.Count; i++)
                    {
                        dataSet.Tables[0].Columns[i].Caption = tDtsData.Tables[Tableindex].Columns[i].Caption.Replace(" ", "_");
                    }
                    xmlWriter.WriteComment(applicationandversion);
                    xmlWriter.Flush();
                    tDtsData.Clear();
                    xmlWriter.Close();
                    System.IO.File.WriteAllBytes(path, buffer.ToArray());
                    SaveTimeDateinfo(path);
                    AttachDataBaseinDataSet(ref tDtsData, path);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Saved Table {0}  ", tDtsData.Tables[Tableindex].TableName));
                    }
                    if (enablemirror)
                    {
                        // The copy happens after the main file has been saved and reloaded. A
                        // failing copy leaves the saved file in place, and the method returns -1
                        // through one of the catches.
                        System.IO.File.Copy(path, System.IO.Path.Combine(MultyUser.GetDBMirroFolder(), System.IO.Path.GetFileName(path)), true);
                    }
                }
                return num;
            }
            catch (System.ArgumentException)
            {
                return -1;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Stamps the file's last access time and last write time with one captured moment, so both
        /// read the same value.
        /// </summary>
        public void SaveTimeDateinfo(string filename)
        {
            try
            {
                if (filename != null || System.IO.File.Exists(filename))
                {
                    System.DateTime now = System.DateTime.Now;
                    System.IO.File.SetLastAccessTime(filename, now);
                    System.IO.File.SetLastWriteTime(filename, now);
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Keeps the rows of the named table whose cellname equals value and writes them to a
        /// per-user tmp file. When a grid is given, it shows that file through SendtoDataGrid.
        /// Returns the file's path, or null on error or null arguments.
        /// </summary>
        public string Search(System.Data.DataSet tSourceData, string cellname, string value, string tablename, DataGridView Grid, System.Data.DataSet tTargetDataSet, int tableindex)
        {
            try
            {
                string result = null;
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null && tTargetDataSet != null)
                {
                    // For tablename Pumps and cellname Flow, the file is Pumps__Flow
                    // apotelesmata.xml. The name depends only on those two values, so a new search
                    // of the same column overwrites the previous result.
                    string resultfile = text + "__" + cellname + " apotelesmata.xml";
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    // The temp folder is derived from the executing assembly's Location plus the
                    // user name. It is not the UsersTempDirectory set up in the constructor.
                    string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + System.Environment.UserName;
                    this.backup.CreateFolder(path + "\\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    xmlTextWriter.WriteStartDocument(true);
                    System.Data.DataTableCollection tables = tSourceData.Tables;
                    int i = 0;
                    // The scan covers every table. If no name matches, tables[i] throws and the
                    // catch below returns null, so no other table is searched.
                    while (i < tables.Count)
                    {
                        if (tables[i].TableName == text)
                        {
                            break;
                        }
                        i++;
                    }
                    System.Data.DataTable dataTable = tables[i].Copy();
                    dataTable.Select(cellname + " ='" + EscapeFilterValue(value) + "'");
                    // The rows that do not match are removed from a copy of the table, so the
                    // caller's table keeps all its rows. A row whose column is
                    // DBNull satisfies neither = nor <>, so it is never selected for removal and
                    // stays in the result.
                    System.Data.DataRow[] array = dataTable.Select(cellname + "<>'" + EscapeFilterValue(value) + "'");
                    for (int j = 0; j < array.Length; j++)
                    {
                        dataTable.Rows.Remove(array[j]);
                    }
                    if (BaseClass.logman != null && dataTable != null)
                    {
                        BaseClass.logman.Info(string.Format("Found value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    // The copy is written on its own, outside any set, and the tmp file holds only
                    // the rows that remain.
                    dataTable.WriteXml(xmlTextWriter);
                    xmlTextWriter.Close();
                    System.IO.File.WriteAllBytes(path + "\\tmp\\" + resultfile, buffer.ToArray());
                    if (Grid != null && tTargetDataSet != null)
                    {
                        // SendtoDataGrid reads the file into tTargetDataSet and names that table
                        // after the file up to its first dot, here Pumps__Flow apotelesmata,
                        // unless tablename itself contains a dot.
                        SendtoDataGrid(Grid, tTargetDataSet, path + "\\tmp\\" + resultfile, tableindex);
                    }
                    result = path + "\\tmp\\" + resultfile;
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return null;
            }
        }

        /// <summary>
        /// Same as the search above, with tSourceData.CaseSensitive set first. The setting stays on
        /// the caller's set after the call, and the copy keeps it, so when it is false the value
        /// abc also keeps rows holding ABC.
        /// </summary>
        public string Search(System.Data.DataSet tSourceData, string cellname, string value, string tablename, DataGridView Grid, System.Data.DataSet tTargetDataSet, int tableindex, bool casesensitive)
        {
            try
            {
                string result = null;
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null && tTargetDataSet != null)
                {
                    tSourceData.CaseSensitive = casesensitive;
                    string resultfile = text + "__" + cellname + " apotelesmata.xml";
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + System.Environment.UserName;
                    this.backup.CreateFolder(path + "\\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    xmlTextWriter.WriteStartDocument(true);
                    System.Data.DataTableCollection tables = tSourceData.Tables;
                    int i = 0;
                    while (i < tables.Count)
                    {
                        if (tables[i].TableName == text)
                        {
                            break;
                        }
                        i++;
                    }
                    System.Data.DataTable dataTable = tables[i].Copy();
                    dataTable.Select(cellname + " ='" + EscapeFilterValue(value) + "'");
                    System.Data.DataRow[] array = dataTable.Select(cellname + "<>'" + EscapeFilterValue(value) + "'");
                    for (int j = 0; j < array.Length; j++)
                    {
                        dataTable.Rows.Remove(array[j]);
                    }
                    dataTable.WriteXml(xmlTextWriter);
                    xmlTextWriter.Close();
                    System.IO.File.WriteAllBytes(path + "\\tmp\\" + resultfile, buffer.ToArray());
                    if (BaseClass.logman != null && dataTable != null)
                    {
                        BaseClass.logman.Info(string.Format("Found  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    if (Grid != null && tTargetDataSet != null)
                    {
                        SendtoDataGrid(Grid, tTargetDataSet, path + "\\tmp\\" + resultfile, tableindex);
                    }
                    result = path + "\\tmp\\" + resultfile;
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return null;
            }
        }

        /// <summary>
        /// Same equality filter as Search, but returns the rows instead of writing a file, and
        /// needs no grid or target set. Null arguments give null.
        /// </summary>
        public System.Data.DataRowCollection Search2(System.Data.DataSet tSourceData, string cellname, string value, string tablename, int tableindex)
        {
            try
            {
                System.Data.DataRowCollection result = null;
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null)
                {
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    System.Data.DataTableCollection tables = tSourceData.Tables;
                    System.Data.DataTable dataTable;
                    // The table is chosen by name first, then by tableindex when that index is in
                    // range, and only then by the name scan, which throws when no name matches.
                    if (tables.Contains(text))
                    {
                        dataTable = tables[text];
                    }
                    else if (tableindex < tables.Count)
                    {
                        dataTable = tables[tableindex];
                    }
                    else
                    {
                        int i = 0;
                        while (i < tables.Count)
                        {
                            if (tables[i].TableName == text)
                            {
                                break;
                            }
                            i++;
                        }
                        dataTable = tables[i];
                    }
                    if (dataTable != null)
                    {
                        // Matching removes the other rows from a copy, as Search does, so
                        // tSourceData keeps all its rows.
                        dataTable = dataTable.Copy();
                        dataTable.Select(cellname + " ='" + EscapeFilterValue(value) + "'");
                        System.Data.DataRow[] array = dataTable.Select(cellname + "<>'" + EscapeFilterValue(value) + "'");
                        for (int j = 0; j < array.Length; j++)
                        {
                            dataTable.Rows.Remove(array[j]);
                        }
                        if (BaseClass.logman != null && result != null)
                        {
                            BaseClass.logman.Info(string.Format("Found  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                        }
                        // The returned collection is the Rows of that copy.
                        result = dataTable.Rows;
                    }
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return null;
            }
        }

        /// <summary>
        /// Case-sensitive form of Search2. The table is found by the name scan only, and
        /// CaseSensitive stays set on tSourceData afterwards.
        /// </summary>
        public System.Data.DataRowCollection Search2(System.Data.DataSet tSourceData, string cellname, string value, string tablename, int tableindex, bool casesensitive)
        {
            try
            {
                System.Data.DataRowCollection result = null;
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null)
                {
                    tSourceData.CaseSensitive = casesensitive;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    System.Data.DataTableCollection tables = tSourceData.Tables;
                    int i = 0;
                    while (i < tables.Count)
                    {
                        if (tables[i].TableName == text)
                        {
                            break;
                        }
                        i++;
                    }
                    System.Data.DataTable dataTable = tables[i].Copy();
                    dataTable.Select(cellname + " ='" + EscapeFilterValue(value) + "'");
                    System.Data.DataRow[] array = dataTable.Select(cellname + "<>'" + EscapeFilterValue(value) + "'");
                    for (int j = 0; j < array.Length; j++)
                    {
                        dataTable.Rows.Remove(array[j]);
                    }
                    if (BaseClass.logman != null && dataTable != null)
                    {
                        BaseClass.logman.Info(string.Format("Found  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    // The rows belong to the detached copy, so changing them does not affect
                    // tSourceData.
                    result = dataTable.Rows;
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return null;
            }
        }

        /// <summary>
        /// Keeps the rows whose cellname ends with value, writes them to the same tmp file name as
        /// Search would, and shows that file in Grid when a grid is given. Returns nothing.
        /// </summary>
        public void SeatchEndsWith(System.Data.DataSet tSourceData, string cellname, string value, string tablename, DataGridView Grid, System.Data.DataSet tTargetDataSet, int tableindex)
        {
            try
            {
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null && tTargetDataSet != null)
                {
                    string resultfile = text + "__" + cellname + " apotelesmata.xml";
                    string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + System.Environment.UserName;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For value ending with  {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    this.backup.CreateFolder(path + "\\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    xmlTextWriter.WriteStartDocument(true);
                    System.Data.DataTableCollection tables = tSourceData.Tables;
                    int i = 0;
                    while (i < tables.Count)
                    {
                        if (tables[i].TableName == text)
                        {
                            break;
                        }
                        i++;
                    }
                    System.Data.DataTable dataTable = tables[i].Copy();
                    dataTable.Select(cellname + " LIKE '*" + EscapeFilterValue(value) + "'");
                    // For value 01, the pattern LIKE '*01' keeps P-01 and 01 and removes 010. Only
                    // quotes are escaped, so * and % in value are not treated as literal
                    // characters.
                    System.Data.DataRow[] array = dataTable.Select(string.Concat(new string[]
                    {
                        "NOT (",
                        cellname,
                        " LIKE '*",
                        EscapeFilterValue(value),
                        "')"
                    }));
                    for (int j = 0; j < array.Length; j++)
                    {
                        dataTable.Rows.Remove(array[j]);
                    }
                    dataTable.WriteXml(xmlTextWriter);
                    xmlTextWriter.Close();
                    System.IO.File.WriteAllBytes(path + "\\tmp\\" + resultfile, buffer.ToArray());
                    if (BaseClass.logman != null && dataTable != null)
                    {
                        BaseClass.logman.Info(string.Format("Found ening with  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    if (Grid != null && tTargetDataSet != null)
                    {
                        SendtoDataGrid(Grid, tTargetDataSet, path + "\\tmp\\" + resultfile, tableindex);
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Case-sensitive form of the method above. CaseSensitive stays set on tSourceData after
        /// the call, and the copy keeps it for the LIKE comparisons.
        /// </summary>
        public void SeatchEndsWith(System.Data.DataSet tSourceData, string cellname, string value, string tablename, DataGridView Grid, System.Data.DataSet tTargetDataSet, int tableindex, bool casesensitive)
        {
            try
            {
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null && tTargetDataSet != null)
                {
                    tSourceData.CaseSensitive = casesensitive;
                    string resultfile = text + "__" + cellname + " apotelesmata.xml";
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For ending with value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + System.Environment.UserName;
                    this.backup.CreateFolder(path + "\\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    xmlTextWriter.WriteStartDocument(true);
                    System.Data.DataTableCollection tables = tSourceData.Tables;
                    int i = 0;
                    while (i < tables.Count)
                    {
                        if (tables[i].TableName == text)
                        {
                            break;
                        }
                        i++;
                    }
                    System.Data.DataTable dataTable = tables[i].Copy();
                    // The NOT(...) filter below picks the rows that lack the suffix, and those are
                    // removed from the copy.
                    dataTable.Select(cellname + " LIKE '*" + EscapeFilterValue(value) + "'");
                    System.Data.DataRow[] array = dataTable.Select(string.Concat(new string[]
                    {
                        "NOT (",
                        cellname,
                        " LIKE '*",
                        EscapeFilterValue(value),
                        "')"
                    }));
                    for (int j = 0; j < array.Length; j++)
                    {
                        dataTable.Rows.Remove(array[j]);
                    }
                    dataTable.WriteXml(xmlTextWriter);
                    xmlTextWriter.Close();
                    System.IO.File.WriteAllBytes(path + "\\tmp\\" + resultfile, buffer.ToArray());
                    if (BaseClass.logman != null && dataTable != null)
                    {
                        BaseClass.logman.Info(string.Format("Found ending with  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    if (Grid != null && tTargetDataSet != null)
                    {
                        SendtoDataGrid(Grid, tTargetDataSet, path + "\\tmp\\" + resultfile, tableindex);
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Suffix filter as in SeatchEndsWith, but returns the rows instead of writing a file. Null
        /// arguments or errors give null, and the table is found by the name scan.
        /// </summary>
        public System.Data.DataRowCollection SeatchEndsWith2(System.Data.DataSet tSourceData, string cellname, string value, string tablename, int tableindex)
        {
            System.Data.DataRowCollection result;
            try
            {
                result = null;
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null)
                {
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For ending with value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    System.Data.DataTableCollection tables = tSourceData.Tables;
                    int i = 0;
                    while (i < tables.Count)
                    {
                        if (tables[i].TableName == text)
                        {
                            break;
                        }
                        i++;
                    }
                    System.Data.DataTable dataTable = tables[i].Copy();
                    // The same suffix filter is used, so the copy of the table in tSourceData is
                    // reduced to the matching rows.
                    dataTable.Select(cellname + " LIKE '*" + EscapeFilterValue(value) + "'");
                    System.Data.DataRow[] array = dataTable.Select(string.Concat(new string[]
                    {
                        "NOT (",
                        cellname,
                        " LIKE '*",
                        EscapeFilterValue(value),
                        "')"
                    }));
                    for (int j = 0; j < array.Length; j++)
                    {
                        dataTable.Rows.Remove(array[j]);
                    }
                    // The returned collection is the Rows of the copy, reduced to the matches.
                    result = dataTable.Rows;
                    if (BaseClass.logman != null && dataTable != null)
                    {
                        BaseClass.logman.Info(string.Format("Found end with  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Case-sensitive form of the method above. CaseSensitive stays set on tSourceData
        /// afterwards.
        /// </summary>
        public System.Data.DataRowCollection SeatchEndsWith2(System.Data.DataSet tSourceData, string cellname, string value, string tablename, int tableindex, bool casesensitive)
        {
            System.Data.DataRowCollection result;
            try
            {
                result = null;
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null)
                {
                    tSourceData.CaseSensitive = casesensitive;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For end with value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    System.Data.DataTableCollection tables = tSourceData.Tables;
                    int i = 0;
                    while (i < tables.Count)
                    {
                        if (tables[i].TableName == text)
                        {
                            break;
                        }
                        i++;
                    }
                    System.Data.DataTable dataTable = tables[i].Copy();
                    dataTable.Select(cellname + " LIKE '*" + EscapeFilterValue(value) + "'");
                    System.Data.DataRow[] array = dataTable.Select(string.Concat(new string[]
                    {
                        "NOT (",
                        cellname,
                        " LIKE '*",
                        EscapeFilterValue(value),
                        "')"
                    }));
                    for (int j = 0; j < array.Length; j++)
                    {
                        dataTable.Rows.Remove(array[j]);
                    }
                    result = dataTable.Rows;
                    if (BaseClass.logman != null && result != null)
                    {
                        BaseClass.logman.Info(string.Format("Found ending with  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Keeps the rows whose cellname starts with value, then writes and shows them as Search
        /// does. For value P-, the pattern LIKE 'P-*' keeps P-01 and drops XP-1.
        /// </summary>
        public void SeatchStartsWith(System.Data.DataSet tSourceData, string cellname, string value, string tablename, DataGridView Grid, System.Data.DataSet tTargetDataSet, int tableindex)
        {
            try
            {
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null && tTargetDataSet != null)
                {
                    string resultfile = text + "__" + cellname + " apotelesmata.xml";
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For starting with value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + System.Environment.UserName;
                    this.backup.CreateFolder(path + "\\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    xmlTextWriter.WriteStartDocument(true);
                    int i;
                    // The table is looked up by name directly. A missing name gives null, the
                    // Copy call throws, and the catch handles it.
                    System.Data.DataTable dataTable = tSourceData.Tables[text].Copy();
                    dataTable.Select(cellname + " LIKE '" + EscapeFilterValue(value) + "*'");
                    System.Data.DataRow[] array = dataTable.Select(string.Concat(new string[]
                    {
                        "NOT (",
                        cellname,
                        " LIKE '",
                        EscapeFilterValue(value),
                        "*')"
                    }));
                    for (i = 0; i < array.Length; i++)
                    {
                        dataTable.Rows.Remove(array[i]);
                    }
                    dataTable.WriteXml(xmlTextWriter);
                    xmlTextWriter.Close();
                    System.IO.File.WriteAllBytes(path + "\\tmp\\" + resultfile, buffer.ToArray());
                    if (BaseClass.logman != null && dataTable != null)
                    {
                        BaseClass.logman.Info(string.Format("Found starting with  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    if (Grid != null && tTargetDataSet != null)
                    {
                        SendtoDataGrid(Grid, tTargetDataSet, path + "\\tmp\\" + resultfile, tableindex);
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Case-sensitive form of the method above. CaseSensitive stays set on tSourceData
        /// afterwards.
        /// </summary>
        public void SeatchStartsWith(System.Data.DataSet tSourceData, string cellname, string value, string tablename, DataGridView Grid, System.Data.DataSet tTargetDataSet, int tableindex, bool casesensitive)
        {
            try
            {
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null && tTargetDataSet != null)
                {
                    tSourceData.CaseSensitive = casesensitive;
                    string resultfile = text + "__" + cellname + " apotelesmata.xml";
                    string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + System.Environment.UserName;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For  starting with value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    this.backup.CreateFolder(path + "\\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    xmlTextWriter.WriteStartDocument(true);
                    int i;
                    System.Data.DataTable dataTable = tSourceData.Tables[text].Copy();
                    // The NOT(...) filter below picks the rows that lack the prefix, and those are
                    // removed from the copy.
                    dataTable.Select(cellname + " LIKE '" + EscapeFilterValue(value) + "*'");
                    System.Data.DataRow[] array = dataTable.Select(string.Concat(new string[]
                    {
                        "NOT (",
                        cellname,
                        " LIKE '",
                        EscapeFilterValue(value),
                        "*')"
                    }));
                    for (i = 0; i < array.Length; i++)
                    {
                        dataTable.Rows.Remove(array[i]);
                    }
                    dataTable.WriteXml(xmlTextWriter);
                    xmlTextWriter.Close();
                    System.IO.File.WriteAllBytes(path + "\\tmp\\" + resultfile, buffer.ToArray());
                    if (BaseClass.logman != null && dataTable != null)
                    {
                        BaseClass.logman.Info(string.Format("Found starting with  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    if (Grid != null && tTargetDataSet != null)
                    {
                        SendtoDataGrid(Grid, tTargetDataSet, path + "\\tmp\\" + resultfile, tableindex);
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Prefix filter that returns the copy's rows instead of writing a file. Null arguments or
        /// errors give null.
        /// </summary>
        public System.Data.DataRowCollection SeatchStartsWith2(System.Data.DataSet tSourceData, string cellname, string value, string tablename, int tableindex)
        {
            System.Data.DataRowCollection result;
            try
            {
                result = null;
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null)
                {
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For  starts with value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    int i;
                    System.Data.DataTable dataTable = tSourceData.Tables[text].Copy();
                    // The prefix filter reduces a copy of the named table, and its Rows are returned.
                    dataTable.Select(cellname + " LIKE '" + EscapeFilterValue(value) + "*'");
                    System.Data.DataRow[] array = dataTable.Select(string.Concat(new string[]
                    {
                        "NOT (",
                        cellname,
                        " LIKE '",
                        EscapeFilterValue(value),
                        "*')"
                    }));
                    for (i = 0; i < array.Length; i++)
                    {
                        dataTable.Rows.Remove(array[i]);
                    }
                    result = dataTable.Rows;
                    if (BaseClass.logman != null && result != null)
                    {
                        BaseClass.logman.Info(string.Format("Found starting  value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Case-sensitive form of the method above. CaseSensitive stays set on tSourceData
        /// afterwards.
        /// </summary>
        public System.Data.DataRowCollection SeatchStartsWith2(System.Data.DataSet tSourceData, string cellname, string value, string tablename, int tableindex, bool casesensitive)
        {
            System.Data.DataRowCollection result;
            try
            {
                result = null;
                string text = tablename;
                if (cellname != null && value != null && text != null && tSourceData != null)
                {
                    tSourceData.CaseSensitive = casesensitive;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Searching For value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                    }
                    int i;
                    System.Data.DataTable dataTable = tSourceData.Tables[text].Copy();
                    dataTable.Select(cellname + " LIKE '" + EscapeFilterValue(value) + "*'");
                    System.Data.DataRow[] array = dataTable.Select(string.Concat(new string[]
                    {
                        "NOT (",
                        cellname,
                        " LIKE '",
                        EscapeFilterValue(value),
                        "*')"
                    }));
                    for (i = 0; i < array.Length; i++)
                    {
                        dataTable.Rows.Remove(array[i]);
                    }
                    result = dataTable.Rows;
                }
                if (BaseClass.logman != null)
                {
                    BaseClass.logman.Info(string.Format("Found value {0} in {1} from Table {2}  ", value, cellname, tSourceData.Tables[tableindex].TableName));
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Binds dtsDbTable directly to the grid and tags the grid columns bound to FileTagPrimKey
        /// columns with TagPimKey. It shows underscores in headers as spaces and attaches the
        /// default table and grid handlers. Returns 1 on success and -1 on error; the table's
        /// PrimaryKey is not changed.
        /// </summary>
        public int SendDataTabletoDataGrid(DataGridView tDataGrd, System.Data.DataTable dtsDbTable)
        {
            try
            {
                int result = 0;
                if (tDataGrd != null || dtsDbTable != null)
                {
                    // The tagging and header changes below apply only to the columns the grid
                    // holds at that point, so binding comes first.
                    tDataGrd.DataSource = dtsDbTable;
                    int i;
                    System.Data.DataColumn[] array = new System.Data.DataColumn[dtsDbTable.Columns.Count];
                    for (i = 0; i < dtsDbTable.Columns.Count; i++)
                    {
                        if (dtsDbTable.Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                        {
                            array[i] = dtsDbTable.Columns[i];
                            dtsDbTable.Columns[i].Caption = dtsDbTable.Columns[i].Caption.Replace(FileTagPrimKey, "&");
                        }
                    }
                    MarkPrimColumns(array, tDataGrd);
                    for (i = 0; i < tDataGrd.Columns.Count; i++)
                    {
                        tDataGrd.Columns[i].HeaderText = tDataGrd.Columns[i].HeaderText.Replace("_", " ");
                    }
                    ConnectEventstoDataTable(dtsDbTable);
                    ConnectEventstoDataGrid(tDataGrd);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Table {0} Connected to DataGrid ", dtsDbTable.TableName));
                    }
                    result = 1;
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Same as above, with CaseSensitive set on the table. That setting then governs string
        /// comparisons in the table's filters and key checks.
        /// </summary>
        public int SendDataTabletoDataGrid(DataGridView tDataGrd, System.Data.DataTable dtsDbTable, bool casesensitive)
        {
            try
            {
                int result = 0;
                if (tDataGrd != null || dtsDbTable != null)
                {
                    tDataGrd.DataSource = dtsDbTable;
                    dtsDbTable.CaseSensitive = casesensitive;
                    int i;
                    System.Data.DataColumn[] array = new System.Data.DataColumn[dtsDbTable.Columns.Count];
                    for (i = 0; i < dtsDbTable.Columns.Count; i++)
                    {
                        if (dtsDbTable.Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                        {
                            array[i] = dtsDbTable.Columns[i];
                            dtsDbTable.Columns[i].Caption = dtsDbTable.Columns[i].Caption.Replace(FileTagPrimKey, "&");
                        }
                    }
                    MarkPrimColumns(array, tDataGrd);
                    for (i = 0; i < tDataGrd.Columns.Count; i++)
                    {
                        tDataGrd.Columns[i].HeaderText = tDataGrd.Columns[i].HeaderText.Replace("_", " ");
                    }
                    ConnectEventstoDataTable(dtsDbTable);
                    ConnectEventstoDataGrid(tDataGrd);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Table {0} Connected to DataGrid ", dtsDbTable.TableName));
                    }
                    result = 1;
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Reads the file at path into dtsDbTable, names the last table after the file up to its
        /// first dot, and shows it in the grid through DataSource and DataMember. Returns 1 when
        /// the set holds a table after reading, 0 when it holds none, and -1 on error.
        /// </summary>
        public int SendtoDataGrid(DataGridView tDataGrd, System.Data.DataSet dtsDbTable, string path, int TableIndex)
        {
            try
            {
                int result = 0;
                if (tDataGrd != null || dtsDbTable != null || path != null)
                {
                    // TableIndex only chooses the table that gets the row handlers and is logged;
                    // the last table is the one displayed. A negative index is raised by one, so
                    // -1 means table 0.
                    if (TableIndex < 0)
                    {
                        TableIndex++;
                    }
                    string fileName = System.IO.Path.GetFileName(path);
                    int num = fileName.IndexOf(".");
                    // ReadXml adds the file's tables and rows to what the set already holds. When
                    // the set was empty before, the file's table is the last one and so the one
                    // displayed.
                    dtsDbTable.ReadXml(path);
                    if (dtsDbTable.Tables.Count - 1 >= 0 && dtsDbTable.Tables[dtsDbTable.Tables.Count - 1] != null)
                    {
                        dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].TableName = fileName.Substring(0, num);
                        tDataGrd.DataSource = dtsDbTable;
                        // DataMember picks the table by the name just assigned, so the grid shows
                        // that table even when the set holds others.
                        tDataGrd.DataMember = fileName.Substring(0, num);
                        int i;
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns.Count];
                        for (i = 0; i < dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns.Count; i++)
                        {
                            if (dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                            {
                                array[i] = dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i];
                                dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].Caption = dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].Caption.Replace(FileTagPrimKey, "&");
                            }
                        }
                        MarkPrimColumns(array, tDataGrd);
                        for (i = 0; i < tDataGrd.Columns.Count; i++)
                        {
                            tDataGrd.Columns[i].HeaderText = tDataGrd.Columns[i].HeaderText.Replace("_", " ");
                        }
                        ConnectEventstoDataTable(dtsDbTable.Tables[TableIndex]);
                        ConnectEventstoDataGrid(tDataGrd);
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Table {0} Connected to DataGrid ", dtsDbTable.Tables[TableIndex].TableName));
                        }
                        result = 1;
                    }
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// As above, with the set's CaseSensitive applied before binding.
        /// </summary>
        public int SendtoDataGrid(DataGridView tDataGrd, System.Data.DataSet dtsDbTable, string path, int TableIndex, bool casesensitive)
        {
            try
            {
                int result = 0;
                if (tDataGrd != null || dtsDbTable != null || path != null)
                {
                    if (TableIndex < 0)
                    {
                        TableIndex++;
                    }
                    string fileName = System.IO.Path.GetFileName(path);
                    int num = fileName.IndexOf(".");
                    dtsDbTable.ReadXml(path);
                    if (dtsDbTable.Tables.Count - 1 >= 0 && dtsDbTable.Tables[dtsDbTable.Tables.Count - 1] != null)
                    {
                        dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].TableName = fileName.Substring(0, num);
                        dtsDbTable.CaseSensitive = casesensitive;
                        tDataGrd.DataSource = dtsDbTable;
                        tDataGrd.DataMember = fileName.Substring(0, num);
                        int i;
                        System.Data.DataColumn[] array = new System.Data.DataColumn[dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns.Count];
                        for (i = 0; i < dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns.Count; i++)
                        {
                            if (dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                            {
                                array[i] = dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i];
                                dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].Caption = dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].Caption.Replace(FileTagPrimKey, "&");
                            }
                        }
                        MarkPrimColumns(array, tDataGrd);
                        for (i = 0; i < tDataGrd.Columns.Count; i++)
                        {
                            tDataGrd.Columns[i].HeaderText = tDataGrd.Columns[i].HeaderText.Replace("_", " ");
                        }
                        ConnectEventstoDataTable(dtsDbTable.Tables[TableIndex]);
                        ConnectEventstoDataGrid(tDataGrd);
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(string.Format("Table {0} Connected to DataGrid ", dtsDbTable.Tables[TableIndex].TableName));
                        }
                        result = 1;
                    }
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Binds a table already in the set, found by TableName or, when no table has that name, by
        /// TableIndex. Grid columns bound to columns of the set's last table whose names start with
        /// an underscore get TagPimKey.
        /// </summary>
        public int SendtoDataGrid2(DataGridView tDataGrd, System.Data.DataSet dtsDbTable, string TableName, int TableIndex)
        {
            try
            {
                int result = 0;
                if (tDataGrd != null || dtsDbTable != null || TableName != null)
                {
                    if (TableIndex < 0)
                    {
                        TableIndex++;
                    }
                    string tableName = TableName;
                    // Fallback example: with tables Pumps and Valves, TableName Tanks and index 1,
                    // the grid shows Valves.
                    if (!dtsDbTable.Tables.Contains(TableName))
                    {
                        tableName = dtsDbTable.Tables[TableIndex].TableName;
                    }
                    tDataGrd.DataSource = dtsDbTable;
                    tDataGrd.DataMember = tableName;
                    System.Data.DataColumn[] array = new System.Data.DataColumn[dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns.Count];
                    for (int i = 0; i < dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns.Count; i++)
                    {
                        if (dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].ColumnName.StartsWith("_"))
                        {
                            array[i] = dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i];
                            dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].Caption = dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].Caption.Replace(FileTagPrimKey, "&");
                        }
                    }
                    MarkPrimColumns(array, tDataGrd);
                    for (int i = 0; i < tDataGrd.Columns.Count; i++)
                    {
                        tDataGrd.Columns[i].HeaderText = tDataGrd.Columns[i].HeaderText.Replace("_", " ");
                    }
                    ConnectEventstoDataTable(dtsDbTable.Tables[TableIndex]);
                    ConnectEventstoDataGrid(tDataGrd);
                    result = 1;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Table {0} Connected to DataGrid ", dtsDbTable.Tables[TableIndex].TableName));
                    }
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// As above, with the set's CaseSensitive applied before binding.
        /// </summary>
        public int SendtoDataGrid2(DataGridView tDataGrd, System.Data.DataSet dtsDbTable, string TableName, int TableIndex, bool casesensitive)
        {
            try
            {
                int result = 0;
                if (tDataGrd != null || dtsDbTable != null || TableName != null)
                {
                    if (TableIndex < 0)
                    {
                        TableIndex++;
                    }
                    string tableName = TableName;
                    if (!dtsDbTable.Tables.Contains(TableName))
                    {
                        tableName = dtsDbTable.Tables[TableIndex].TableName;
                    }
                    dtsDbTable.CaseSensitive = casesensitive;
                    tDataGrd.DataSource = dtsDbTable;
                    tDataGrd.DataMember = tableName;
                    System.Data.DataColumn[] array = new System.Data.DataColumn[dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns.Count];
                    for (int i = 0; i < dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns.Count; i++)
                    {
                        if (dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].ColumnName.StartsWith("_"))
                        {
                            array[i] = dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i];
                            dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].Caption = dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].Columns[i].Caption.Replace(FileTagPrimKey, "&");
                        }
                    }
                    MarkPrimColumns(array, tDataGrd);
                    for (int i = 0; i < tDataGrd.Columns.Count; i++)
                    {
                        tDataGrd.Columns[i].HeaderText = tDataGrd.Columns[i].HeaderText.Replace("_", " ");
                    }
                    ConnectEventstoDataTable(dtsDbTable.Tables[TableIndex]);
                    ConnectEventstoDataGrid(tDataGrd);
                    result = 1;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Table {0} Connected to DataGrid ", dtsDbTable.Tables[TableIndex].TableName));
                    }
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Creates the version file if it is missing, with one column per cell name (FileVersion,
        /// then BuildIDTag). It then writes version and buildid into the first row and saves the
        /// file. Nothing happens when an argument is null.
        /// </summary>
        public void SetTableVersion(string path, string version, string buildid)
        {
            try
            {
                string[] cellnames = new string[]
                {
                    FileVersion,
                    BuildIDTag
                };
                System.Data.DataSet dataSet = new System.Data.DataSet();
                if (path != null && version != null && buildid != null)
                {
                    // TableCreation leaves an existing file alone. A new file holds a single empty
                    // record, which is why row 0 exists below on first use.
                    TableCreation(path + TableVersionIndo, cellnames, "  ");
                    AttachDataBaseinDataSet(ref dataSet, path + TableVersionIndo);
                    System.Data.DataRow dataRow = dataSet.Tables[0].Rows[0];
                    object[] itemArray = dataRow.ItemArray;
                    // Item 0 is the version and item 1 the build id, in the order of the cellnames
                    // array above.
                    itemArray[0] = version;
                    // Item 1, the build id, takes the second position set by the cellnames array.
                    itemArray[1] = buildid;
                    dataSet.Tables[0].Rows[0].ItemArray = itemArray;
                    // Saving with index 0 writes the one table, and the two spaces become the
                    // file's trailing XML comment.
                    SaveTable(dataSet, path + TableVersionIndo, 0, "  ");
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Writes a new table file holding one record element with an empty child for each entry of
        /// cellname, in array order. For {A, B}, that is a recordtag element with empty A and B
        /// children inside a tabletag element. Null arguments also return 0, and errors return -1.
        /// </summary>
        public int TableCreation(string filename, string[] cellname, string applicationandversion)
        {
            int result = 0;
            System.Xml.XmlElement xmlElement = null;
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            try
            {
                if (filename != null && cellname != null && !System.IO.File.Exists(filename))
                {
                    // The file is created only when it does not exist yet, and the method then
                    // returns 1. An existing file is left untouched and 0 is returned.
                    // The table is written to memory first, so a failed write leaves no partial
                    // file and no open handle.
                    System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                    System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    xmlTextWriter.WriteStartDocument(true);
                    xmlTextWriter.WriteStartElement(tabletag);
                    xmlElement = xmlDocument.CreateElement(recordtag);
                    for (long num = 0L; num < cellname.Length; num += 1L)
                    {
                        System.Xml.XmlElement xmlElement2 = xmlDocument.CreateElement(cellname[(int)num]);
                        xmlElement.AppendChild(xmlElement2);
                        xmlElement2 = null;
                        xmlDocument.InsertAfter(xmlElement, xmlDocument.LastChild);
                    }
                    xmlDocument.Save(xmlTextWriter);
                    xmlTextWriter.Flush();
                    // The comment is written after the record and before Close completes the
                    // still-open tabletag element, so it ends up inside that element.
                    xmlTextWriter.WriteComment(applicationandversion);
                    xmlTextWriter.Close();
                    System.IO.File.WriteAllBytes(filename, buffer.ToArray());
                    xmlTextWriter = null;
                    xmlDocument = null;
                    result = 1;
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Table Created  "));
                    }
                }
                return result;
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
                return -1;
            }
        }

        /// <summary>
        /// Merges Source into target. Source columns that target lacks are added, rows whose
        /// primary key matches a target row update that row, and other rows are appended.
        /// preserveChanges true keeps target's pending edits over Source's values.
        /// </summary>
        public void UpgradeDataBase(System.Data.DataTable Source, System.Data.DataTable target)
        {
            try
            {
                if (Source != null && target != null)
                {
                    target.Merge(Source, true, System.Data.MissingSchemaAction.Add);
                    if (BaseClass.logman != null)
                    {
                        BaseClass.logman.Info(string.Format("Table {0} merged with {1}  ", Source.TableName, target.TableName));
                    }
                }
            }
            catch (System.Exception e)
            {
                BaseClass.errorhandling(e);
            }
        }

        /// <summary>
        /// Doubles single quotes so that value stays a single literal inside the quoted filter
        /// expressions: O'Neil becomes O''Neil. Callers check value for null before calling.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value.Replace("'", "''");
        }
    }
}
