/*
 * Records exceptions from a Windows Forms program into log files in an ErrorLogs folder beside
 * this assembly, either as appended plain-text entries or as records in an XML log, and offers the
 * user the chance to mail the log file as an attachment over SMTP. Constructors create the folder
 * and load the sender contact and mail settings from small table files beside the assembly,
 * through hydrobaseADO, into static fields. Every instance and static method shares those fields,
 * so the most recently constructed logger decides the settings. The TakeTheException methods write
 * the entry, ask the user, then call ReportBugtoMail, which reloads the settings before sending.
 * Failures inside the logger itself go to reportbug, which logs to its own trace file and mails
 * with the built-in account instead of the configured one.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using WareForms;

using System.Net.Mail;
using System.Net;

using System.Net.NetworkInformation;
using Hydrobase;



namespace TheDarkOwlLogger
{
    /// <summary>
    /// The Dark Owl Logger can help The programmer to get any Exceptions that happen
    /// to it's customers and keep them all in one place. 
    /// Also with the EXCEPTION (BUG) REPORT TO MAIL option you can send these Bugs 
    /// directly to your e-mail. The exceptions are saved in the ErrorLogs folder beside
    /// the program, as text or xml files.
    /// </summary>
    public class TheDarkOwlLogger
    {
        
        /// <summary>
        /// Base name of the XML log; TakeTheExceptiontoXmlLog builds &lt;assembly
        /// folder&gt;\ErrorLogs\&lt;app&gt;_BugTrace.xml from it, so for the application "Editor"
        /// the file is Editor_BugTrace.xml.
        /// </summary>
        const string Error_File = "BugTrace";
        /// <summary>
        /// Suffix of the text log used by the TakeTheException2 overloads: the application "Editor"
        /// logs to ErrorLogs\Editor_BugTrace.txt. reportbug spells the same suffix out as a
        /// literal, so the two must be changed together.
        /// </summary>
        public const string Error_File2 = "BugTrace.txt";

        /// <summary>
        /// Base name of the XML file that receives exceptions whose type is in the ignored list; it
        /// lives in a Logs folder, not in ErrorLogs, and is written without asking to mail it.
        /// </summary>
        const string Ignored_erros_file = "Ingored_errors" ;

        /// <summary>
        /// The built-in account: the recipient, the sender and login name, and the SMTP host.
        /// statGetConfig copies them into the mail fields when pAutoconfSelf is set, and reportbug
        /// sends with them whatever the configuration says.
        /// </summary>
        const string csupp_email = "support@bugmail.example";
        const string cAusername = "reporter@bugmail.example";
        const string cgmail_srv = "smtp.gmail.com";
        // The built-in account's password is read from the host program's appSettings, so the
        // assembly holds none.
        static readonly string cAPassword = System.Configuration.ConfigurationManager.AppSettings["TheDarkOwlLogger.Password"];
        /// <summary>
        /// Port of the built-in account; configured loggers take theirs from the settings file
        /// instead.
        /// </summary>
        const int cAPort = 587;
        /// <summary>
        /// Folder beside the logger assembly that holds every text and XML bug trace; each
        /// constructor calls CreateErrorFolder before it loads any settings.
        /// </summary>
        public const string ErrorFolder = "ErrorLogs";
        /// <summary>
        /// Suffix of a per-application settings file: statGetConfig reads &lt;assembly
        /// folder&gt;\&lt;Applicationame&gt;_config.hbt when the central file is not in use.
        /// </summary>
        public const string configfile = "_config.hbt";
        /// <summary>
        /// Central settings file that can hold one row per application, picked out by the value in
        /// the supDetails[0] column.
        /// </summary>
        public const string General_configfile = "BugTracking_config.hbt";
        /// <summary>
        /// Contact file with the Name and Email columns of ContactDetails; its first row supplies
        /// the sender's name and from address.
        /// </summary>
        public const string contactfile = "contact_config.hbt";
        /// <summary>
        /// Shared reader and writer for the .hbt table files. LoadContactSettings and the central
        /// branch of statGetConfig replace it with a fresh instance before use.
        /// </summary>
        internal static hydrobaseADO hbADO = new hydrobaseADO();

        /// <summary>
        /// Single XML log helper shared by every call of TakeTheExceptiontoXmlLog; each write reads
        /// the file into it, adds one record and saves it back.
        /// </summary>
        private static XmlErrorLog xmlError = new XmlErrorLog();

        /// <summary>
        /// Don't write any any value for this Property unless you are forced to from some 
        /// rare circumstances like when AutoConfSelf is set to false
        /// </summary>
        public static string[] supDetails = new string[7] {"_.Applicaion_Executed_BuTrace",
                                                                "mail_address_to",
                                                               "user_name", "password", "mail_server", 
                                                               "port", "mail_address_from"};
        /// <summary>
        /// Column names of the contact file in the order their values are read: position 0 becomes
        /// the sender's name and position 1 the from address.
        /// </summary>
        public static string[] ContactDetails = new string[2] { "Name", "Email" };
        /// <summary>
        /// Static copies of the instance flags, needed because the static loading and sending
        /// methods cannot see an instance. Every constructor overwrites pAutoconfSelf, so the last
        /// logger built decides whether ReportBugtoMail uses the built-in account.
        /// </summary>
        internal static bool pAutoconfSelf = false;
        internal bool AutoconfSelf;
        internal static bool pUseGeneralcontactInfo = false;
        internal bool UseGeneralcontactInfo;

        /// <summary>
        /// When true, statGetConfig reads the central BugTracking_config.hbt instead of the
        /// per-application file. Only the two constructors that take it as an argument set it to a
        /// chosen value.
        /// </summary>
        internal static bool pUseCentralBugTrakingFile = false;
        internal bool UseCentralBugTrakingFile;
        /// <summary>
        /// Writes and reads the text trace files for the TakeTheException2 overloads; reportbug
        /// makes its own FileHandler instead.
        /// </summary>
        private static FileHandler filehandler = new FileHandler();
        /// <summary>
        /// Exceptions whose exact type marks them as ignored; only the five-argument constructor
        /// sets it, and null means nothing is ignored.
        /// </summary>
        private static Exception[] ignoredexce;
        private static IOException ioexc = new IOException();
        private static UnauthorizedAccessException unauthexc = new UnauthorizedAccessException();
        private static InvalidOperationException invopException = new InvalidOperationException();
        private static System.Net.WebException webex = new System.Net.WebException();
        private static System.IO.DirectoryNotFoundException dirnotfndexc = new System.IO.DirectoryNotFoundException();
        private static System.Net.Sockets.SocketException sockexc = new System.Net.Sockets.SocketException();
        private static System.InvalidCastException invcastexc = new System.InvalidCastException();
        /// <summary>
        /// Application name used for settings file names and by ReportBugtoMail when it reloads the
        /// settings; the bool-only constructor reads whatever an earlier logger left here.
        /// </summary>
        public static string Applicationame;
        /// <summary>
        /// tMessage and MesgFrom are placed into the body of every mail ReportBugtoMail sends; a
        /// null value adds nothing to the concatenated text.
        /// </summary>
        public static string tMessage;    
        public static string MesgFrom;
        /// <summary>
        /// Current mail settings. Every send reads these static fields, so a value set through an
        /// instance property applies to all loggers until the next load of settings replaces it.
        /// </summary>
        internal static string tmailserver;
        internal static string tpassword;        
        internal static string tusername;        
        internal static string tmailaddress_from;
        internal static string tmailaddress_to;
        internal static string tSenders_name;
        /// <summary>
        /// Like the properties below, this reads and writes a shared static field, not per-instance
        /// state.
        /// </summary>
        public string Senders_name { get { return tSenders_name; } set { tSenders_name = value; } }
        /// <summary>
        /// Port for the configured server; a settings cell of "587" becomes 587 through
        /// Convert.ToInt32.
        /// </summary>
        private static int tport;

        public string mailserver
        {
            get { return tmailserver; }
            set { tmailserver = value; }
        }

        public int port
        {
            get { return tport; }
            set { tport = value; }
        }

        public string password
        {
            get { return tpassword; }
            set { tpassword = value; }
        }
        public string username
        {
            get { return tusername; }
            set { tusername = value; }
        }
        public string mailaddress_from
        {
            get { return tmailaddress_from; }
            set { tmailaddress_from = value; }
        }
        public string mailaddress_to
        {
            get { return tmailaddress_to; }
            set { tmailaddress_to = value; }
        }
        /// <summary>
        /// Confirmation box shown after a successful send; kept static and replaced on each report.
        /// </summary>
        private static timeLimitedMessageBox tMessageBox;
        /// <summary>
        /// Holds the last message built by ReportBugtoMail.
        /// </summary>
        public static MailMessage mailMsg;

        /// <summary>
        /// Initialize's TheDarkOwlLogger with the autoconfSelf mode on.
        /// It creates the error folder and loads the contact data from the
        /// contact_config.hbt file beside the program.
        /// </summary>
        public TheDarkOwlLogger()
        {
            // Contact and central files are off, so SaveConctactInfo does nothing for this logger.
            // No GetConfig call is made: with pAutoconfSelf set, the reload in ReportBugtoMail
            // fills in the built-in account when a report is sent.
            this.UseGeneralcontactInfo = false;
            this.UseCentralBugTrakingFile = false;
            CreateErrorFolder();
            AutoconfSelf = true;
            pAutoconfSelf = AutoconfSelf;
            // Reads the sender's name and from address from contact_config.hbt, first creating the
            // file with empty columns if it is not there yet.
            LoadContactSettings();
        }

        /// <summary>
        ///  Initialize's TheDarkOwlLogger with the autoconfSelf mode off and with the
        /// (Applicationname + "_config.hbt") file that holds it's mail address, username,
        /// password, mailserver and port.
        /// </summary>
        /// <param name="applicationname"></param>
        public TheDarkOwlLogger(string applicationname)
        {
            // A null name falls back to "TheDarkOwlLogger" for Applicationame, but GetConfig still
            // receives the original null, and statGetConfig does nothing for a null name with
            // auto-configuration off, so the mail settings stay as they were.
            if (applicationname != null)
            {
                Applicationame = applicationname;
            }
            else
            {
                Applicationame = "TheDarkOwlLogger";
            }
            // Auto-configuration is off, so the settings come from <name>_config.hbt; for "Editor"
            // that is Editor_config.hbt beside the assembly.
            AutoconfSelf = false;

            pAutoconfSelf = AutoconfSelf;
            // The folder is created before settings are read, so that any error reportbug logs
            // while loading has a folder to write into.
            CreateErrorFolder();
            GetConfig(applicationname);
            LoadContactSettings();
        }

        /// <summary>
        /// Initialize's TheDarkOwlLogger with the given autoconfSelf mode. The general
        /// contact file and the central bug tracking file are not used.
        /// </summary>
        /// <param name="autoconfSelf"></param>
        public TheDarkOwlLogger(bool autoconfSelf)
        {
            // The flag is mirrored into pAutoconfSelf, and the file options are reset to false for
            // every logger, since they are static.
            if (autoconfSelf == true)
            {
                AutoconfSelf = true;

            }
            else
            {
                AutoconfSelf = false;
            }
            pAutoconfSelf = AutoconfSelf;
            pUseGeneralcontactInfo = false;
            pUseCentralBugTrakingFile = false;
            UseGeneralcontactInfo = pUseGeneralcontactInfo;
            UseCentralBugTrakingFile = pUseCentralBugTrakingFile;
            CreateErrorFolder();
            // Uses the static Applicationame left by an earlier logger. If none was set it is
            // null: with auto-configuration off no settings are loaded, and with it on the
            // built-in account is used.
            GetConfig(Applicationame);
            LoadContactSettings();
        }

        /// <summary>
        /// Initialize's TheDarkOwlLogger choosing whether the general contact file
        /// (contact_config.hbt) and the central bug tracking file (BugTracking_config.hbt)
        /// are used to read the mail settings.
        /// </summary>
        /// <param name="autoconfSelf"></param>
        /// <param name="useGeneralContacfile"></param>
        /// <param name="useggeneralBugtrackfiles"></param>
        /// <param name="applicationanme"></param>
        public TheDarkOwlLogger(bool autoconfSelf, bool useGeneralContacfile, bool useggeneralBugtrackfiles, string applicationanme)
        {
            if (autoconfSelf == true)
            {
                AutoconfSelf = true;
            }
            else
            {
                AutoconfSelf = false;
            }
            // The contact and central flags go straight into the static fields that the loaders
            // read.
            pUseGeneralcontactInfo = useGeneralContacfile;
            pUseCentralBugTrakingFile = useggeneralBugtrackfiles;
            UseGeneralcontactInfo = pUseGeneralcontactInfo;
            Applicationame = applicationanme;

            CreateErrorFolder();
            // pAutoconfSelf is stored for later sends, but the two-argument GetConfig below goes
            // straight to the file-reading statGetConfig, so the built-in account is not chosen at
            // construction. A later ReportBugtoMail calls the one-argument statGetConfig, which
            // does switch to the built-in account if this flag is true.
            pAutoconfSelf = autoconfSelf;

            GetConfig(Applicationame, useggeneralBugtrackfiles);

            // Runs after GetConfig so that the sender's name and from address from the contact
            // file replace any from address read from the settings file.
            LoadContactSettings();
        }
        
        /// <summary>
        /// Same steps as the four-argument constructor, plus a list of exception instances whose
        /// types TakeTheExceptiontoXmlLog sends to the ignored log without prompting.
        /// </summary>
        public TheDarkOwlLogger(bool autoconfSelf, bool useGeneralContacfile, System.Boolean useggeneralBugtrackfiles, string applicationanme, Exception[] tignoredexc)
        {
            if (autoconfSelf == true)
            {
                AutoconfSelf = true;
            }
            else
            {
                AutoconfSelf = false;
            }
            // The ignored list is static, so it applies to every logger until another
            // five-argument constructor replaces it; only the XML path consults it.
            TheDarkOwlLogger.ignoredexce = tignoredexc;
            pUseGeneralcontactInfo = useGeneralContacfile;
            pUseCentralBugTrakingFile = useggeneralBugtrackfiles;
            UseGeneralcontactInfo = pUseGeneralcontactInfo;
            Applicationame = applicationanme;

            CreateErrorFolder();
            pAutoconfSelf = autoconfSelf;
            
            GetConfig(Applicationame, useggeneralBugtrackfiles);

            LoadContactSettings();
        }
        
        /// <summary>
        /// Reads row 0 of contact_config.hbt into tSenders_name and tmailaddress_from. It is called
        /// from the constructors, from statGetConfig and after SaveConctactInfo. Whenever the file
        /// yields a table, the from address is replaced, so it must run after any settings read
        /// that should lose to the contact file.
        /// </summary>
        public static void LoadContactSettings()
        {
            try
            {
                // A fresh instance replaces the shared one, so any state another caller left in
                // hbADO is dropped.
                hbADO = new hydrobaseADO();
                DataSet contSet = new DataSet();

                // The assembly's Location is a local path; its directory is the library's
                // folder. The same expression is used for every file this class
                // touches, so all of them live beside the logger's assembly.
                if (!System.IO.File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" +
                                           contactfile))
                {
                    // A missing file is created with the Name and Email columns, so the attach
                    // below has a file to read.
                    hbADO.TableCreation(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" +
                        contactfile, ContactDetails, "  ");
                }
                hbADO.AttachDataBaseinDataSet(contSet, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + contactfile);

                if (contSet != null && contSet.Tables.Count > 0 && contSet.Tables[0] != null && contSet.Tables[0].Columns != null)
                {
                    // Both values are cleared before row 0 is read. If the table has no rows,
                    // Rows[0] throws after this point, leaving the from address and name null, and
                    // the catch hands the error to reportbug.
                    tmailaddress_from = null;
                    tSenders_name = null;

                    // Values are taken by position, in ContactDetails order, not by column name.
                    object[] row = contSet.Tables[0].Rows[0].ItemArray;
                    if (row != null)
                    {
                        tSenders_name= Convert.ToString(row[0]);
                        tmailaddress_from = Convert.ToString(row[1]); 
                    }
                }
            }
            catch (StackOverflowException) { }
            catch (Exception er) { TheDarkOwlLogger.reportbug(er); }
        }

        /// <summary>
        /// Instance wrapper around the static loader, with its own catch.
        /// </summary>
        public void LoadContactSettings2()
        {
            try
            {
                LoadContactSettings();
            }
            catch (StackOverflowException) { }
            catch (Exception exc) { reportbug(exc); }
        }
        
        /// <summary>
        /// Creates ErrorLogs beside the assembly when it is missing; Directory.CreateDirectory also
        /// succeeds on an existing folder, so the check only skips the call.
        /// </summary>
        public static void CreateErrorFolder()
        {
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder);
                }
            }
            catch (Exception ex) { reportbug(ex); }
        }

        /// <summary>
        /// Fills the mail fields from a settings table. Without the central file it reads the first
        /// row of &lt;Applicationame&gt;_config.hbt, built from the static field rather than the
        /// parameter; with it, it looks up the applicationname row in BugTracking_config.hbt. When
        /// pUseGeneralcontactInfo is set, the from address and sender name come from the contact
        /// file through LoadContactSettings instead of the settings row. Any error goes to
        /// reportbug and leaves the fields read so far in place.
        /// </summary>
        public static void statGetConfig(string applicationname, bool usingcentralbugtrackingfile)
        {
            try
            {
                DataSet ds = new DataSet();
                // Columns are found by name: IndexOf returns -1 for a column the table lacks, and
                // rows[-1] then throws IndexOutOfRangeException into the catch.
                int index;
                if (usingcentralbugtrackingfile == false)
                {
                    hbADO.AttachDataBaseinDataSet(ds, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + Applicationame + configfile);
                    if (pUseGeneralcontactInfo == false)
                    {
                        DataRowCollection rCollection = ds.Tables[0].Rows;

                        if (rCollection != null && rCollection.Count > 0)
                        {
                            object[] rows = rCollection[0].ItemArray;

                            // Entries 1 to 6 of supDetails map to recipient, login name, password,
                            // server, port and from address. A port cell of "587" is converted to
                            // 587; an empty cell makes Convert.ToInt32 throw a FormatException,
                            // ending the read before the from address.
                            index = ds.Tables[0].Columns.IndexOf(supDetails[1]);
                            tmailaddress_to = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[2]);
                            tusername = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[3]);
                            tpassword = Convert.ToString(rows[index]);
                            
                            index = ds.Tables[0].Columns.IndexOf(supDetails[4]);
                            tmailserver = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[5]);
                            tport = Convert.ToInt32(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[6]);
                            tmailaddress_from = Convert.ToString(rows[index]);

                        }
                    }
                    else
                    {
                        // The contact file is made to exist here; the server settings still come
                        // from row 0 of the per-application table, without its from address.
                        DataSet contSet = new DataSet();
                        if (!System.IO.File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + contactfile))
                        {
                            hbADO.TableCreation(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + contactfile, ContactDetails, "  ");
                        }
                        hbADO.AttachDataBaseinDataSet(contSet, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + contactfile);
                        
                        DataRowCollection rCollection = ds.Tables[0].Rows;

                        if (rCollection != null && rCollection.Count > 0)
                        {
                            object[] rows = rCollection[0].ItemArray;

                            index = ds.Tables[0].Columns.IndexOf(supDetails[1]);
                            tmailaddress_to = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[2]);
                            tusername = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[3]);
                            tpassword = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[4]);
                            tmailserver = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[5]);
                            tport = Convert.ToInt32(rows[index]);

                            // The from address and sender name are taken from the contact file
                            // instead.
                            LoadContactSettings();

                        }
                    }
                }
                else
                {
                    // The central file is read with a fresh hbADO.
                    hbADO = new hydrobaseADO();
                    hbADO.AttachDataBaseinDataSet(ds, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + General_configfile);
                    if (pUseGeneralcontactInfo == false)
                    {
                        // Search2 is given the key column supDetails[0], the application name and
                        // the table name BugTracking_config, which is the file name without its
                        // extension; the first returned row supplies the settings.
                        DataRowCollection rCollection = hbADO.Search2(ds, supDetails[0],applicationname, Path.GetFileNameWithoutExtension(General_configfile), 0);

                        if (rCollection != null && rCollection.Count > 0)
                        {
                            object[] rows = rCollection[0].ItemArray;

                            index = ds.Tables[0].Columns.IndexOf(supDetails[1]);
                            tmailaddress_to = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[2]);
                            tusername = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[3]);
                            tpassword = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[4]);
                            tmailserver = Convert.ToString(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[5]);
                            tport = Convert.ToInt32(rows[index]);

                            index = ds.Tables[0].Columns.IndexOf(supDetails[6]);
                            tmailaddress_from = Convert.ToString(rows[index]);
                        }
                    }
                    else
                    {
                        if (!System.IO.File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + contactfile))
                        {
                            hbADO.TableCreation(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + contactfile, ContactDetails, "  ");
                        }
                        // With the general contact file, only the contact details are loaded here;
                        // the server settings come from the second lookup below.
                        LoadContactSettings();
                    }
                    // The central file is attached again, then once more into a new DataSet, and a
                    // second Search2 uses that table's own name. Its match overwrites recipient,
                    // login name, password, server and port from the first lookup but leaves the
                    // from address alone; a null application name skips this lookup.
                    hbADO.AttachDataBaseinDataSet(ds, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + General_configfile);
                    DataSet dss = new DataSet();
                    if (ds != null)
                    {
                        if (applicationname != null)
                        {
                            ds = new DataSet();
                            hbADO.AttachDataBaseinDataSet(ds, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + General_configfile);

                            DataRowCollection rCollection = hbADO.Search2(ds, supDetails[0], applicationname, ds.Tables[0].TableName, 0);

                            if (rCollection != null && rCollection.Count > 0)
                            {
                                object[] rows = rCollection[0].ItemArray;

                                index = ds.Tables[0].Columns.IndexOf(supDetails[1]);
                                tmailaddress_to = Convert.ToString(rows[index]);

                                index = ds.Tables[0].Columns.IndexOf(supDetails[2]);
                                tusername = Convert.ToString(rows[index]);

                                index = ds.Tables[0].Columns.IndexOf(supDetails[3]);
                                tpassword = Convert.ToString(rows[index]);

                                index = ds.Tables[0].Columns.IndexOf(supDetails[4]);
                                tmailserver = Convert.ToString(rows[index]);

                                index = ds.Tables[0].Columns.IndexOf(supDetails[5]);
                                tport = Convert.ToInt32(rows[index]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { reportbug(ex); }
        }

        /// <summary>
        /// Both GetConfig overloads forward to the static loaders, so they change the shared
        /// settings of every logger.
        /// </summary>
        public void GetConfig(string applicationname, bool usingcentralbugtrackingfile)
        {
            statGetConfig(applicationname, usingcentralbugtrackingfile);
        }
        public void GetConfig(string applicationname)
        {
            statGetConfig(applicationname);
        }
        /// <summary>
        /// Chooses where the mail settings come from. With auto-configuration off and a name given,
        /// it loads the contact file and then the settings file, central or not according to
        /// pUseCentralBugTrakingFile. With auto-configuration on it copies the built-in account
        /// into the mail fields, whatever any file held. With it off and a null name nothing
        /// changes.
        /// </summary>
        public static void statGetConfig(string applicationname)
        {
            try
            {
                if (pAutoconfSelf == false && applicationname != null)
                {
                    DataSet set = new DataSet("eggrafi");
                    // The contact file is read first; when the settings row includes a from
                    // address, the two-argument loader then replaces it.
                    LoadContactSettings();
                    statGetConfig(applicationname, pUseCentralBugTrakingFile);
                }
                else
                {
                    if (pAutoconfSelf == true)
                    {
                        tusername = cAusername;
                        tpassword = cAPassword;
                        tmailserver = cgmail_srv;
                        tport = cAPort;
                        tmailaddress_to = csupp_email;
                        tmailaddress_from = cAusername;
                    }
                }
            }
            catch (Exception ex) { reportbug(ex); }
        }

        /// <summary>
        /// Writes the sender's name and from address into row 0 of contact_config.hbt, only for a
        /// logger whose UseGeneralcontactInfo is true; for other loggers it does nothing.
        /// </summary>
        public void SaveConctactInfo()
        {
            try
            {
                if (UseGeneralcontactInfo == true)
                {
                    DataSet contSet = new DataSet();
                    hbADO.AttachDataBaseinDataSet(ref contSet, Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + contactfile);
                    // DataRow.ItemArray returns a copy, so the changed array must be assigned back
                    // for the row to change; position 0 is Name and 1 is Email, as in
                    // ContactDetails.
                    object[] row = contSet.Tables[0].Rows[0].ItemArray;
                    row[0] = Senders_name;
                    row[1] = mailaddress_from;
                    contSet.Tables[0].Rows[0].ItemArray = row;
                    // After saving, the file is read back so the static fields match what was
                    // stored.
                    hbADO.SaveTable(contSet, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + contactfile, 0, "  ");
                    LoadContactSettings();
                }
            }
            catch (Exception exp) { TheDarkOwlLogger.reportbug(exp); }
        }

        /// <summary>
        /// Logs the exception in the application's bug trace text file in the
        /// ErrorLogs folder and offers to mail the bug report.
        /// </summary>
        /// <param name="e">Exception that happened in the program</param>
        /// <param name="IsRuningFromTheApp">As the programmer name/the application 
        /// referred the bug file should be named</param>
        /// <param name="RuningVersionApp">Runing version app under which the 
        /// exception happened</param>
        public void TakeTheException2(Exception e, string IsRuningFromTheApp, string RuningVersionApp)
        {
            // res is read only after a mail attempt assigns it, and only a positive value, meaning
            // the mail was sent, shows the confirmation box.
            int res;
            Random rnd = new Random();
            res = rnd.Next();
            
            string filep;
            IOException ioexc = new IOException();
            UnauthorizedAccessException unauthexc = new UnauthorizedAccessException();
            InvalidOperationException invopException = new InvalidOperationException();
            WebException webex = new WebException();
            DirectoryNotFoundException dirnotfndexc = new DirectoryNotFoundException();
            System.Net.Sockets.SocketException sockexc = new System.Net.Sockets.SocketException();

            // Exact type comparison: an IOException, InvalidOperationException, WebException,
            // UnauthorizedAccessException, DirectoryNotFoundException or SocketException is not
            // logged at all, and all but IOException are shown to the user. Subclasses do not
            // match, so a FileNotFoundException, derived from IOException, is logged like any
            // other exception.
            if (e.GetType() == ioexc.GetType() || e.GetType() == invopException.GetType() || e.GetType() == webex.GetType() || e.GetType() == unauthexc.GetType() || e.GetType() == dirnotfndexc.GetType() || e.GetType() == sockexc.GetType())
            {
                if (e.GetType() != ioexc.GetType())
                {
                    MessageBox.Show(e.Message);
                }
            }
            else
            {
                // No trace file yet for this application: the entry becomes the whole file, e.g.
                // ErrorLogs\Editor_BugTrace.txt for the name "Editor", and the user is asked
                // whether to mail it.
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" + IsRuningFromTheApp + "_" + Error_File2) !=
                                true)
                {
                    filep = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" +
                                IsRuningFromTheApp + "_" + Error_File2;
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(System.DateTime.Now.ToLongDateString() + " -" + DateTime.Now.ToShortTimeString());
                    sb.AppendLine("Application Name: " + IsRuningFromTheApp);
                    sb.AppendLine("Application Vsersion: " + RuningVersionApp);
                    sb.AppendLine("Runing on " + System.Environment.NewLine);
                    sb.AppendLine("OS: " + System.Environment.OSVersion.VersionString + System.Environment.NewLine);
                    sb.AppendLine("Exception / Bug:" + System.Environment.NewLine);
                    sb.AppendLine(e.ToString());
                    string entrytext = sb.ToString();
                    // The entry is saved before the question, so the log is kept even when the
                    // user declines.
                    filehandler.SaveExceptioninfo(filep, entrytext);

                    // Mailing happens only when the time-limited box returns OK; any other result
                    // keeps the log local.
                    timeLimitedMessageBox askBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "Do you want the bug report to be sent?", "OK");

                    if (askBox.ShowDialog() == DialogResult.OK)
                    {
                         res = ReportBug2Mail(IsRuningFromTheApp, filep);
                    
                        tMessageBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "an Exception happened, it's info e-mailed to it's programmer.", "OK");
                    
                        // ReportBugtoMail returns 1 when the mail was handed to the server, 0 when
                        // no server is set and -1 on failure, so the confirmation appears only for
                        // 1.
                        if (res > 0)
                        {
                            tMessageBox.Show();
                        }
                    }
                }
                else
                {
                    filep = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" +
                                IsRuningFromTheApp + "_" + Error_File2;
                    string logtext = null;
                    // An existing file is read whole, and the new entry, starting with a dashed
                    // separator line, is appended to it.
                    logtext = filehandler.ReadBugTrackingTextFile(filep);
                    StringBuilder sb = new StringBuilder();
                    StringBuilder sb1 = new StringBuilder();
                    sb.Append(logtext);
                    sb1.AppendLine("\n-----------------------------------------------------");
                    sb1.AppendLine(System.DateTime.Now.ToLongDateString() + " -" + DateTime.Now.ToShortTimeString());
                    sb1.AppendLine("Application Name: " + IsRuningFromTheApp);
                    sb1.AppendLine("Application Vsersion: " + RuningVersionApp);
                    sb1.AppendLine("Runing on " + System.Environment.NewLine);
                    sb1.AppendLine("OS: " + System.Environment.OSVersion.VersionString + System.Environment.NewLine);
                    sb1.AppendLine("Exception / Bug:" + System.Environment.NewLine);
                    sb1.AppendLine(e.ToString());
                    logtext = sb.ToString();
                    // The entry's time is printed to the minute, so the same exception text logged
                    // twice within one minute is found in the file and the second call neither
                    // writes nor asks. A call in a later minute gives a different entry and is
                    // recorded.
                    if (logtext.Contains(sb1.ToString()) == false)
                    {
                        sb.AppendLine(sb1.ToString());
                        logtext = logtext + sb1.ToString();
                        // The full text, old entries plus the new one, is passed to
                        // SaveExceptioninfo.
                        filehandler.SaveExceptioninfo(filep, logtext);
                        timeLimitedMessageBox askBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "Do you want the bug report to be sent?", "OK");

                        if (askBox.ShowDialog() == DialogResult.OK)
                        {
                            res = ReportBugtoMail(IsRuningFromTheApp, filep);

                            tMessageBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "an Exception happened, it's info e-mailed to it's programmer.", "OK");
                            if (res > 0)
                            {
                                tMessageBox.Show();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs the exception in the application's bug trace text file in the
        /// ErrorLogs folder and, unless told otherwise, offers to mail the bug report.
        /// </summary>
        /// <param name="e">Exception that happened in the program</param>
        /// <param name="IsRuningFromTheApp">As the programmer name/the application 
        /// referred the bug file should be named</param>
        /// <param name="RuningVersionApp">Runing version app under which the 
        /// exception happened</param>
        /// <param name="hidemsgandDonothing">if set to true it just logs the bug in the bugtrack file.</param>
        /// <param name="delbugtrack">when is set to true the bugtrack file is deleted afterwards.</param>
        public void TakeTheException2(Exception e, string IsRuningFromTheApp, string RuningVersionApp, bool hidemsgandDonothing, bool delbugtrack)
        {
            int res;
            Random rnd = new Random();
            res = rnd.Next();
            
            string filep;
            IOException ioexc = new IOException();
            UnauthorizedAccessException unauthexc = new UnauthorizedAccessException();
            InvalidOperationException invopException = new InvalidOperationException();
            WebException webex = new WebException();
            DirectoryNotFoundException dirnotfndexc = new DirectoryNotFoundException();
            System.Net.Sockets.SocketException sockexc = new System.Net.Sockets.SocketException();

            // Same exact-type filter as the three-argument overload: these types are shown or
            // skipped, never written.
            if (e.GetType() == ioexc.GetType() || e.GetType() == invopException.GetType() || e.GetType() == webex.GetType() || e.GetType() == unauthexc.GetType() || e.GetType() == dirnotfndexc.GetType() || e.GetType() == sockexc.GetType())
            {
                if (e.GetType() != ioexc.GetType())
                {
                    MessageBox.Show(e.Message);
                }
            }
            else
            {
                if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" + IsRuningFromTheApp + "_" + Error_File2) !=
                                true)
                {
                    filep = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" +
                                IsRuningFromTheApp + "_" + Error_File2;
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(System.DateTime.Now.ToLongDateString() + " -" + DateTime.Now.ToShortTimeString());
                    sb.AppendLine("Application Name: " + IsRuningFromTheApp);
                    sb.AppendLine("Application Vsersion: " + RuningVersionApp);
                    sb.AppendLine("Runing on " + System.Environment.NewLine);
                    sb.AppendLine("OS: " + System.Environment.OSVersion.VersionString + System.Environment.NewLine);
                    sb.AppendLine("Exception / Bug:" + System.Environment.NewLine);
                    sb.AppendLine(e.ToString());
                    string entrytext = sb.ToString();
                    filehandler.SaveExceptioninfo(filep, entrytext);

                    // With hidemsgandDonothing true the entry is only written; no question is
                    // asked and nothing is mailed.
                    if(hidemsgandDonothing == false)
                    {
                        timeLimitedMessageBox askBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "Do you want the bug report to be sent?", "OK");
                        if (askBox.ShowDialog() == DialogResult.OK)
                        {
                            res = ReportBugtoMail(IsRuningFromTheApp, filep);
                        
                            tMessageBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "an Exception happened, it's info e-mailed to it's programmer.", "OK");
                        
                            if (res > 0)
                            {
                                tMessageBox.Show();
                            }
                        }
                    }
                    // Deletion comes after any mailing; ReportBugtoMail disposes its attachment
                    // before returning, so the file is no longer held open when it is removed. The
                    // next exception then starts a new file.
                    if (delbugtrack == true)
                    {
                        if (File.Exists(filep))
                        {
                            File.Delete(filep);
                        }
                    }
                }
                else
                {
                    // Unlike the three-argument overload, this branch appends without checking for
                    // a duplicate entry, so repeated identical calls each add a block.
                    filep = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" +
                                IsRuningFromTheApp + "_" + Error_File2;
                    string logtext = null;

                    logtext = filehandler.ReadBugTrackingTextFile(filep);
                    StringBuilder sb = new StringBuilder();
                    StringBuilder sb1 = new StringBuilder();
                    sb.Append(logtext);
                    sb1.AppendLine("\n-----------------------------------------------------");
                    sb1.AppendLine(System.DateTime.Now.ToLongDateString() + " -" + DateTime.Now.ToShortTimeString());
                    sb1.AppendLine("Application Name: " + IsRuningFromTheApp);
                    sb1.AppendLine("Application Vsersion: " + RuningVersionApp);
                    sb1.AppendLine("Runing on " + System.Environment.NewLine);
                    sb1.AppendLine("OS: " + System.Environment.OSVersion.VersionString + System.Environment.NewLine);
                    sb1.AppendLine("Exception / Bug:" + System.Environment.NewLine);
                    sb1.AppendLine(e.ToString());
                    logtext = sb.ToString();
                    logtext = logtext + sb1.ToString();
                    filehandler.SaveExceptioninfo(filep, logtext);

                    if(hidemsgandDonothing == false)
                    {
                        // This branch asks with a plain OK/Cancel MessageBox instead of the
                        // time-limited box, so it waits until the user answers.
                        if (MessageBox.Show("Do you want the bug report to be sent?", IsRuningFromTheApp, MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            res = ReportBugtoMail(IsRuningFromTheApp, filep);
                        
                            tMessageBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "an Exception happened, it's info e-mailed to it's programmer.", "OK");
                            
                            if (res > 0)
                            {
                                tMessageBox.Show();
                            }
                        }
                    }
                    if (delbugtrack == true)
                    {
                        if (File.Exists(filep))
                        {
                            File.Delete(filep);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Instance entry point for the XML log; errors escaping the static writer are passed to
        /// reportbug.
        /// </summary>
        public void TakeTheException2XmlLog(Exception e, string IsRuningFromTheApp, string RuningVersionApp)
        {
            try
            {
                TakeTheExceptiontoXmlLog(e,IsRuningFromTheApp, RuningVersionApp);
            }
            catch (Exception exc)
            {
                TheDarkOwlLogger.reportbug(exc);
            }
        }

        /// <summary>
        /// Checks if the excption that has to be logged 
        /// is ignored by The Programmer
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static bool CheckIfExceptionmustbeIgnored(Exception e)
        {
            // Returns true when the exact type of e equals the type of any exception in
            // ignoredexce; a derived type does not count. With no list, or a null e, the answer is
            // false. If the check itself throws, for example on a null entry in the list, the
            // error is reported and true is returned, so the exception goes to the ignored log.
            try
            {
                if (ignoredexce == null) return false;

                if (e != null)
                {
                    foreach (Exception exce in ignoredexce)
                    {
                        if (e.GetType() == exce.GetType())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception exc) { reportbug(exc); return true; }
        }

        /// <summary>
        /// Writes one XML record of fifteen values: application name and version, date, time,
        /// machine, user, OS text and platform, then the exception's message, source, stack trace,
        /// target method, help link, full text and Data values. Ignored types go to
        /// Logs\Ingored_errors.xml with no prompt; other exceptions go to
        /// ErrorLogs\&lt;app&gt;_BugTrace.xml, after which the user is asked whether to mail that
        /// file. XmlErrorLog.Cells must have at least fifteen entries for the indexes used.
        /// </summary>
        public static void TakeTheExceptiontoXmlLog(Exception e, string IsRuningFromTheApp, string RuningVersionApp)
        {
            try
            {
                FormatException formatexc = new FormatException();

                System.Security.Cryptography.CryptographicException cryptogrEX = new System.Security.Cryptography.CryptographicException();

                if (CheckIfExceptionmustbeIgnored(e) == true)
                {
                    // CreateErrLog runs before every write to the ignored log, whether or not the
                    // file exists; the application log calls it only when its file is missing.
                    xmlError.CreateErrLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\\Logs\" +
                                             Ignored_erros_file + ".xml");
                    object[] values = new object[XmlErrorLog.Cells.Length];

                    values[0] = IsRuningFromTheApp;
                    values[1] = RuningVersionApp;
                    values[2] = DateTime.Now.ToLongDateString();
                    values[3] = DateTime.Now.ToLongTimeString();
                    values[4] = Environment.MachineName;
                    values[5] = Environment.UserName;
                    values[6] = Environment.OSVersion.ToString();
                    values[7] = Environment.OSVersion.Platform.ToString();

                    values[8] = e.Message;
                    values[9] = e.Source;
                    values[10] = e.StackTrace;

                    // TargetSite is null for an exception that was never thrown, so ToString on it
                    // throws and the outer catch sends the error to reportbug without writing a
                    // record.
                    values[11] = e.TargetSite.ToString();
                    values[12] = e.HelpLink;
                    values[13] = e.ToString();
                    // The values kept in the exception's Data are stored, separated by commas.
                    values[14] = string.Join(", ", new System.Collections.ArrayList(e.Data.Values).ToArray());

                    xmlError.ReadErrorLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\\Logs\" +
                                             Ignored_erros_file + ".xml");
                    xmlError.AddErrorLogRecord(values);
                    xmlError.SaveErrorLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\\Logs\" +
                                             Ignored_erros_file + ".xml");
                }
                else if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" + IsRuningFromTheApp + "_" + Error_File + ".xml") !=
                                true)
                {
                    // First record for this application: the log is created, read back, given the
                    // record and saved.
                    string filep = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" +
                                IsRuningFromTheApp + "_" + Error_File + ".xml";


                    xmlError.CreateErrLog(filep);

                    object[] values = new object[XmlErrorLog.Cells.Length];

                    values[0] = IsRuningFromTheApp;
                    values[1] = RuningVersionApp;
                    values[2] = DateTime.Now.ToLongDateString();
                    values[3] = DateTime.Now.ToLongTimeString();
                    values[4] = Environment.MachineName;
                    values[5] = Environment.UserName;
                    values[6] = Environment.OSVersion.ToString();
                    values[7] = Environment.OSVersion.Platform.ToString();

                    values[8] = e.Message;
                    values[9] = e.Source;
                    values[10] = e.StackTrace;
                    values[11] = e.TargetSite.ToString();
                    values[12] = e.HelpLink;
                    values[13] = e.ToString();
                    values[14] = string.Join(", ", new System.Collections.ArrayList(e.Data.Values).ToArray());

                    xmlError.ReadErrorLog(filep);
                    xmlError.AddErrorLogRecord(values);
                    xmlError.SaveErrorLog(filep);
                    timeLimitedMessageBox askBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "Do you want the bug report to be sent?", "OK");
                    if (askBox.ShowDialog() == DialogResult.OK)
                    {
                        int resInt = ReportBugtoMail(IsRuningFromTheApp, filep);

                        // Only this branch adds the exception's full text to the confirmation
                        // message.
                        tMessageBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "an Exception happened, it's info e-mailed to it's programmer." + Environment.NewLine + e.ToString(), "OK");

                        if (resInt > 0)
                        {
                            tMessageBox.Show();
                        }
                    }
                }
                else
                {
                    // Existing log: the record is appended to the records ReadErrorLog loads, then
                    // the whole file is saved.
                    string filep = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" + IsRuningFromTheApp + "_" + Error_File + ".xml";
                    object[] values = new object[XmlErrorLog.Cells.Length];
                    values[0] = IsRuningFromTheApp;
                    values[1] = RuningVersionApp;
                    values[2] = DateTime.Now.ToLongDateString();
                    values[3] = DateTime.Now.ToLongTimeString();
                    values[4] = Environment.MachineName;
                    values[5] = Environment.UserName;
                    values[6] = Environment.OSVersion.ToString();
                    values[7] = Environment.OSVersion.Platform.ToString();

                    values[8] = e.Message;
                    values[9] = e.Source;
                    values[10] = e.StackTrace;
                    values[11] = e.TargetSite.ToString();
                    values[12] = e.HelpLink;
                    values[13] = e.ToString();
                    values[14] = string.Join(", ", new System.Collections.ArrayList(e.Data.Values).ToArray());

                    xmlError.ReadErrorLog(filep);
                    xmlError.AddErrorLogRecord(values);
                    xmlError.SaveErrorLog(filep);

                    timeLimitedMessageBox askBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "Do you want the bug report to be sent?", "OK");
                    if (askBox.ShowDialog() == DialogResult.OK)
                    {
                        int resInt = ReportBugtoMail(IsRuningFromTheApp, filep);

                        tMessageBox = new timeLimitedMessageBox(6000, IsRuningFromTheApp, "an Exception happened, it's info e-mailed to it's programmer.", "OK");

                        if (resInt > 0)
                        {
                            tMessageBox.Show();
                        }
                    }
                }
            }
            catch (Exception exc) { TheDarkOwlLogger.reportbug(exc); }
        }

        /// <summary>
        /// Returns this assembly's four-part version for mail subjects and for the entries
        /// reportbug writes, or null after reporting a failure.
        /// </summary>
        public static string GetTheDarkOwlLoggerVersion()
        {
            try
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception ex) { reportbug(ex);  return null; }
        }

        /// <summary>
        /// Sends the file at fileName as an attachment using the shared mail fields, first
        /// refreshing them through statGetConfig for the static Applicationame. Returns 1 once
        /// SmtpClient.Send completes, 0 when no server is set, and -1 when anything throws, such as
        /// a null or malformed address, a file that cannot be attached or a refused login. Callers
        /// treat only a positive result as sent.
        /// </summary>
        public static int ReportBugtoMail(string Applicationname, string fileName)
        {
            Attachment data = null;
            try
            {
                // With pAutoconfSelf true this replaces any configured values with the built-in
                // account just before sending.
                TheDarkOwlLogger.statGetConfig(Applicationame);

                int res = 0;
                MsgDialog msgdlg = new MsgDialog();

                data = new Attachment(fileName);

                // MailAddress throws on a null or badly formed string, which ends in the -1
                // return.
                MailAddress from = new MailAddress(TheDarkOwlLogger.tmailaddress_from);
                MailAddress to = new MailAddress(TheDarkOwlLogger.tmailaddress_to);

                mailMsg = new MailMessage(from, to);
                msgdlg.Show();
                string mserver = null;
                mailMsg.ReplyTo = new MailAddress(TheDarkOwlLogger.tmailaddress_from);
                // The subject joins the logger version and the host program's product name and
                // version, the last two with no separator between them.
                mailMsg.Subject = "[TheDarkOwlLogger: TheDarkOwlLogger Vers: ] " + GetTheDarkOwlLoggerVersion() + " " + Application.ProductName + Application.ProductVersion;
                mailMsg.Attachments.Add(data);
                mailMsg.Body = "This E-mail is from " + TheDarkOwlLogger.MesgFrom + "\n" + TheDarkOwlLogger.tMessage;
                mailMsg.BodyEncoding = Encoding.UTF8;

                NetworkCredential ncrd = new NetworkCredential();
                ncrd.UserName = TheDarkOwlLogger.tusername;
                ncrd.Password = TheDarkOwlLogger.tpassword;

                mserver = TheDarkOwlLogger.tmailserver;
                // A null server means nothing is sent and 0 is returned; the finally still
                // releases the attachment.
                if (mserver != null)
                {
                    SmtpClient mclient = new SmtpClient(TheDarkOwlLogger.tmailserver);
                    mclient.Port = TheDarkOwlLogger.tport;
                    // With EnableSsl on port 587, SmtpClient upgrades the connection with STARTTLS
                    // before sending the credentials.
                    mclient.EnableSsl = true;
                    mclient.Credentials = ncrd;
                    mclient.Send(mailMsg);
                    // Dispose closes the file handle the attachment holds on the log; the finally
                    // below releases it when the mail is not sent.
                    data.Dispose();
                    res = 1;
                }
                return res;
            }
            catch (Exception ex) { reportbug(ex); return -1; }
            finally { if (data != null) data.Dispose(); }
        }

        /// <summary>
        /// Instance wrapper that returns the result of ReportBugtoMail, or -1 if the call itself
        /// throws.
        /// </summary>
        public int ReportBug2Mail(string applicationname, string fileName)
        {
            try
            {
                int res = ReportBugtoMail(applicationname, fileName);
                return res;
            }
            catch (Exception ex)
            {
                reportbug(ex); 
                return -1; 
            }
        }

        /// <summary>
        /// Handles failures inside the logger. It writes to
        /// ErrorLogs\TheDarkOwlLogger_BugTrace.txt, using a local name that hides the static
        /// Applicationame, and mails that file with the built-in account rather than the configured
        /// one. It never calls itself: its own errors are shown in a message box and swallowed, so
        /// a failing log or send cannot recurse.
        /// </summary>
        internal static void reportbug(Exception e)
        {
            try
            {
                string filep;
                string Applicationame = "TheDarkOwlLogger";
                string RuningVersionApp = GetTheDarkOwlLoggerVersion();
                string logtext = null, entrytext;

                FileHandler filehandler = new FileHandler();
                ArgumentNullException argexc = new ArgumentNullException();
                IOException ioexc = new IOException();
                UnauthorizedAccessException unauthexc = new UnauthorizedAccessException();
                InvalidOperationException invopException = new InvalidOperationException();
                WebException webex = new WebException();
                DirectoryNotFoundException dirnotfndexc = new DirectoryNotFoundException();
                System.Net.Sockets.SocketException sockexc = new System.Net.Sockets.SocketException();

                NullReferenceException nullexce = new NullReferenceException();

                // Exact-type list, wider than the one in TakeTheException2: ArgumentNullException
                // and NullReferenceException are also dropped here, and none of these types is
                // shown to the user.
                if (e.GetType() == ioexc.GetType() || e.GetType() == invopException.GetType() || e.GetType() == webex.GetType() || e.GetType() == unauthexc.GetType() || e.GetType() == dirnotfndexc.GetType() || e.GetType() == sockexc.GetType() || e.GetType() == argexc.GetType() || e.GetType() == nullexce.GetType())
                {
                }
                else
                {

                    // The file name is a literal that matches Error_File2, so the logger's own
                    // trace follows the same naming as application traces.
                    if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" + Applicationame + "_BugTrace.txt") !=
                                true)
                    {
                        filep = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" + Applicationame + "_BugTrace.txt";
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(System.DateTime.Now.ToLongDateString() + " -" + DateTime.Now.ToShortTimeString());
                        sb.AppendLine("Application Name: " + Applicationame);
                        sb.AppendLine("Application Vsersion: " + RuningVersionApp);
                        sb.AppendLine("Runing on " + System.Environment.NewLine);
                        sb.AppendLine("OS: " + System.Environment.OSVersion.VersionString + System.Environment.NewLine);
                        sb.AppendLine("Exception / Bug:" + System.Environment.NewLine);
                        sb.AppendLine(e.ToString());
                        entrytext = sb.ToString();
                        filehandler.SaveExceptioninfo(filep, entrytext);
                    }
                    else
                    {
                        // Each later error is appended after a dashed separator, with no duplicate
                        // check.
                        filep = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + ErrorFolder + @"\" + Applicationame + "_BugTrace.txt";
                        logtext = filehandler.ReadBugTrackingTextFile(filep);
                        StringBuilder sb = new StringBuilder();
                        StringBuilder sb1 = new StringBuilder();
                        sb.Append(logtext);
                        sb1.AppendLine("\n-----------------------------------------------------");
                        sb1.AppendLine(System.DateTime.Now.ToLongDateString() + " -" + DateTime.Now.ToShortTimeString());
                        sb1.AppendLine("Application Name: " + Applicationame);
                        sb1.AppendLine("Application Vsersion: " + RuningVersionApp);
                        sb1.AppendLine("Runing on " + System.Environment.NewLine);
                        sb1.AppendLine("OS: " + System.Environment.OSVersion.VersionString + System.Environment.NewLine);
                        sb1.AppendLine("Exception / Bug:" + System.Environment.NewLine);
                        sb1.AppendLine(e.ToString());
                        logtext = sb.ToString();
                        logtext = logtext + sb1.ToString();
                        filehandler.SaveExceptioninfo(filep, logtext);
                    }
                    // The question is asked after the entry is written, whichever branch ran.
                    timeLimitedMessageBox tMessageBox = new timeLimitedMessageBox(6000, Applicationame, "Do you want the bug report to be sent?", "OK");
                    if (tMessageBox.ShowDialog() == DialogResult.OK)
                    {
                        // The attachment path is rebuilt from ErrorFolder and the local name,
                        // pointing at the file just written.
                        Attachment data = new Attachment(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + TheDarkOwlLogger.ErrorFolder + @"\" + Applicationame + "_BugTrace.txt");

                        MailAddress from = new MailAddress(cAusername);
                        MailAddress to = new MailAddress(csupp_email);

                        MailMessage msg = new MailMessage(from, to);
                        string mserver = null;
                        // The logger's version appears twice in the subject, once after the
                        // bracket and once after the name.
                        msg.Subject = "[TheDarkOwlLogger: TheDarkOwlLogger Vers: ] " + GetTheDarkOwlLoggerVersion() + " " + Applicationame + GetTheDarkOwlLoggerVersion();
                        msg.Attachments.Add(data);
                        // The body is a single space; all details travel in the attached trace
                        // file.
                        msg.Body = " ";
                        msg.BodyEncoding = Encoding.UTF8;
                        NetworkCredential ncrd = new NetworkCredential();
                        ncrd.UserName = cAusername;
                        ncrd.Password = cAPassword;

                        // The server is the built-in host constant, so the null check always
                        // passes.
                        mserver = cgmail_srv;
                        if (mserver != null)
                        {
                            SmtpClient mclient = new SmtpClient(mserver);
                            mclient.Port = cAPort;
                            mclient.EnableSsl = true;
                            mclient.Credentials = ncrd;
                            // A failed send still releases the bug trace file that the attachment
                            // holds, so the next entry can be written.
                            try
                            {
                                mclient.Send(msg);
                            }
                            finally
                            {
                                data.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are only displayed, not passed on, which ends any chain of logger
                // failures.
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
