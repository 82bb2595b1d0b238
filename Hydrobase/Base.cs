/*
 * Stores tables as XML files and manages per-user folders, steered by a one-row XML config kept
 * beside the library. BaseClass holds the shared format constants, the logger and errorhandling,
 * which every catch block below calls. MultyUser keeps the config in one static DataSet:
 * ReadConfig reloads and rewrites it, and the getters read its first row by position or by column
 * name, some of them saving derived values back through SaveTable. SaveTable and
 * AttachDataBaseinDataSet work as a pair: the table is renamed to the record tag for writing, then
 * reloaded from the new file and renamed back to the file name. The folder getters join drive,
 * root container, Hydrobase and user name into paths and create the folders as they go.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Data;
using System.Security.Cryptography;
using System.Reflection;
using NLog;

namespace Hydrobase
{
    public class BaseClass
    {
        /// <summary>
        /// One logger for the class hierarchy; SaveTable checks it for null before logging, while
        /// errorhandling calls it inside a try, so a failure there is swallowed.
        /// </summary>
        internal static Logger logman = LogManager.GetCurrentClassLogger();
        //errors file 
         internal static String Logpath;
        private const String errorfilename = "\\HydroBase_errors.txt";
        internal const String CommentOpenTag = "<!--";
        internal const String CommentCloseTag = "-->";
        public const String default_fileextension = ".hbt";
        public const string default_reportfileextension = ".hbrp";
        public const String tableDefinitionsExt = ".tdef";
        public const String tmpFolder = "tmp";
        public const String TableVersionIndo = ".ver";
        public const String BuildIDTag = "BuildID";
        public const String ReportFolder = "Reports";
        public const string FileInfoTag = "Table_Info";
        public const string TagPimKey = "PrimaryKey";
        /// <summary>
        /// Prefix on a column (element) name that marks it as a primary key column;
        /// AttachDataBaseinDataSet swaps it for CapTagPrimKey in the caption, so "_.id" is shown as
        /// "&amp;id".
        /// </summary>
        public const string FileTagPrimKey = "_.";
        public const string CapTagPrimKey = "&";
        /// <summary>
        /// The config getters treat this text as "not set", though they compare against the literal
        /// "-".
        /// </summary>
        public const string emptycellChar = "-";
        public const string default_upgrdbextesion = ".hdgr";
        public const string FileVersion = "Version";
        public const string SharedFolderName = "Shared";
        public const string SystemFolder = "System";
        public const string ConfigFile = "Hydrobase_config.xml";
        public const string DataFolder = "DataBases";
        /// <summary>
        /// Element name of one row in a table file; DataSet.ReadXml turns these elements into a
        /// table of this name.
        /// </summary>
        public const string recordtag = "eggrafi";
        public const string resultsFile = "apotelesmata.xml";
        /// <summary>
        /// Root element of a table file, wrapping its record elements.
        /// </summary>
        public const string tabletag = "pynakas";
        public const string defualt_encryptedtableextensionwithSha1 = ".ehbts1";
        public const string defualt_encryptedtableextensionwithSha384 = ".ehbts3";


        /// <summary>
        /// Logs e at trace level only when its exact runtime type is none of the eight types below.
        /// The check compares GetType() for equality, so a subclass such as ArgumentNullException
        /// is still logged, even though it is an ArgumentException. Any failure inside, including a
        /// null e, is swallowed, so callers never get an exception from here.
        /// </summary>
        public static void errorhandling(Exception e)
        {
            // These instances exist only to supply their types for the comparison.
            NoNullAllowedException NonNull = new NoNullAllowedException();
            RowNotInTableException RowIntable = new RowNotInTableException();
            ArgumentOutOfRangeException ArgOutnRange = new ArgumentOutOfRangeException();
            FileNotFoundException fileNotFound = new FileNotFoundException();
            XmlException xmlException = new XmlException();
            ArgumentException argException = new ArgumentException();
            CryptographicException cryptographic = new CryptographicException();
            FormatException formatException = new FormatException();
            try
            {
                if (e.GetType() != NonNull.GetType() && e.GetType() != RowIntable.GetType() && e.GetType() != ArgOutnRange.GetType()
                    && e.GetType() != fileNotFound.GetType() && e.GetType() != xmlException.GetType() && e.GetType() != argException.GetType()
                    && e.GetType() != cryptographic.GetType() &&  e.GetType()!=formatException.GetType() )
             

                {
                    logman.TraceException(e.Message, e);
                 
                }
            }
            catch (Exception exp)
            {
            }



        }


        public static String GetHydrobaseLibraryversion()
        {
            try
            {
                Version v = Assembly.GetExecutingAssembly().GetName().Version;
                return v.ToString();
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
        }



    }

    #region   MultyUser  

    /// <summary>
    /// Config and folder management; all state is static, and construction only runs ReadConfig.
    /// </summary>
    public class MultyUser : BaseClass
    {

        public MultyUser()
        {
            ReadConfig();

        }

        /// <summary>
        /// Starts with a backslash, so it is rooted at the current drive, e.g. \Hydrobase\User1 in
        /// AddNewUser.
        /// </summary>
        public const String RootFolder = "\\Hydrobase";
        public static double counter = 0;
        /// <summary>
        /// Config column names in the order TableCreation writes them. CheckIfBackupIsMirrored, the
        /// mirror-folder getters and GetEnabledLog read the row by position (2, 3, 6, 4), which
        /// matches these names only while the file keeps this column order. The drive and root
        /// getters look up indexes 0 and 1 by name.
        /// </summary>
        public static String[] HydrobaseConfTags = { "Drive_Letter", "RootFolder_Container", "Enable_Backup_mirroring", "BackupMirrorFolder", "EnableLogging", "Enable_DB_Mirroring", "DBMirrorFolder" };
        /// <summary>
        /// The config DataSet shared by all methods; ReadConfig replaces it, and the drive,
        /// root-folder and logging getters read whatever it holds without reloading.
        /// </summary>
        private static DataSet set = new DataSet();


        /// <summary>
        /// Writes a new table file whose single record holds one empty element per cell name, e.g.
        /// {"A","B"} gives &lt;pynakas&gt;&lt;eggrafi&gt;&lt;A /&gt;&lt;B
        /// /&gt;&lt;/eggrafi&gt;&lt;!--comment--&gt;&lt;/pynakas&gt;. Returns 1 when written and 0
        /// when a name argument is null or the file already exists, which is never overwritten.
        /// Returns -1 on any exception, such as a cell name that is not a valid XML name.
        /// </summary>
        internal static int TableCreation(string filename, string[] cellname, string applicationandversion)
        {
            int created = 0;
            XmlElement record = null;
            XmlDocument xmld = new XmlDocument();
            try
            {
                if (filename != null && cellname != null && !File.Exists(filename))
                {
                    // The table is written to memory first, so a failed write leaves no partial
                    // file and no open handle.
                    MemoryStream buffer = new MemoryStream();
                    XmlTextWriter xmlTable = new XmlTextWriter(buffer, Encoding.UTF8);
                    xmlTable.WriteStartDocument(true);
                    xmlTable.WriteStartElement(tabletag);
                    record = xmld.CreateElement(recordtag);

                    // Each cell name becomes an empty child of the one record, in array order,
                    // which fixes the column order that later reads depend on.
                    for (long i = 0; i < cellname.Length; i++)
                    {
                        XmlElement elementcell = xmld.CreateElement(cellname[(int)i]);

                        record.AppendChild(elementcell);
                        elementcell = null;
                        xmld.InsertAfter(record, xmld.LastChild);

                    }
                    // Saving the document into the writer puts the record inside the pynakas
                    // element that is still open; the comment written next lands in that element
                    // too, and Close ends it.
                    xmld.Save(xmlTable);
                    xmlTable.Flush();
                    // XmlTextWriter rejects comment text that contains "--" or ends in "-", which
                    // sends the call to the catch and -1.
                    xmlTable.WriteComment(applicationandversion);
                    xmlTable.Close();
                    File.WriteAllBytes(filename, buffer.ToArray());
                    xmlTable = null;
                    xmld = null;
                    created = (1);
                }
                return created;
            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
                return -1;
            }
        }
        /// <summary>
        /// Creates the folder, with any missing parents, unless path is null, empty or a single
        /// space; an existing folder is left alone, and errors only go to errorhandling.
        /// </summary>
        internal static void CreateFolder(string path)
        {
            try
            {
                if (path != null && path != " " && path != string.Empty)
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
            }
        }
        /// <summary>
        /// Loads a table file into tDataset and prepares the eggrafi table: columns whose names
        /// start with "_." form the primary key, captions turn "_." into "&amp;" and then every "_"
        /// into a space, and the table is renamed to the file name up to its first dot. Example:
        /// "clients.hbt" with columns "_.id" and "first_name" gives table "clients", key {_.id},
        /// captions "&amp;id" and "first name". A file name without a dot makes Substring throw
        /// after the key is set, so the table keeps the name eggrafi.
        /// </summary>
        internal static void AttachDataBaseinDataSet(ref DataSet tDataset, string path)
        {

            try
            {

                DataTable mygettable = new DataTable();

                if (path != null && tDataset != null)
                {
                    // ReadXml adds the file's rows to any tables already in the set, so callers
                    // empty or replace it first: SaveTable clears it, and ReadConfig makes a new
                    // set.
                    tDataset.ReadXml(path);

                    string filename = Path.GetFileName(path);
                    int pos = filename.IndexOf(".");

                    // Only the record table is processed; a file with no record elements yields no
                    // such table, and nothing more happens.
                    mygettable = tDataset.Tables[recordtag];
                    if (mygettable != null)
                    {

                        // pk is indexed like the columns, so slots for non-key columns stay null.
                        DataColumn[] pk = new DataColumn[mygettable.Columns.Count];
                        for (int i = 0; i < mygettable.Columns.Count; i++)
                        {
                            if (mygettable.Columns[i].ColumnName.StartsWith(FileTagPrimKey))
                            {
                                pk[i] = mygettable.Columns[i];
                                mygettable.Columns[i].Caption
                                    = mygettable.Columns[i].Caption.Replace(FileTagPrimKey, CapTagPrimKey);

                            }
                            mygettable.Columns[i].Caption = mygettable.Columns[i].Caption.Replace("_", " ");
                        }
                        // The empty slots of the other columns are left out, because a null would
                        // end the key there.
                        mygettable.PrimaryKey = Array.FindAll(pk, column => column != null);

                        tDataset.Tables[recordtag].TableName = filename.Substring(0, pos);
                    }
                }
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
            }


        }
        /// <summary>
        /// Sets the file's last access and last write times to the same local moment. A missing
        /// file throws inside and goes to errorhandling, which does not log FileNotFoundException.
        /// </summary>
        internal static void SaveTimeDateinfo(string filename)
        {


            try
            {
                if (filename != null || File.Exists(filename))
                {
                    DateTime dt = DateTime.Now;

                    File.SetLastAccessTime(filename, dt);
                    File.SetLastWriteTime(filename, dt);
                }
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
            }





        }
        /// <summary>
        /// Writes the dataset to path as XML and reloads it. Returns the position in
        /// tDtsData.Tables of the table named like the file up to its first dot, looked up before
        /// saving, or -1 if no table has that name or anything fails. Table Tableindex is written
        /// under the record tag inside a pynakas root, followed by applicationandversion as a
        /// comment. The set is then cleared and refilled from the new file by
        /// AttachDataBaseinDataSet, which restores captions, the key and the file-based name.
        /// </summary>
        internal static int SaveTable(DataSet tDtsData, string path, int Tableindex, string applicationandversion)
        {


            try
            {

                int index = -1;
                if (tDtsData != null || path != null)
                {
                    // The table is written to memory first, so the file keeps its old contents
                    // when any step of the save fails.
                    MemoryStream buffer = new MemoryStream();
                    XmlWriter tmpwriter = new XmlTextWriter(buffer, Encoding.UTF8);


                    string instancename = Path.GetFileName(path);
                    int pos = instancename.IndexOf(".");
                    // e.g. "C:\db\clients.hbt" looks up "clients"; a name without a dot throws
                    // here and returns -1 before anything is written.
                    index = tDtsData.Tables.IndexOf(instancename.Substring(0, pos));
                    tDtsData.DataSetName = tabletag;
                    tmpwriter.WriteStartDocument(true);
                    // A Tableindex of -1 becomes 0; -2 becomes -1, so the indexer below throws and
                    // the method returns -1.
                    if (Tableindex < 0)
                    {
                        Tableindex = Tableindex + 1;
                    }
                    // Renaming to the record tag makes each row an eggrafi element, the same shape
                    // TableCreation writes and AttachDataBaseinDataSet looks for.
                    tDtsData.Tables[Tableindex].TableName = recordtag;
                    tDtsData.WriteXml(tmpwriter);
                    // Spaces in captions go back to underscores in memory only; WriteXml has
                    // already run and writes column names, not captions.
                    for (int i = 0; i < tDtsData.Tables[Tableindex].Columns.Count; i++)
                    {
                        string name = tDtsData.Tables[Tableindex].Columns[i].Caption.Replace(" ", "_");

                        tDtsData.Tables[Tableindex].Columns[i].Caption = name;
                    }

                    // The dataset's root element is already closed, so the comment sits at
                    // document level.
                    tmpwriter.WriteComment(applicationandversion);
                    tmpwriter.Flush();
                    // Clearing every table before the reload keeps the file's rows from being
                    // added a second time beside the existing ones, where they would also clash
                    // with the primary key.
                    tDtsData.Clear();
                    tmpwriter.Close();
                    File.WriteAllBytes(path, buffer.ToArray());
                    SaveTimeDateinfo(path);
                    if (logman != null)
                    {
                        // The table is still named eggrafi here, so this message names the record
                        // tag; the message after the reload names the file-based table.
                        logman.Info((String.Format("Saved Table {0}  to {1} ", tDtsData.Tables[Tableindex].TableName, path)));

                    }

                    // The reload finds the table still named eggrafi, adds the rows back and
                    // renames it to the file stem.
                    AttachDataBaseinDataSet(ref tDtsData, path);
                    if (logman != null)
                    {
                        logman.Info((String.Format("Saved Table {0}  to {1} ", tDtsData.Tables[Tableindex].TableName, path)));
                    }


                }
                return index;
            }

            catch (Exception exc)
            {
                errorhandling(exc);
                return -1;
            }

        }

        /// <summary>
        /// Reloads Hydrobase_config.xml from the executing assembly's folder into a new shared set,
        /// adds any of the seven tag columns the file lacks at the end of the column list, and
        /// saves the file back. Without the file, the set keeps what it held before. Each call
        /// rewrites the file and resets its timestamps, even when no column was added.
        /// </summary>
        public static void ReadConfig()
        {
            try
            {
                bool exists = File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + ConfigFile);

                if (exists)
                {
                    // The set is emptied first: a set that already holds the renamed config table
                    // would ignore the file's record and save the old values back over it.
                    set = new DataSet();
                    AttachDataBaseinDataSet(ref set, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + ConfigFile);

                    if (set.Tables.Count > 0 || set.Tables[0] != null)
                    {
                        for (int i = 0; i < HydrobaseConfTags.Length; i++)
                        {

                            if (!set.Tables[0].Columns.Contains(HydrobaseConfTags[i]))
                            {
                                set.Tables[0].Columns.Add(HydrobaseConfTags[i]);
                            }

                        }
                        // Tableindex 0 is the config table, and the empty comment passes the
                        // writer's comment check.
                        SaveTable(set, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + ConfigFile, 0, "");
                    }
                }





            }
            catch (Exception ex)
            {
                BaseClass.errorhandling(ex);
            }


        }

        /// <summary>
        /// Reloads the config and converts the first row's value at position 2
        /// (Enable_Backup_mirroring in creation order) to a bool. Text such as "True" or "false"
        /// converts. "-" throws a FormatException that errorhandling does not log, and the result
        /// is then false, as for any value Convert.ToBoolean rejects or a missing row.
        /// </summary>
        public static bool CheckIfBackupIsMirrored()
        {
            bool state = false;
            try
            {
                ReadConfig();
                if (set.Tables.Count > 0 || set.Tables[0] != null)
                {

                    object[] objarr = set.Tables[0].Rows[0].ItemArray;


                    state = Convert.ToBoolean(objarr[2]);




                }
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);

            }
            return state;
        }

        /// <summary>
        /// Reloads the config and returns the value at position 3 (BackupMirrorFolder). That is the
        /// stored text, or one space when it is "-", or an empty string when the set has no table
        /// or the value is DBNull, which converts to "". Returns null on failure.
        /// </summary>
        public static String GetBackupMirroFolder()
        {
            try
            {
                string address = "";
                ReadConfig();
                if (set.Tables.Count > 0 && set.Tables[0] != null)
                {

                    object[] objarr = set.Tables[0].Rows[0].ItemArray;

                    if (objarr != null)
                    {

                        if (Convert.ToString(objarr[3]) != "-")
                        {

                            address = Convert.ToString(objarr[3]);

                        }
                        else
                        {

                            // One space rather than empty; CreateFolder also treats " " as no
                            // folder.
                            address = " ";
                        }

                    }



                }
                return address;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
        }
        /// <summary>
        /// Works like GetBackupMirroFolder, but for position 6 (DBMirrorFolder), and a folder that
        /// is set is also created on disk before it is returned.
        /// </summary>
        public static string GetDBMirroFolder()
        {
            try
            {
                string address = "";
                ReadConfig();
                if (set.Tables.Count > 0 && set.Tables[0] != null)
                {

                    object[] objarr = set.Tables[0].Rows[0].ItemArray;

                    if (objarr != null)
                    {

                        if (Convert.ToString(objarr[6]) != "-")
                        {

                            address = Convert.ToString(objarr[6]);
                            CreateFolder(address);
                        }
                        else
                        {

                            address = " ";
                        }

                    }



                }
                return address;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
        }

        /// <summary>
        /// Returns the drive for user folders from the Drive_Letter column of the shared set,
        /// without reloading it. A stored value other than null, " " or "-" is returned as is.
        /// Otherwise the letter is taken from the assembly's code base, and a colon is added before
        /// it is saved. With no config table, the config is created and reloaded, and the letter is
        /// filled in memory only. Returns "-" on failure.
        /// </summary>
        public static string GetDriveLetterofUsersMainFolder()
        {

            try
            {

                String drive = null;
                String ldrive = null;
                int index;
                if (set.Tables.Count > 0 && set.Tables[0] != null)
                {
                    // The column is found by name, so this read does not depend on column order.
                    index = set.Tables[0].Columns.IndexOf(HydrobaseConfTags[0]);
                    object[] objarr = set.Tables[0].Rows[0].ItemArray;

                    ldrive = Convert.ToString(objarr[index]);
                    // A DBNull value converts to "", which passes this test; as it is shorter than
                    // two characters, the method then returns "".
                    if (ldrive != null && ldrive != " " && ldrive != "-")
                    {
                        drive = ldrive;

                    }
                    else
                    {

                        // Takes the text before the first colon of the code base folder, after
                        // removing a "file:\" prefix; a folder "C:\app" gives "C". A path with no
                        // colon makes IndexOf return -1 and Substring throw, so the method returns
                        // "-".
                        ldrive = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").Substring(0, Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").IndexOf(":"));

                        index = set.Tables[0].Columns.IndexOf(HydrobaseConfTags[0]);
                        objarr = set.Tables[0].Rows[0].ItemArray;
                        ldrive = ldrive + ":";
                        objarr[index] = ldrive;
                        set.Tables[0].Rows[0].ItemArray = objarr;
                        SaveTable(set, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + ConfigFile, 0, "-");


                    }
                    // ":" means the derived letter was empty, and the letter is then derived again
                    // without a colon. A value of two or more characters, such as "C:", is
                    // returned, while a single character keeps the drive chosen above.
                    if (ldrive == ":")
                    {
                        drive = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").Substring(0, Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").IndexOf(":"));


                    }
                    else if (ldrive.Length > 1)
                    {
                        drive = ldrive;
                    }



                }
                else
                {


                    // Creates the config with one empty record holding all seven columns, or does
                    // nothing if it already exists.
                    MultyUser.TableCreation(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + ConfigFile, HydrobaseConfTags, "  - ");
                    // The new file is read into the set that the lines below fill in.
                    ReadConfig();
                    index = set.Tables[0].Columns.IndexOf(HydrobaseConfTags[0]);
                    object[] objarr = set.Tables[0].Rows[0].ItemArray;
                    ldrive = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").Substring(0, Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").IndexOf(":"));

                    objarr[index] = ldrive;
                    set.Tables[0].Rows[0].ItemArray = objarr;
                    // The colon is appended, as for an unset drive above, so "C" becomes "C:".
                    drive = ldrive + ":";
                }





                return drive;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return "-";
            }


        }
        /// <summary>
        /// Returns the RootFolder_Container value from the shared set, mapping "-" to an empty
        /// string. It first creates drive\container on disk using GetDriveLetterofUsersMainFolder,
        /// which may itself save the config. Only a null or single-space value reaches the branch
        /// below, which writes the stored value back into the row and saves the config. Returns
        /// null on failure.
        /// </summary>
        public static String GetRootFolderContainer()
        {
            try
            {

                String folder = null;
                String lfolder = null;
                string usersbasedir;
                int index;

                if (set.Tables.Count > 0 || set.Tables[0] != null)
                {
                    index = set.Tables[0].Columns.IndexOf(HydrobaseConfTags[1]);
                    object[] objarr = set.Tables[0].Rows[0].ItemArray;



                    usersbasedir = GetDriveLetterofUsersMainFolder();

                    if (Convert.ToString(objarr[index]) != "-")
                    {
                        lfolder = Convert.ToString(objarr[index]);
                    }
                    else
                    {
                        lfolder = string.Empty;
                    }

                    // e.g. drive "C:" and container "Data" create C:\Data; with "-" the path is
                    // just the drive and a backslash.
                    CreateFolder(usersbasedir + "\\" + lfolder);





                }


                if (lfolder != null && lfolder != " " && lfolder != "-")
                {
                    folder = lfolder;

                }
                else
                {

                    lfolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").Substring(0, Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase).Replace(@"file:\", "").IndexOf(":"));

                    index = set.Tables[0].Columns.IndexOf(HydrobaseConfTags[1]);
                    object[] objarr = set.Tables[0].Rows[0].ItemArray;
                    lfolder = Convert.ToString(objarr[index]);
                    objarr[index] = lfolder;
                    set.Tables[0].Rows[0].ItemArray = objarr;



                    SaveTable(set, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + ConfigFile, 0, "-");


                }

                folder = lfolder;
                return folder;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
        }

        //////////////// this function will return the directory in which the user("username") extra files will be stored
        public static String GetUsersMainFolder(string UserName)
        {

            // Builds and creates the user's folder. For a named user this is
            // drive\container\Hydrobase\name, e.g. "C:", "Data" and "User1" give
            // C:\Data\Hydrobase\User1; the result is null if the container is null. Without a user
            // name, Environment.UserName is used and the container is skipped. A null drive
            // throws, and the method returns null.
            try
            {
                String dir;
                string drive;

                string lfolder;
                dir = null;
                drive = GetDriveLetterofUsersMainFolder();


                lfolder = GetRootFolderContainer();
                if (UserName != null)
                {
                    // A drive starting with ":" means no letter was found, so the path starts at
                    // the container or at the current drive root.
                    if (!drive.StartsWith(":"))
                    {
                        if (lfolder != null)
                        {

                            CreateFolder(drive + @"\" + lfolder + @"\" + "Hydrobase" + @"\" + UserName);
                            dir = drive + @"\" + lfolder + @"\" + "Hydrobase" + @"\" + UserName;
                        }



                    }
                    else
                    {

                        if (lfolder != null)
                        {

                            CreateFolder(lfolder + @"\" + "Hydrobase" + @"\" + UserName);

                            dir = lfolder + @"\" + "Hydrobase" + @"\" + UserName;

                        }
                        else
                        {

                            CreateFolder(@"\" + "Hydrobase" + @"\" + UserName);

                            dir = @"\" + "Hydrobase" + @"\" + UserName;
                        }

                    }
                }
                else
                {
                    if (!drive.StartsWith(":"))
                    {

                        CreateFolder(drive + @"\" + "Hydrobase" + @"\" + System.Environment.UserName);

                        dir = drive + @"\" + "Hydrobase" + @"\" + System.Environment.UserName;

                    }
                    else
                    {

                        CreateFolder(@"\" + "Hydrobase" + @"\" + System.Environment.UserName);

                        dir = @"\" + "Hydrobase" + @"\" + System.Environment.UserName;
                    }

                }


                return dir;


            }
            catch (Exception exc)
            {

                BaseClass.errorhandling(exc);
                return null;
            }

        }
        //// this function will add a new user folder in the 
        //// database  user folder

        public static void AddNewUser(string username)
        {

            try
            {

                if (!Directory.Exists(RootFolder + "\\" + username))
                {
                    CreateFolder(RootFolder + "\\" + username);
                }

            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
            }

        }
        /// <summary>
        /// Creates \Hydrobase and the user's folder under it, both rooted at the current drive;
        /// CreateFolder handles failures itself.
        /// </summary>
        public static void CreateHydrobaseFileSystem(string username)
        {
            try
            {

                CreateFolder(RootFolder);
                AddNewUser(username);


            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
            }


        }
        public static String[] GetDataBasesNames(string UserName)
        {
            try
            {

                // Null for a null user name, or through the catch when the DataBases folder is
                // missing or anything else fails.
                String[] databasenames = null;
                if (UserName != null)
                {
                    // Each database is a subfolder of the user's DataBases folder, and the full
                    // paths are returned.
                    databasenames = Directory.GetDirectories(GetUsersMainFolder(UserName) + "\\" + DataFolder);
                }
                return databasenames;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }

        }
        /// <summary>
        /// Joins the user's folder, DataBases and dbname without checking or creating the folder.
        /// With a null UserName but a dbname, GetUsersMainFolder(null) falls back to the current
        /// user's folder.
        /// </summary>
        public static String GetDataBasePath(string UserName, string dbname)
        {

            try
            {

                String databasename = null;

                DataSet set = new DataSet(recordtag);

                DataSet seter = new DataSet(recordtag);

                if (UserName != null || dbname != null)
                {

                    databasename = GetUsersMainFolder(UserName) + "\\DataBases\\" + dbname;






                }
                return databasename;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }

        }
        /// <summary>
        /// Returns full paths of the .hbt table files directly in the database folder. Subfolders
        /// are not searched, and a missing folder gives null through the catch.
        /// </summary>
        public static String[] GetTables(string UserName, string dbname)
        {

            try
            {
                String[] tables = null;

                if (UserName != null || dbname != null)
                {
                    string dir;

                    dir = GetDataBasePath(UserName, dbname);


                    tables = Directory.GetFiles(dir, "*" + default_fileextension);
                }

                return tables;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }

        }
        //// gets the System Folder (contains application options files)
        public static string GetSystemFolder(string UserName)
        {
            // Returns the user's folder plus System, creating it when missing; null for a null
            // user name or on failure.
            try
            {
                String dir = null;
                if (UserName != null)
                {
                    dir = GetUsersMainFolder(UserName) + @"\" + SystemFolder;
                    if (Directory.Exists(dir))
                    {
                        return dir;
                    }
                    else
                    {
                        CreateFolder(dir);
                        return dir;
                    }

                }
                return dir;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }


        }
        public static string GetApplicationOptionsDir(string UserName, string AppName)
        {
            try
            {
                String dir = null;
                if (UserName != null && AppName != null)
                {
                    // Both names are needed, since a null user has no System folder.
                    dir = GetSystemFolder(UserName) + @"\" + AppName;
                    if (Directory.Exists(dir))
                    {
                        return dir;
                    }
                    else
                    {
                        Directory.CreateDirectory(dir);
                        return dir;
                    }

                }

                return dir;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
        }

        /// <summary>
        /// Reads position 4 (EnableLogging) of the shared set's first row without reloading, so it
        /// reflects the last ReadConfig. Values Convert.ToBoolean rejects, such as "-", give false.
        /// </summary>
        public static Boolean GetEnabledLog()
        {
            try
            {
                Boolean backup = false;


                if (set.Tables.Count > 0 && set.Tables[0] != null)
                {

                    object[] objarr = set.Tables[0].Rows[0].ItemArray;
                    backup = Convert.ToBoolean(objarr[4]);
                }


                return backup;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return false;
            }
        }

    
    }

    #endregion

}
