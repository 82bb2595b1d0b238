/*
 * Copies the top-level files of a database folder into a time-stamped backup folder, and copies a
 * chosen backup folder's files back into the database folder. A backup first asks MultyUser
 * whether mirroring is set. If it is, the same files are copied under the given target and again
 * under the mirror folder. Each backup writes its destination path into a log file beside the
 * executing assembly and returns that path. Restores need the static AppFolder set first, which
 * RecoverBackupStpA does before it opens the backup selection dialog. Exceptions go to
 * BaseClass.errorhandling and become null or negative return values instead of propagating.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;

namespace Hydrobase
{
    /// <summary>
    /// Derives from MultyUser, but the mirror settings are read through MultyUser's static members,
    /// so they come from shared state rather than from this instance.
    /// </summary>
    public class Maintenance_Backup : MultyUser
    {
        //**********************************************************Backup Int variables***********************************
        private const string arxbackup = "Backuplog.txt";
        /// <summary>
        /// The subfolder placed between the target folder and the database name, so every backup
        /// lands in Target\Backup\dbname\stamp.
        /// </summary>
        public const string fakbackup = "Backup";
        /// <summary>
        /// Both are reset at the start of every backup and restore call. The folder stamp takes its
        /// date from Hmeromhnia and its time from TWra, so all folders made in one call share the
        /// same minute.
        /// </summary>
        DateTime Hmeromhnia, TWra;
        /// <summary>
        /// Only RecoverBackupStpA reads this here, and it returns the value the field holds at the
        /// moment of the call.
        /// </summary>
        public static string BackupFolder;
        /// <summary>
        /// Set by RecoverBackupStpA. Every restore method refuses to copy while it is null, so that
        /// call has to come before any restore.
        /// </summary>
        public static string AppFolder;
        public string DtaBasefolder;
        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders, so one call on the
        /// full stamp path builds the dbname level too. A null path or an existing folder is left
        /// alone. Failures are reported and not rethrown, so the caller carries on.
        /// </summary>
        public void CreateFolder(string path)//create a folder
        {
            try
            {
                if ((path != null) && (!Directory.Exists(path)))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e1) { BaseClass.errorhandling(e1); }
        }

        /// <summary>
        /// The true flag overwrites an existing destination file. A missing source is skipped
        /// without a message. A failed copy is reported and not rethrown, so the copy loops go on
        /// with the next file.
        /// </summary>
        public void CopyFile(string arxikh, string telikh)//copy a file to an other file
        {
            try
            {
                if ((arxikh != null) && (telikh != null) && (File.Exists(arxikh)))
                {
                    File.Copy(arxikh, telikh, true);
                }
            }
            catch (Exception e1) { BaseClass.errorhandling(e1); }
        }
        //********************** Backup procedures***********************
        private void SaveBackupLog(string path, string fakelos)
        {
            try
            {
                // Hmeromhnia is overwritten with the full current time here. In the mirrored
                // branches this happens between the two stamp computations, but the later stamp
                // uses only its Date part, so both folders get the same name unless midnight
                // passes in between.
                Hmeromhnia = System.DateTime.Now;
                if ((path != null) || (fakelos != null))
                {
                    // This StreamWriter constructor truncates an existing file, so the log only
                    // ever holds the most recent backup destination.
                    StreamWriter myWriter = new StreamWriter(path + "\\" + arxbackup);
                    myWriter.WriteLine(fakelos);
                    myWriter.Close();
                    // Truncating an existing file keeps its old creation time, so it is set here
                    // to mark when this backup was logged.
                    File.SetCreationTime(path + "\\" + arxbackup, DateTime.Now);
                }
            }
            catch (Exception e1) { BaseClass.errorhandling(e1); }
        }

        /// <summary>
        /// Returns the full path of the folder the files were copied into. When mirroring is
        /// active, that is the mirror copy. It returns null if the inputs or the mirror folder are
        /// unusable, or if an exception occurs.
        /// </summary>
        public string CreateBackupofDB(string OriginalFolder, string Extension, string TargetFolder, string dbname)
        {
            string d, t;
            string[] Files;
            int Last, p;
            string dest = null;
            bool MirroIsSet;
            string Onoma; string OnomaF; string OnomaF2; string onoma3;
            try
            {
                Hmeromhnia = System.DateTime.Today;
                TWra = System.DateTime.Now;
                dest = null;
                // The branch decides whether one copy or two copies are made. The two paths repeat
                // the same folder, copy and log steps.
                MirroIsSet = MultyUser.CheckIfBackupIsMirrored();
                if (!MirroIsSet)
                {
                    // A null argument or a missing source folder skips everything: no folder, no
                    // message, and dest stays null, so the method returns null.
                    if ((OriginalFolder != null) && (Directory.Exists(OriginalFolder)) && (TargetFolder != null) && (dbname != null))
                    {
                        CreateFolder(TargetFolder + "\\" + fakbackup);
                        // ToShortDateString follows the current culture. Only "/" separators are
                        // turned into dashes below, so a culture with other separators keeps them
                        // in the folder name.
                        d = Hmeromhnia.Date.ToShortDateString();
                        t = TWra.ToShortTimeString();
                        // A time of 14:05 becomes 14_05, because a colon cannot appear in a
                        // Windows folder name. The stamp has minute resolution, so two backups in
                        // the same minute share a folder and the later copy overwrites the earlier
                        // files.
                        OnomaF = d.Replace("/", "-") + "-" + t.Replace(":", "_");
                        dest = TargetFolder + "\\" + fakbackup + "\\" + dbname + "\\" + OnomaF;
                        CreateFolder(dest);
                        // Directory.GetFiles lists only files directly inside the folder.
                        // Subfolders and their contents are not backed up.
                        Files = Directory.GetFiles(OriginalFolder);
                        Last = OriginalFolder.Length;
                        for (p = 0; p < Files.Length; p++)
                        {
                            // Cutting at OriginalFolder.Length keeps the leading separator. With
                            // OriginalFolder "C:\db" (length 5) and file "C:\db\a.mdb", the result
                            // is "\a.mdb", which appended to dest gives dest\a.mdb. This relies on
                            // OriginalFolder having no trailing separator.
                            OnomaF2 = Files[p].Substring(Last, Files[p].Length - Last);
                            CopyFile(Files[p], dest + OnomaF2);
                        }
                        // The assembly's Location is a local path, so the log lands in the
                        // library's folder.
                        SaveBackupLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dest);
                        // MessageBox.Show is modal and blocks this call until the user dismisses
                        // it.
                        System.Windows.Forms.MessageBox.Show("Backup succesfully  finished");
                        if (BaseClass.logman != null)
                        {
                            // The message has no placeholders, so String.Format returns it
                            // unchanged.
                            BaseClass.logman.Info(String.Format("backup Created "));
                        }
                    }
                }
                else
                {
                    Onoma = MultyUser.GetBackupMirroFolder();
                    // An unavailable mirror folder stops the backup, and null is returned.
                    if ((Onoma != null) && (Directory.Exists(Onoma)))
                    {
                        // The first copy goes under the caller's target. If that target is null,
                        // this block is skipped, and only the mirror copy below is made.
                        if ((OriginalFolder != null) && (Directory.Exists(OriginalFolder)) && (TargetFolder != null) && (dbname != null))
                        {
                            CreateFolder(TargetFolder + "\\" + fakbackup);
                            d = Hmeromhnia.Date.ToShortDateString();
                            t = TWra.ToShortTimeString();
                            OnomaF = d.Replace("/", "-") + "-" + t.Replace(":", "_");
                            dest = TargetFolder + "\\" + fakbackup + "\\" + dbname + "\\" + OnomaF;
                            CreateFolder(dest);
                            Files = Directory.GetFiles(OriginalFolder);
                            // Same length-based cut as the first branch, so the leading separator
                            // stays on each file name.
                            Last = OriginalFolder.Length;
                            for (p = 0; p < Files.Length; p++)
                            {
                                OnomaF2 = Files[p].Substring(Last, Files[p].Length - Last);
                                CopyFile(Files[p], dest + OnomaF2);
                            }
                            // The log written here is overwritten by the mirror block's log below,
                            // so the log ends up holding the mirror path.
                            SaveBackupLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dest);
                            System.Windows.Forms.MessageBox.Show("Backup succesfully  finished");
                        }
                        // Only the local parameter changes. The block below builds its paths from
                        // Onoma directly.
                        TargetFolder = Onoma;
                        if ((OriginalFolder != null) && (Directory.Exists(OriginalFolder)) && (Onoma != null) && (dbname != null))
                        {
                            CreateFolder(Onoma + "\\" + fakbackup);
                            d = Hmeromhnia.Date.ToShortDateString();
                            t = TWra.ToShortTimeString();
                            OnomaF = d.Replace("/", "-") + "-" + t.Replace(":", "_");
                            // dest is replaced, so the value returned is the mirror copy's folder
                            // rather than the target copy's.
                            dest = Onoma + "\\" + fakbackup + "\\" + dbname + "\\" + OnomaF;
                            CreateFolder(dest);
                            Files = Directory.GetFiles(OriginalFolder);
                            Last = OriginalFolder.Length;
                            for (p = 0; p < Files.Length; p++)
                            {
                                onoma3 = Files[p].Substring(Last, Files[p].Length - Last);
                                CopyFile(Files[p], dest + onoma3);
                            }
                            SaveBackupLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dest);
                            // With mirroring on, the user can see this message twice in one
                            // backup, once for each copy.
                            System.Windows.Forms.MessageBox.Show("Backup succesfully  finished");
                            if (BaseClass.logman != null)
                            {
                                BaseClass.logman.Info(String.Format("backup Created "));
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
            return dest;
        }
        /// <summary>
        /// Follows the same steps as the overload above. The flag only suppresses the message
        /// boxes, so the log file and the logger entry are still written when it is false, which
        /// suits unattended calls.
        /// </summary>
        public string CreateBackupofDB(string OriginalFolder, string Extension, string TargetFolder, string dbname, bool windowsshown)
        {
            string d, t;
            string[] Files;
            int Last, p;
            string dest = null;
            bool MirroIsSet;
            string Onoma; string OnomaF; string OnomaF2; string onoma3;
            try
            {
                Hmeromhnia = System.DateTime.Today;
                TWra = System.DateTime.Now;
                dest = null;
                // The mirror setting is read on every call, so a change to it applies to the next
                // backup.
                MirroIsSet = MultyUser.CheckIfBackupIsMirrored();
                if (!MirroIsSet)
                {
                    if ((OriginalFolder != null) && (Directory.Exists(OriginalFolder)) && (TargetFolder != null) && (dbname != null))
                    {
                        CreateFolder(TargetFolder + "\\" + fakbackup);
                        d = Hmeromhnia.Date.ToShortDateString();
                        t = TWra.ToShortTimeString();
                        OnomaF = d.Replace("/", "-") + "-" + t.Replace(":", "_");
                        // The path is built with plain concatenation, so TargetFolder is expected
                        // to have no trailing separator, or a doubled one appears.
                        dest = TargetFolder + "\\" + fakbackup + "\\" + dbname + "\\" + OnomaF;
                        CreateFolder(dest);
                        Files = Directory.GetFiles(OriginalFolder);
                        Last = OriginalFolder.Length;
                        for (p = 0; p < Files.Length; p++)
                        {
                            OnomaF2 = Files[p].Substring(Last, Files[p].Length - Last);
                            CopyFile(Files[p], dest + OnomaF2);
                        }
                        // The log path comes from the assembly location, not from TargetFolder. A
                        // backup to any target updates the same log file.
                        SaveBackupLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dest);
                        if (windowsshown)
                        {
                            System.Windows.Forms.MessageBox.Show("Backup succesfully  finished");
                        }
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(String.Format("backup Created "));
                        }
                    }
                }
                else
                {
                    // A null or missing mirror folder returns null with no copy at all, even when
                    // TargetFolder itself is valid.
                    Onoma = MultyUser.GetBackupMirroFolder();
                    if ((Onoma != null) && (Directory.Exists(Onoma)))
                    {
                        if ((OriginalFolder != null) && (Directory.Exists(OriginalFolder)) && (TargetFolder != null) && (dbname != null))
                        {
                            CreateFolder(TargetFolder + "\\" + fakbackup);
                            d = Hmeromhnia.Date.ToShortDateString();
                            t = TWra.ToShortTimeString();
                            OnomaF = d.Replace("/", "-") + "-" + t.Replace(":", "_");
                            dest = TargetFolder + "\\" + fakbackup + "\\" + dbname + "\\" + OnomaF;
                            CreateFolder(dest);
                            Files = Directory.GetFiles(OriginalFolder);
                            Last = OriginalFolder.Length;
                            for (p = 0; p < Files.Length; p++)
                            {
                                OnomaF2 = Files[p].Substring(Last, Files[p].Length - Last);
                                CopyFile(Files[p], dest + OnomaF2);
                            }
                            SaveBackupLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dest);
                            if (windowsshown)
                            {
                                System.Windows.Forms.MessageBox.Show("Backup succesfully  finished");
                            }
                        }
                        // Reassigns the local parameter only. The caller's value does not change.
                        TargetFolder = Onoma;
                        if ((OriginalFolder != null) && (Directory.Exists(OriginalFolder)) && (Onoma != null) && (dbname != null))
                        {
                            CreateFolder(Onoma + "\\" + fakbackup);
                            d = Hmeromhnia.Date.ToShortDateString();
                            t = TWra.ToShortTimeString();
                            OnomaF = d.Replace("/", "-") + "-" + t.Replace(":", "_");
                            // The returned path and the final log entry both point at this mirror
                            // folder.
                            dest = Onoma + "\\" + fakbackup + "\\" + dbname + "\\" + OnomaF;
                            CreateFolder(dest);
                            Files = Directory.GetFiles(OriginalFolder);
                            Last = OriginalFolder.Length;
                            for (p = 0; p < Files.Length; p++)
                            {
                                onoma3 = Files[p].Substring(Last, Files[p].Length - Last);
                                CopyFile(Files[p], dest + onoma3);
                            }
                            SaveBackupLog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dest);
                            if (windowsshown)
                            {
                                System.Windows.Forms.MessageBox.Show("Backup succesfully  finished");
                            }
                            if (BaseClass.logman != null)
                            {
                                BaseClass.logman.Info(String.Format("backup Created "));
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
            return dest;
        }

        //*********************Recover Back up procedures******************

        public int RecoverBackupStpB(string tBackupFolder, string DBFolder)
        {
            try
            {
                // Returns -2 when AppFolder is unset, 1 after the copy loop finishes, 0 when no
                // backup folder is given, and -1 when an exception escapes. Files that fail inside
                // CopyFile do not change the result.
                int Last, p;
                int MyResult = 0;
                Hmeromhnia = System.DateTime.Today;
                TWra = System.DateTime.Now;
                // A restore that runs before RecoverBackupStpA has set AppFolder stops here
                // without copying anything.
                if (AppFolder == null)
                {
                    return -2;
                }
                string[] Files; string onoma;
                if ((DBFolder != null) || (Directory.Exists(tBackupFolder)) || (Directory.Exists(DBFolder)))
                {
                    // With a null backup folder nothing is copied, no message appears, and the
                    // method returns 0.
                    if (tBackupFolder != null)
                    {
                        Files = Directory.GetFiles(tBackupFolder);
                        Last = tBackupFolder.Length;
                        for (p = 0; p < Files.Length; p++)
                        {
                            // Unlike the backup loops, this cut skips the separator as well. With
                            // tBackupFolder "D:\bk\x" (length 7) and file "D:\bk\x\a.mdb", onoma
                            // is "a.mdb". That name is appended directly, so DBFolder must end
                            // with a separator, as in "C:\db\", which gives "C:\db\a.mdb".
                            onoma = Files[p].Substring(Last + 1, Files[p].Length - Last - 1);
                            // The Substring covers the whole name. Existing database files are
                            // overwritten, because CopyFile copies with overwrite on.
                            CopyFile(Files[p], DBFolder + onoma.Substring(0, onoma.Length));
                        }
                        // The message and the result of 1 follow the loop regardless of how many
                        // individual copies succeeded.
                        System.Windows.Forms.MessageBox.Show("Data base restored Succesfully");
                        MyResult = 1;
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(String.Format("backup Recovered "));
                        }
                    }
                }
                return MyResult;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return -1;
            }
        }

        /// <summary>
        /// Same restore as above. The flag only controls the message box, and the return codes and
        /// logger entry stay the same.
        /// </summary>
        public int RecoverBackupStpB(string tBackupFolder, string DBFolder, bool windowsshown)
        {
            try
            {
                int Last, p;
                int MyResult = 0;
                Hmeromhnia = System.DateTime.Today;
                TWra = System.DateTime.Now;
                if (AppFolder == null)
                {
                    return -2;
                }
                string[] Files; string onoma;
                if ((DBFolder != null) || (Directory.Exists(tBackupFolder)) || (Directory.Exists(DBFolder)))
                {
                    if (tBackupFolder != null)
                    {
                        Files = Directory.GetFiles(tBackupFolder);
                        Last = tBackupFolder.Length;
                        for (p = 0; p < Files.Length; p++)
                        {
                            // DBFolder needs a trailing separator here too, because the bare file
                            // name is appended to it.
                            onoma = Files[p].Substring(Last + 1, Files[p].Length - Last - 1);
                            CopyFile(Files[p], DBFolder + onoma.Substring(0, onoma.Length));
                        }
                        if (windowsshown)
                        {
                            System.Windows.Forms.MessageBox.Show("Data base restored Succesfully");
                        }
                        MyResult = 1;
                        if (BaseClass.logman != null)
                        {
                            BaseClass.logman.Info(String.Format("backup Recovered "));
                        }
                    }
                }
                return MyResult;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return -1;
            }
        }

        /// <summary>
        /// Returns DBFolder after copying, or null when AppFolder is unset, the backup folder is
        /// null, or an exception occurs. Callers cannot tell these failures apart by the result.
        /// This variant writes no logger entry.
        /// </summary>
        public string RecoverBackupStpB2(string tBackupFolder, string DBFolder)
        {
            try
            {
                int Last, p;

                string MyResult1= null;
                Hmeromhnia = System.DateTime.Today;
                TWra = System.DateTime.Now;
                if (AppFolder == null)
                {
                    return null;
                }
                string[] Files; string onoma;
                if ((DBFolder != null) || (Directory.Exists(tBackupFolder)) || (Directory.Exists(DBFolder)))
                {
                    if (tBackupFolder != null)
                    {
                        Files = Directory.GetFiles(tBackupFolder);
                        Last = tBackupFolder.Length;
                        for (p = 0; p < Files.Length; p++)
                        {
                            onoma = Files[p].Substring(Last + 1, Files[p].Length - Last - 1);
                            // Same bare-name copy as RecoverBackupStpB, so DBFolder must end with
                            // a separator.
                            CopyFile(Files[p], DBFolder + onoma.Substring(0, onoma.Length));
                        }
                        System.Windows.Forms.MessageBox.Show("Data base restored Succesfully \n if nothing shoup in DataGrid jst restart the application");
                        // The returned value is the caller's DBFolder string as passed in, not a
                        // path built here.
                        MyResult1 = DBFolder;
                    }
                }
                return  MyResult1;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
        }

        /// <summary>
        /// Same as the overload above, with the message box shown only when windowsshown is true.
        /// </summary>
        public string RecoverBackupStpB2(string tBackupFolder, string DBFolder, bool windowsshown)
        {
            try
            {
                int Last, p;
                string MyResult1 = null;
                Hmeromhnia = System.DateTime.Today;
                TWra = System.DateTime.Now;
                if (AppFolder == null)
                {
                    return null;
                }
                string[] Files; string onoma;
                if ((DBFolder != null) || (Directory.Exists(tBackupFolder)) || (Directory.Exists(DBFolder)))
                {
                    if (tBackupFolder != null)
                    {
                        Files = Directory.GetFiles(tBackupFolder);
                        Last = tBackupFolder.Length;
                        for (p = 0; p < Files.Length; p++)
                        {
                            onoma = Files[p].Substring(Last + 1, Files[p].Length - Last - 1);
                            CopyFile(Files[p], DBFolder + onoma.Substring(0, onoma.Length));
                        }
                        if (windowsshown)
                        {
                            System.Windows.Forms.MessageBox.Show("Data base restored Succesfully \n if nothing shoup in DataGrid jst restart the application") ;
                        }
                        // Returned even when the backup folder held no files, because an empty
                        // listing still reaches this line.
                        MyResult1 = DBFolder;
                    }
                 }
                return MyResult1;
            }
           catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
        }
        /// <summary>
        /// Prepares a restore by storing the application folder and opening the backup selection
        /// dialog for the given database. The dialog is created on every call but shown only when
        /// all three arguments are non-null, and only in that case is AppFolder set.
        /// </summary>
        public string RecoverBackupStpA(string tAppFolder, string DBFolder, string dbname)
        {
            try
            {
                Hydrobase.SelectBackupDialog MyBPanel = new SelectBackupDialog();
                if ((tAppFolder != null) &&  (DBFolder != null) && (dbname != null))
                {
                    MyBPanel.dbname = dbname;
                    // The field is static, so this value stays in place for later restore calls
                    // from any instance.
                    AppFolder = tAppFolder;
                    // Show opens the form modelessly and returns at once, so the method goes on
                    // without waiting for the user to choose a backup.
                    MyBPanel.Show();
                }
                // Because Show does not wait, this is the value BackupFolder holds at the moment
                // the dialog opens.
                return  BackupFolder;
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
                return null;
            }
        }
    }
}
