using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Hydrobase
{
    /// <summary>
    /// Table operations on XML-backed DataSets: loading, saving, searching, moving columns and
    /// binding to web grids. The tag names recordtag, tabletag and the comment markers come from
    /// Cryptography.
    /// </summary>
    public class hydrobaseASP : Cryptography
    {
        #region Var / Prop

        Maintenance_Backup backup = new Maintenance_Backup();
        HydrobaseSDK.SDKBase Sdkbase = new HydrobaseSDK.SDKBase();
        DateTime Time = DateTime.Now;

        #endregion

        #region Private procs

        /// <summary>
        /// Returns 1 when Equals reports the columns equal, 0 when they differ or either is null,
        /// and -1 after an exception.
        /// </summary>
        private int CheckColumnExistance(DataColumn Source, DataColumn target)
        {
            try
            {
                int tmp = 0;
                if ((Source != null) && (target != null))
                {
                    if (Source.Equals(target))
                    {
                        tmp = 1;
                    }
                    else
                    {
                        tmp = 0;
                    }
                }
                return tmp;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return -1;
            }
        }

        /// <summary>
        /// Opens an xml file for reading without resolving DTDs or external entities.
        /// </summary>
        private XmlReader CreateSafeXmlReader(string path)
        {
            // DTDs are prohibited and the resolver is null, so reading a table file never fetches
            // an external entity; a file that contains a DTD fails to load.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return XmlReader.Create(path, settings);
        }

        /// <summary>
        /// Escapes a value that is placed between quotes in a DataTable filter expression.
        /// </summary>
        private string EscapeFilterValue(string value)
        {
            // Doubles single quotes so the value stays inside its quoted literal, for example
            // O'Neil becomes O''Neil in [Name] = 'O''Neil'.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Escapes a value that is placed inside a LIKE pattern of a DataTable filter expression.
        /// </summary>
        private string EscapeLikeValue(string value)
        {
            // Puts LIKE wildcards and brackets inside brackets so they match literally, and
            // doubles quotes. For example 5*[a] becomes 5[*][[]a[]].
            StringBuilder tBuilder = new StringBuilder();
            foreach (char c in value)
            {
                if ((c == '*') || (c == '%') || (c == '[') || (c == ']'))
                {
                    tBuilder.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    tBuilder.Append("''");
                }
                else
                {
                    tBuilder.Append(c);
                }
            }
            return tBuilder.ToString();
        }
        
        #endregion

        #region Public Procs

        /// <summary>
        /// This proc attaches the datatable's xml saved file to the Default DataSet-Hydrobase's Dbms.
        /// Use this proc to attach the xml table you created to the defalut Datatable.
        /// </summary>
        /// <param name="tDataset">The Hydrobase's Dbms DataSet. Provide this proc with the neccesary configuration using a DataSet.
        /// Use the WareFormASP.DefaultDataSet to get the required DataSet return value.</param>
        /// <param name="path">The path to the xml table you have created.</param>
        public void AttachDataBaseinDataSet(DataSet tDataset, string path)
        {
            // Reads the file into the given DataSet, then renames the table stored under recordtag
            // to the file's base name so it can later be found by name.
            try
            {
                DataTable tmpDatatable = new DataTable();
                if ((path != null) && (tDataset != null))
                {
                    // The reader is disposed before the renaming, so the file is not held open
                    // afterward.
                    using (XmlReader tReader = CreateSafeXmlReader(path))
                    {
                        tDataset.ReadXml(tReader);
                    }
                    string fileName = Path.GetFileName(path);

                    // The base name runs up to the first dot, so "Pumps.v2.xml" gives the table
                    // name "Pumps". A name without a dot makes Substring throw, and the catch
                    // reports it.
                    int tmp = fileName.IndexOf(".");
                    tmpDatatable = tDataset.Tables[recordtag];
                    if (tmpDatatable != null)
                    {
                        for (int i = 0; i < tmpDatatable.Columns.Count; i++)
                        {
                            // Files store underscores where captions have spaces; this step turns
                            // them back, so "Flow_rate" shows as "Flow rate".
                            tmpDatatable.Columns[i].Caption = tmpDatatable.Columns[i].Caption.Replace("_", " ");
                        }
                        // Renaming frees the recordtag name, so a later file loaded into the same
                        // DataSet gets its own table instead of merging into this one.
                        tDataset.Tables[recordtag].TableName = fileName.Substring(0, tmp);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This proc closes the active defuult database and clears the Dbms Dataset.
        /// Use this Dbms closing before you set a new database.
        /// </summary>
        /// <param name="tmpDataset">The Hydrobase's Dbms DataSet. Provide this proc with the neccesary configuration using a DataSet.
        /// Use the WareFormASP.DefaultDataSet to get the required DataSet return value.</param>
        public void CloseDataBase(DataSet tmpDataset)
        {
            try
            {
                if (tmpDataset != null)
                {
                    // Clear removes rows only; tables, columns and relations stay in the DataSet.
                    tmpDataset.Clear();
                    tmpDataset.EndInit();
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This proc creates a Hydrobase's file system where Hydrbase is going to keep all it's internal operations.
        /// Use this proc during Hydrobase's setup program (make a call to the Hydrobase assembly DLL).
        /// </summary>
        /// <param name="DataBaseName">Provide the folder name that is going to contain its Hydrobase operational structure and the databases
        /// of a specif user.</param>
        /// <param name="path_untilDatabase">Provide the path to the root folder where the database folder can be stored down to.</param>
        public void DataBaseCreation(string DataBaseName, string path_untilDatabase)
        {
            try
            {
                if ((DataBaseName != null) && (path_untilDatabase != null))
                {
                    // The parent is created before the database folder inside it, so a new root
                    // path is built in two steps.
                    backup.CreateFolder(path_untilDatabase);
                    backup.CreateFolder(path_untilDatabase + @"\" + DataBaseName);
                    // The per-user file system is keyed by the Windows logon name, not by
                    // DataBaseName.
                    MultyUser.CreateHydrobaseFileSystem(Environment.UserName);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This Prop returns the text that is enclosed between the comment tags of a saved xml table.
        /// </summary>
        /// <param name="path">The path to the xml table.</param>
        /// <param name="pos">The position of the information to be returned (1 or 2).</param>
        public string FindApplicationInfo(string path, int pos)
        {
            try
            {
                int tstart, tlength;
                string tcontent = null;
                using (StreamReader reader = new StreamReader(path))
                {
                    tcontent = reader.ReadToEnd();
                }
                if (pos == 1)
                {
                    tstart = tcontent.IndexOf(CommentOpenTag);
                    // Worked example: open tag at index 10 with length 4 and close tag at 40 give
                    // tlength 30, so Substring(14, 26) returns just the enclosed text.
                    tlength = tcontent.IndexOf(CommentCloseTag) - tstart;
                    if (tlength < 0)
                    {
                        // Makes the length positive when the close tag comes before the open tag.
                        tlength = -1 * tlength;
                    }
                    return tcontent.Substring(tstart + CommentOpenTag.Length, tlength - CommentOpenTag.Length);
                }
                // Positions 1 and 2 take the same branch and return the same text; any other pos
                // returns null.
                if (pos == 2)
                {
                    tstart = tcontent.IndexOf(CommentOpenTag);
                    tlength = tcontent.IndexOf(CommentCloseTag) - tstart;
                    if (tlength < 0)
                    {
                        tlength = -1 * tlength;
                    }
                    return tcontent.Substring(tstart + CommentOpenTag.Length, tlength - CommentOpenTag.Length);
                }
                return null;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }

        /// <summary>
        /// This Prop returns an array of the information about a specific database (and it's moodified time and date).
        /// Use this Prop during the presentation of the database in order to show the database's modified date,time and version.
        /// </summary>
        /// <param name="path">Provide the path and name of the table you want to get the information for. This table is the top table
        /// of each defined database in the database mapping tree.</param>
        public string[] GetTimeAndDateTableLastUpdated(string path)
        {
            try
            {
                string[] tmp = new string[2];
                // A null path returns an array of two null entries, not null; null is returned
                // only after an exception.
                if (path != null)
                {
                    DateTime lastWriteTime = File.GetLastWriteTime(path);
                    tmp[0] = lastWriteTime.ToLongDateString();
                    tmp[1] = lastWriteTime.ToLongTimeString();
                }
                return tmp;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }

        /// <summary>
        /// This proc transfers an expicitly defined Datatable's Cell (spesifically its Column and all its rows) to another Datatable.
        /// </summary>
        /// <param name="Source">The Source datatable.</param>
        /// <param name="Target">The target datatable where the moved cell is going to be transfered.</param>
        /// <param name="ColumnName">The name of the cell (and it's rows) that it is going to be moved around to other table.</param>
        public void MoveCelltoAnotherTable(DataTable Source, DataTable Target, string ColumnName)
        {
            try
            {
                if ((Source != null) && (Target != null) && (ColumnName != null))
                {
                    // The column is removed from Source before it is added to Target, because a
                    // DataColumn can belong to only one table at a time.
                    DataColumn tmpCacheDataColumn = Source.Columns[ColumnName];
                    // The values are kept first, because removing the column drops them, and
                    // Target's rows take them in row order.
                    object[] tmpCacheValues = ColumnValues(Source, tmpCacheDataColumn);
                    Source.Columns.Remove(tmpCacheDataColumn);
                    Target.Columns.Add(tmpCacheDataColumn);
                    FillColumn(Target, tmpCacheDataColumn, tmpCacheValues);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This proc swaps the positions of two columns of a DataTable.
        /// Use this proc during runtime if you want to change the postion of two cells in the database.
        /// </summary>
        /// <param name="table"> Provide the DataTable that contains the cells you wnt to move.</param>
        /// <param name="cellname1">The name of the first cell.</param>
        /// <param name="cellname2">The name of the second cell</param>
        public void MovePositionBetweenTwoCollumns(DataTable table, string cellname1, string cellname2)
        {
            try
            {
                // Runs only when both names exist in the table; otherwise the table is left
                // unchanged.
                if ((table != null) && (cellname1 != null) && (cellname2 != null) && (table.Columns.Contains(cellname1)) && (table.Columns.Contains(cellname2)))
                {
                    DataColumnCollection tempCachedataColumnCollection = table.Columns;

                    int tempindex1 = 0, tempindex2 = 0;
                    tempindex1 = tempCachedataColumnCollection.IndexOf(cellname1);
                    tempindex2 = tempCachedataColumnCollection.IndexOf(cellname2);

                    // Both ordinals are read before either move. Worked example with columns A0 B1
                    // C2 D3 E4, swapping B and E: E goes to 1 giving A E B C D, then B goes to 4
                    // giving A E C D B.
                    table.Columns[cellname2].SetOrdinal(tempindex1);
                    table.Columns[cellname1].SetOrdinal(tempindex2);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This Prop removes the specific GridView control's datasource, it removes the datatable (whole table) that it was bound to it.
        /// </summary>
        /// <param name="grid">Ptovide the GridView control from which you want the removal to occur.</param>
        public void RemoveTableFromDataGrid(GridView grid)
        {
            try
            {
                if (grid != null)
                {
                    // Clears only the binding; the previously bound table is left unchanged.
                    grid.DataSource = null;
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This proc saves a datatable to an xml file.
        /// Use this proc if you want to preserve the state of the table (if accordingly changed during runtime).
        /// </summary>
        /// <param name="tDtsData">The Datatable that it is going to be saved to an xml file.</param>
        /// <param name="path">The path to a directory to be to saved to.</param>
        /// <param name="Tableindex"> The index of the specific table to be saved from the whole DataSet.</param>
        public int SaveTable(DataSet tDtsData, string path, int Tableindex,string applicationandversion)
        {
            try
            {
                int tmp = 0;
                // The table is written to memory first, so the file keeps its old contents when
                // any step of the save fails.
                MemoryStream buffer = new MemoryStream();
                XmlWriter tmpXmlWriter = new XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                if ((tDtsData != null) && (path != null))
                {
                    string fileName = Path.GetFileName(path);
                    int dotindex = fileName.IndexOf(".");
                    // Index is looked up by base name before the rename below, so the return value
                    // reflects the table under its old name.
                    tmp = tDtsData.Tables.IndexOf(fileName.Substring(0, dotindex));
                    tmpXmlWriter.WriteStartDocument(true);
                    // Only -1 is brought back to 0; lower values still index out of range and
                    // reach the catch.
                    if (Tableindex < 0)
                    {
                        Tableindex++;
                    }
                    // The table is written under recordtag because AttachDataBaseinDataSet looks
                    // for that name when reloading.
                    tDtsData.Tables[Tableindex].TableName = recordtag;
                    tDtsData.WriteXml(tmpXmlWriter);
                    for (int i = 0; i < tDtsData.Tables[Tableindex].Columns.Count; i++)
                    {
                        tDtsData.Tables[Tableindex].Columns[i].Caption = tDtsData.Tables[Tableindex].Columns[i].Caption.Replace(" ", "_");
                    }
                    // The application and version text goes into an XML comment, which
                    // FindApplicationInfo reads back between the comment markers.
                    tmpXmlWriter.WriteComment(applicationandversion);
                    tmpXmlWriter.Flush();
                    // The DataSet is cleared and refilled from the saved file, so in memory it
                    // holds exactly what was written, with the table renamed back to the file's
                    // base name.
                    tDtsData.Clear();
                    tmpXmlWriter.Close();
                    File.WriteAllBytes(path, buffer.ToArray());
                    AttachDataBaseinDataSet(tDtsData, path);
                }
                return tmp;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return -1;
            }
        }

        /// <summary>
        /// This proc creates a temporary xml file with a datatable that holds the result of the search.
        /// </summary>
        /// <param name="tSourceData">The source Dbms Dataset database Defauld Database)</param>
        /// <param name="cellname">cell name.</param>
        /// <param name="value">The value that is searched within the specified cell of the specified table.</param>
        /// <param name="tablename">The table.</param>
        /// <param name="Grid">The provided grid will defined the destination to whom the search  result will be sent to.</param>
        /// <param name="tTargetDataSet">Provide the Target Dataset control that it is going to carry the results.</param>
        public void Search(DataSet tSourceData, string cellname, string value, string tablename, GridView Grid, DataSet tTargetDataSet, int tableindex)
        {//tmp/name. xml
            try
            {
                string tTablename = tablename;
                if ((cellname != null) && (value != null) && (tTablename != null) && (tSourceData != null) && (tTargetDataSet != null))
                {
                    // The file name depends only on table and column, so repeating a search on the
                    // same column overwrites the previous result file.
                    string savename = tTablename + "__" + cellname + " apotelesmata.xml";
                    // Results go under a folder named after the Windows user, next to the
                    // executing assembly's Location, in a tmp subfolder.
                    string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + Environment.UserName;
                    backup.CreateFolder(path + @"\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    MemoryStream buffer = new MemoryStream();
                    XmlTextWriter writer = new XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    writer.WriteStartDocument(true);

                    DataTableCollection datatableCollection = tSourceData.Tables;
                    int i = 0;
                    // When no name matches, i ends past the last table and the lookup below
                    // throws, so no other table is searched.
                    for (i = 0; i < datatableCollection.Count; i++)
                    {
                        if (datatableCollection[i].TableName == tTablename)
                        {
                            break;
                        }
                    }

                    DataTable tDataTable = datatableCollection[i].Copy();
                    // cellname is inserted into the filter as given; only value is escaped, so a
                    // column name with spaces or operators has to be bracketed by the caller.
                    tDataTable.Select(cellname + " ='" + EscapeFilterValue(value) + "'");
                    // Selects rows not equal to value. Rows whose cell is null satisfy neither =
                    // nor <>, so they are kept.
                    DataRow[] tRows = tDataTable.Select(cellname + "<>'" + EscapeFilterValue(value) + "'");
                    // Removes rows from a snapshot array, not from the live collection, so
                    // removing does not shift the positions still to be visited.
                    for (int j = 0; j < tRows.Length; j++)
                    {
                        tDataTable.Rows.Remove(tRows[j]);
                    }
                    tDataTable.WriteXml(writer);
                    writer.Close();
                    File.WriteAllBytes(path + @"\tmp\" + savename, buffer.ToArray());
                    if ((Grid != null) && (tTargetDataSet != null))
                    {
                        SendtoDataGrid(Grid, tTargetDataSet, path + @"\tmp\" + savename, tableindex);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This proc return a DataRow Collection that holds the result of the search. It does not use xml tmp files.
        /// </summary>
        /// <param name="tSourceData">The source Dbms Dataset database Defauld Database)</param>
        /// <param name="cellname">cell name.</param>
        /// <param name="value">The value that is searched within the specified cell of the specified table.</param>
        /// <param name="tablename">The table.</param>
        public DataRowCollection Search2(DataSet tSourceData, string cellname, string value, string tablename, int tableindex)
        {
            try
            {


                DataRowCollection Row=null;
                string tTablename = tablename;
                if ((cellname != null) && (value != null) && (tTablename != null) && (tSourceData != null))
                {
                    DataTableCollection datatableCollection = tSourceData.Tables;
                    int i = 0;
                    for (i = 0; i < datatableCollection.Count; i++)
                    {
                        if (datatableCollection[i].TableName == tTablename)
                        {
                            break;
                        }
                    }

                    DataTable tDataTable = datatableCollection[i].Copy();
                    tDataTable.Select(cellname + " ='" + EscapeFilterValue(value) + "'");
                    DataRow[] tRows = tDataTable.Select(cellname + "<>'" + EscapeFilterValue(value) + "'");
                    for (int j = 0; j < tRows.Length; j++)
                    {
                        tDataTable.Rows.Remove(tRows[j]);
                    }
                    // This is the collection of the searched copy; the source table keeps all its rows.
                    Row = tDataTable.Rows;
                }
                return Row;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }

        /// <summary>
        /// This proc creates a temporary xml file with a datatable that holds the result of the search.
        /// Temporary xml files are used to preserve the state of the table, not being of use for more calculations in the runtime.
        /// </summary>
        /// <param name="tSourceData">The source Dbms Dataset database Defauld Database).</param>
        /// <param name="cellname">cell name.</param>
        /// <param name="value">The value that is searched within the specified cell of the specified table.</param>
        /// <param name="tablename">The table.</param>
        /// <param name="Grid">The provided grid will defined the destination to whom the search  result will be sent to.</param>
        /// <param name="tTargetDataSet">Provide the Target Dataset control that it is going to carry the results.</param>
        public void SeatchEndsWith(DataSet tSourceData, string cellname, string value, string tablename, GridView Grid, DataSet tTargetDataSet, int tableindex)
        {//tmp/name. xml
            try
            {
                string tTablename = tablename;
                if ((cellname != null) && (value != null) && (tTablename != null) && (tSourceData != null) && (tTargetDataSet != null))
                {
                    string savename = tTablename + "__" + cellname + " apotelesmata.xml";
                    string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + Environment.UserName;
                    backup.CreateFolder(path + @"\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    MemoryStream buffer = new MemoryStream();
                    XmlTextWriter writer = new XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    writer.WriteStartDocument(true);

                    DataTableCollection datatableCollection = tSourceData.Tables;
                    int i = 0;
                    for (i = 0; i < datatableCollection.Count; i++)
                    {
                        if (datatableCollection[i].TableName == tTablename)
                        {
                            break;
                        }
                    }
                    DataTable tDataTable = datatableCollection[i].Copy();
                    tDataTable.Select(cellname + " LIKE '*" + EscapeLikeValue(value) + "'");
                    // NOT (...) selects the rows to drop. Values are escaped with EscapeLikeValue
                    // so * or % typed by the user match literally.
                    DataRow[] tRows = tDataTable.Select("NOT (" + cellname + " LIKE '*" + EscapeLikeValue(value) + "')");
                    for (int j = 0; j < tRows.Length; j++)
                    {
                        tDataTable.Rows.Remove(tRows[j]);
                    }
                    tDataTable.WriteXml(writer);
                    writer.Close();
                    File.WriteAllBytes(path + @"\tmp\" + savename, buffer.ToArray());
                    if ((Grid != null) && (tTargetDataSet != null))
                    {
                        SendtoDataGrid(Grid, tTargetDataSet, path + @"\tmp\" + savename, tableindex);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This proc return a DataRow Collection that holds the result of the search. It does not use xml tmp files.
        /// </summary>
        /// <param name="tSourceData">The source Dbms Dataset database Defauld Database).</param>
        /// <param name="cellname">cell name.</param>
        /// <param name="value">The value that is searched within the specified cell of the specified table.</param>
        /// <param name="tablename">The table.</param>
        public DataRowCollection SeatchEndsWith2(DataSet tSourceData, string cellname, string value, string tablename, int tableindex)
        {//tmp/name. xml
            try
            {
                DataRowCollection Row= null;
                string tTablename = tablename;
                if ((cellname != null) && (value != null) && (tTablename != null) && (tSourceData != null))
                {
                    string savename = tTablename + "__" + cellname + " apotelesmata.xml";
                    string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + Environment.UserName;
                    // This opens and closes an empty result file under tmp without creating the
                    // folder itself, so the folder is made first, as the other searches do.
                    backup.CreateFolder(path + @"\tmp");
                    XmlTextWriter writer = new XmlTextWriter(path + @"\tmp\" + savename, System.Text.Encoding.UTF8);
                    writer.WriteStartDocument(true);
                    writer.Close();

                    DataTableCollection datatableCollection = tSourceData.Tables;
                    int i = 0;
                    for (i = 0; i < datatableCollection.Count; i++)
                    {
                        if (datatableCollection[i].TableName == tTablename)
                        {
                            break;
                        }
                    }

                    DataTable tDataTable = datatableCollection[i].Copy();
                    tDataTable.Select(cellname + " LIKE '*" + EscapeLikeValue(value) + "'");
                    DataRow[] tRows = tDataTable.Select("NOT (" + cellname + " LIKE '*" + EscapeLikeValue(value) + "')");
                    for (int j = 0; j < tRows.Length; j++)
                    {
                        tDataTable.Rows.Remove(tRows[j]);
                    }
                    Row = tDataTable.Rows;
                }
                return Row;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }

        /// <summary>
        /// This proc creates a temporary xml file with a datatable that holds the result of the search.
        /// Temporary xml files are used to preserve the state of the table, not being of use for more calculations in the runtime.
        /// </summary>
        /// <param name="tSourceData">The source Dbms Dataset database Defauld Database)</param>
        /// <param name="cellname">cell name.</param>
        /// <param name="value">The value that is searched within the specified cell of the specified table.</param>
        /// <param name="tablename">The table.</param>
        /// <param name="Grid">The provided grid will defined the destination to whom the search  result will be sent to.</param>
        /// <param name="tTargetDataSet">Provide the Target Dataset control that it is going to carry the results.</param>
        public void SeatchStartsWith(DataSet tSourceData, string cellname, string value, string tablename, GridView Grid, DataSet tTargetDataSet, int tableindex)
        {//tmp/name. xml
            try
            {
                string tTablename = tablename;
                if ((cellname != null) && (value != null) && (tTablename != null) && (tSourceData != null) && (tTargetDataSet != null))
                {
                    string savename = tTablename + "__" + cellname + " apotelesmata.xml";
                    string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + Environment.UserName;
                    backup.CreateFolder(path + @"\tmp");
                    // The results are written to memory first, so a failed search holds no file open.
                    MemoryStream buffer = new MemoryStream();
                    XmlTextWriter writer = new XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    writer.WriteStartDocument(true);

                    DataTableCollection datatableCollection = tSourceData.Tables;
                    DataTable tDataTable = datatableCollection[tTablename].Copy();
                    tDataTable.Select(cellname + " LIKE '" + EscapeLikeValue(value) + "*'");
                    DataRow[] tRows = tDataTable.Select("NOT (" + cellname + " LIKE '" + EscapeLikeValue(value) + "*')");
                    for (int j = 0; j < tRows.Length; j++)
                    {
                        tDataTable.Rows.Remove(tRows[j]);
                    }
                    tDataTable.WriteXml(writer);
                    writer.Close();
                    File.WriteAllBytes(path + @"\tmp\" + savename, buffer.ToArray());
                    if ((Grid != null) && (tTargetDataSet != null))
                    {
                        SendtoDataGrid(Grid, tTargetDataSet, path + @"\tmp\" + savename, tableindex);
                    }
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        /// <summary>
        /// This proc return a DataRow Collection that holds the result of the search. It does not use xml tmp files.
        /// </summary>
        /// <param name="tSourceData">The source Dbms Dataset database Defauld Database)</param>
        /// <param name="cellname">cell name.</param>
        /// <param name="value">The value that is searched within the specified cell of the specified table.</param>
        /// <param name="tablename">The table.</param>
        public DataRowCollection SeatchStartsWith2(DataSet tSourceData, string cellname, string value, string tablename, int tableindex)
        {//tmp/name. xml
            try
            {
                DataRowCollection Row= null;
                string tTablename = tablename;
                if ((cellname != null) && (value != null) && (tTablename != null) && (tSourceData != null))
                {
                    DataTableCollection datatableCollection = tSourceData.Tables;
                    DataTable tDataTable = datatableCollection[tTablename].Copy();
                    tDataTable.Select(cellname + " LIKE '" + EscapeLikeValue(value) + "*'");
                    DataRow[] tRows = tDataTable.Select("NOT (" + cellname + " LIKE '" + EscapeLikeValue(value) + "*')");
                    for (int j = 0; j < tRows.Length; j++)
                    {
                        tDataTable.Rows.Remove(tRows[j]);
                    }
                    Row = tDataTable.Rows;
                }
                return Row;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return null;
            }
        }

        /// <summary>
        /// This proc sends the Temporary xml file's table to the target datagridview.
        /// </summary>
        /// <param name="tDataGrd"> The target datagridview control.</param>
        /// <param name="dtsDbTable">The Dataset that carries the source database.</param>
        /// <param name="path">The path to the xml file that has the full search results.</param>
        /// <param name="TableIndex">The index of the specific table to be sent from the whole DataSet.</param>
        public int SendtoDataGrid(GridView tDataGrd, DataSet dtsDbTable, string path, int TableIndex)
        {
            try
            {
                int tmpresult = 0;
                if ((tDataGrd != null) && (dtsDbTable != null) && (path != null))
                {
                    if (TableIndex < 0)
                    {
                        TableIndex++;
                    }
                    string fileName = Path.GetFileName(path);
                    int dotindex = fileName.IndexOf(".");
                    using (XmlReader tReader = CreateSafeXmlReader(path))
                    {
                        dtsDbTable.ReadXml(tReader);
                    }
                    // The table just read is taken to be the last one in the DataSet, and it is
                    // renamed to the file's base name so DataMember below can find it.
                    dtsDbTable.Tables[dtsDbTable.Tables.Count - 1].TableName = fileName.Substring(0, dotindex);
                    tDataGrd.DataSource = dtsDbTable;
                    // DataMember must equal the table name set above, otherwise binding fails with
                    // the table not found.
                    tDataGrd.DataMember = fileName.Substring(0, dotindex);
                    for (int i = 0; i < tDataGrd.Columns.Count; i++)
                    {
                        tDataGrd.Columns[i].HeaderText = tDataGrd.Columns[i].HeaderText.Replace("_", " ");
                    }
                    tDataGrd.DataBind();
                    tmpresult = 1;
                }
                return tmpresult;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return -1;
            }
        }

        /// <summary>
        /// This proc sends a datatable from a DataSet to the target datagridview.
        /// </summary>
        /// <param name="tDataGrd"> The target datagridview control.</param>
        /// <param name="dtsDbTable">The Dataset that carries the source database.</param>
        /// <param name="TableName">The Datatable's Name.</param>
        /// <param name="TableIndex">The index of the specific table to be sent from the whole DataSet.</param>
        public int SendtoDataGrid2(GridView tDataGrd, DataSet dtsDbTable, string TableName, int TableIndex)
        {
            try
            {
                int tmpresult = 0;
                if ((tDataGrd != null) || (dtsDbTable != null) || (TableName != null))
                {
                    if (TableIndex < 0)
                    {
                        TableIndex++;
                    }
                    string CurrentTableName = TableName;
                    // Falls back to the table at TableIndex when no table has the given name; an
                    // index of -1 is first raised to 0.
                    if (!dtsDbTable.Tables.Contains(TableName))
                    {
                        CurrentTableName = dtsDbTable.Tables[TableIndex].TableName;
                    }
                    tDataGrd.DataSource = dtsDbTable;
                    tDataGrd.DataMember = CurrentTableName;
                    for (int i = 0; i < tDataGrd.Columns.Count; i++)
                    {
                        tDataGrd.Columns[i].HeaderText = tDataGrd.Columns[i].HeaderText.Replace("_", " ");
                    }
                    tmpresult = 1;
                    tDataGrd.DataBind();
                }
                return tmpresult;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return -1;
            }
        }

        /// <summary>
        /// This Proc creates a xml table with the desired name and cell names.
        /// Use this proc if you want to save the datat you have archived in the table so it can loaded in the main XML database(using the attachdatabase).
        /// Or you can use it to create an external table if it does not exist, so you can make them avaiable to without including them in the main database.
        /// </summary>
        /// <param name="filename">The table's file name.</param>
        /// <param name="cellname">The table's cell name.</param>
        public int TableCreation(string filename, string[] cellname,string applicationandversion)
        {
            int tmpresult = 0;
            XmlElement element = null;
            XmlDocument xmldoc = new XmlDocument();
            try
            {
                // An existing file is never overwritten; that case returns 0.
                if ((filename != null) && (cellname != null) && (!File.Exists(filename)))
                {
                    // The table is written to memory first, so a failed write leaves no partial
                    // file and no open handle.
                    MemoryStream buffer = new MemoryStream();
                    XmlTextWriter tmpwriter = new XmlTextWriter(buffer, System.Text.Encoding.UTF8);
                    tmpwriter.WriteStartDocument(true);
                    tmpwriter.WriteStartElement(tabletag);
                    element = xmldoc.CreateElement(recordtag);
                    for (long i = 0; i < cellname.Length; i++)
                    {
                        // Cell names become element names, so a name that is not a valid XML name,
                        // for example one with a space, makes CreateElement throw and the method
                        // returns -1.
                        XmlElement child = xmldoc.CreateElement(cellname.GetValue(i).ToString());
                        element.AppendChild(child);
                        child = null;
                        // Appending the same record element again on every pass leaves it as the
                        // document's only child.
                        xmldoc.InsertAfter(element, xmldoc.LastChild);
                    }
                    xmldoc.Save(tmpwriter);
                    tmpwriter.Flush();
                    // The comment is written after the record element, where FindApplicationInfo
                    // later finds it.
                    tmpwriter.WriteComment( applicationandversion);
                    tmpwriter.Close();
                    File.WriteAllBytes(filename, buffer.ToArray());
                    tmpwriter = null;
                    xmldoc = null;
                    tmpresult = 1;
                }
                return tmpresult;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return -1;
            }
        }

        /// <summary>
        /// This proc changes the versionof a database by transfering one database into the version of the other database.
        /// Use this proc to change the versions for a data base manually.
        /// </summary>
        /// <param name="Source"> The Source datatable.</param>
        /// <param name="target">The target datatable.</param>
        public void UpgradeDataBase(DataTable Source, DataTable target)
        {
            try
            {
                if ((Source != null) && (target != null))
                {
                    // preserveChanges is true, so pending edits in target win over Source values.
                    // Columns present only in Source are added to target.
                    target.Merge(Source, true, MissingSchemaAction.Add);
                }
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }
        }

        #endregion

        

       

    }
}
