/*
 * Exercises the multi-user setup through the XML config file the library reads from disk. Each
 * test writes a config that names its own temp folder as the drive, calls MultyUser.ReadConfig so
 * the library takes up the new settings, then checks the folders that MultyUser, hydrobaseADO,
 * HydroMultyUserCore and SDKBase derive from it. The shipped config text is captured when the test
 * object is built and written back in Dispose, then reread, so later tests see the shipped
 * settings again. The config file and the SDKBase paths are shared static state, so every test
 * depends on that restore step.
 */
using System;
using System.IO;
using System.Data;
using HydroMultyUser;
using Hydrobase;
using HydrobaseSDK;
using Xunit;

/// <summary>
/// Writes its own Hydrobase_config.xml beside the library for each test and puts the shipped one
/// back afterwards.
/// </summary>
public class UserSetupTests : IDisposable
{
    /// <summary>
    /// The config sits beside the assembly that holds MultyUser, under the name
    /// BaseClass.ConfigFile, and every test overwrites this one file.
    /// </summary>
    static readonly string ConfigPath = Path.Combine(Path.GetDirectoryName(typeof(MultyUser).Assembly.Location), BaseClass.ConfigFile);
    /// <summary>
    /// Read at construction, before any test writes to the file; xUnit builds a new instance for
    /// each test, so each test captures the text afresh.
    /// </summary>
    readonly string shipped = File.ReadAllText(ConfigPath);
    /// <summary>
    /// A fresh empty temp folder, written as the Drive_Letter value, so the user folders are
    /// created under it.
    /// </summary>
    readonly string drive = TestFolder.Create();
    readonly string user = Environment.UserName;

    /// <summary>
    /// Rereading after the restore brings MultyUser's settings back in line with the file.
    /// </summary>
    public void Dispose()
    {
        File.WriteAllText(ConfigPath, shipped);
        MultyUser.ReadConfig();
    }

    /// <summary>
    /// Builds the whole config document from the arguments. Bools are concatenated through
    /// ToString, giving True or False. DB mirroring is always written as false, although the DB
    /// mirror folder is still filled in. A null driveLetter falls back to the test's temp folder,
    /// and tests pass "-" or "." to see how the library treats those values.
    /// </summary>
    void WriteConfig(bool backupMirroring, string backupMirror, bool logging, string dbMirror, string driveLetter = null)
    {
        File.WriteAllText(ConfigPath, "<?xml version=\"1.0\" standalone=\"yes\"?><pynakas><eggrafi>"
            + "<Drive_Letter>" + (driveLetter ?? drive) + "</Drive_Letter><RootFolder_Container>Container</RootFolder_Container>"
            + "<Enable_Backup_mirroring>" + backupMirroring + "</Enable_Backup_mirroring><BackupMirrorFolder>" + backupMirror + "</BackupMirrorFolder>"
            + "<EnableLogging>" + logging + "</EnableLogging><Enable_DB_Mirroring>false</Enable_DB_Mirroring>"
            + "<DBMirrorFolder>" + dbMirror + "</DBMirrorFolder></eggrafi></pynakas>");
        MultyUser.ReadConfig();
    }

    string MainFolder { get { return drive + "\\Container\\Hydrobase\\" + user; } }

    [Fact]
    public void ShippedConfigResolvesTheUsersFolders()
    {
        MultyUser.ReadConfig();
        // The shipped config is expected to hold "." as the drive, HydrobaseData as the container,
        // mirroring and logging off, and a single space for both mirror folders.
        Assert.Equal(".", MultyUser.GetDriveLetterofUsersMainFolder());
        Assert.Equal("HydrobaseData", MultyUser.GetRootFolderContainer());
        Assert.False(MultyUser.CheckIfBackupIsMirrored());
        Assert.False(MultyUser.GetEnabledLog());
        Assert.Equal(" ", MultyUser.GetBackupMirroFolder());
        Assert.Equal(" ", MultyUser.GetDBMirroFolder());
    }

    [Fact]
    public void UsersFoldersResolveFromTheDriveAndContainer()
    {
        WriteConfig(false, "-", false, "-");
        // Resolving the main folder also creates it, which the next assert checks.
        Assert.Equal(MainFolder, MultyUser.GetUsersMainFolder(user));
        Assert.True(Directory.Exists(MainFolder));
        Assert.Equal(MainFolder + "\\System", MultyUser.GetSystemFolder(user));
        // The options name is appended under System, and that folder is created as well.
        Assert.Equal(MainFolder + "\\System\\Pumps", MultyUser.GetApplicationOptionsDir(user, "Pumps"));
        Assert.True(Directory.Exists(MainFolder + "\\System\\Pumps"));

        // The test creates the database folder itself and puts one .hbt file and one .txt file in
        // it, so GetTables is shown to list only the .hbt file.
        string database = MultyUser.GetDataBasePath(user, "water");
        Assert.Equal(MainFolder + "\\DataBases\\water", database);
        Directory.CreateDirectory(database);
        File.WriteAllText(Path.Combine(database, "rivers.hbt"), "");
        File.WriteAllText(Path.Combine(database, "notes.txt"), "");
        Assert.Equal(new[] { Path.Combine(database, "rivers.hbt") }, MultyUser.GetTables(user, "water"));
        // Each returned entry is reduced with Path.GetFileName before it is compared with the bare
        // name.
        Assert.Equal(new[] { "water" }, Array.ConvertAll(MultyUser.GetDataBasesNames(user), Path.GetFileName));

        // With "-" as the drive, the drive letter is expected to come back ending in a colon, not
        // as the literal text.
        WriteConfig(false, "-", false, "-", "-");
        Assert.EndsWith(":", MultyUser.GetDriveLetterofUsersMainFolder());
    }

    [Fact]
    public void NewHydrobaseADOSetsUpTheUserAndItsPaths()
    {
        WriteConfig(false, "-", false, "-");
        // Only the constructor's effects are checked: it creates DataBases under the user folder
        // and sets SDKBase's static paths. The object itself is not kept.
        new hydrobaseADO(true);
        Assert.True(Directory.Exists(MainFolder + "\\DataBases"));
        Assert.Equal(MainFolder, SDKBase.UserMainPath);
        Assert.Equal(MainFolder + "\\DataBases", SDKBase.UserBasesPath);
        Assert.Equal(MainFolder + "\\tmp", SDKBase.UsersTempDirectory);
        Assert.Equal(MainFolder + "\\System", SDKBase.SystemFolder);
    }

    [Fact]
    public void InitialiseSetsUpTheUserOnceAndFillsTheForm()
    {
        WriteConfig(false, "-", false, "-");
        HydroMultyUserCore core = new HydroMultyUserCore();
        using (WareForms.WareForm form = new WareForms.WareForm())
        {
            // A repeat call with the same arguments returns false, while the later call with a
            // custom root returns true again.
            Assert.True(core.initialiseMultyUserInterface(false, form));
            Assert.False(core.initialiseMultyUserInterface(false, form));
            Assert.True(Directory.Exists(MainFolder + "\\DataBases"));
            // The form's ApplicationFolder and Tag both receive the main folder path.
            Assert.Equal(MainFolder, form.ApplicationFolder);
            Assert.Equal(MainFolder, form.Tag);
            Assert.Equal(MainFolder + "\\Reports", SDKBase.UserReportFolder);
            // Preferences go under System, in a folder named after the form's ProductName.
            Assert.Equal(MainFolder + "\\System\\" + form.ProductName, SDKBase.ApplicationPreferencesDir);

            // The custom root is a subfolder that doesn't exist yet inside a fresh temp folder.
            // The overload that takes it makes the root the application folder and puts DataBases
            // directly under it.
            string root = Path.Combine(TestFolder.Create(), "custom");
            Assert.True(core.initialiseMultyUserInterface(form, false, root));
            Assert.False(core.initialiseMultyUserInterface(form, false, root));
            Assert.Equal(root, form.ApplicationFolder);
            Assert.Equal(root + "\\DataBases", SDKBase.UserBasesPath);
        }
    }

    [Fact]
    public void InitialiseWithoutAFormSetsUpTheUser()
    {
        WriteConfig(false, "-", false, "-");
        HydroMultyUserCore core = new HydroMultyUserCore();
        // The overload without a form follows the same rule: true on the first call and false on
        // the repeat.
        Assert.True(core.initialiseMultyUserInterface(true));
        Assert.False(core.initialiseMultyUserInterface(true));
        Assert.Equal(MainFolder + "\\DataBases", SDKBase.UserBasesPath);

        string root = Path.Combine(TestFolder.Create(), "custom");
        // With a custom root and no form, the root itself becomes the preferences folder and is
        // created.
        Assert.True(core.initialiseMultyUserInterface(false, root));
        Assert.False(core.initialiseMultyUserInterface(false, root));
        Assert.Equal(root, SDKBase.ApplicationPreferencesDir);
        Assert.True(Directory.Exists(root));
    }

    [Fact]
    public void EnabledLoggingWritesToTheLogFileUnderTheWorkingFolder()
    {
        // The working folder is switched to the temp drive while the ADO object is built with
        // drive ".", then put back. The log is expected under the main folder that the drive "."
        // resolves to, which is the drive folder itself.
        string workingFolder = Environment.CurrentDirectory;
        Environment.CurrentDirectory = drive;
        WriteConfig(false, "-", true, "-", ".");
        hydrobaseADO ado = new hydrobaseADO(true);
        Environment.CurrentDirectory = workingFolder;
        string path = Path.Combine(TestFolder.Create(), "logged.hbt");
        // Creating, saving and searching a table, plus a null index lookup, each give the logger
        // something to write.
        ado.TableCreation(path, new[] { "_.id" }, "Tests");
        DataSet set = new DataSet();
        ado.AttachDataBaseinDataSet(set, path);
        ado.SaveTable(set, path, 0, "Tests");
        ado.Search2(set, "id", "7", "logged", 0);
        Assert.Null(hydrobaseADO.GetPrimaryIndexes(null));
        // Flushing makes NLog write out its targets before the file is read.
        NLog.LogManager.Flush();
        // A file named Hydrobase_Log is searched for at any depth under System\Logs, and the first
        // match is read.
        string log = File.ReadAllText(Directory.GetFiles(MainFolder + "\\System\\Logs", "Hydrobase_Log", SearchOption.AllDirectories)[0]);
        // The expected text has two spaces before "to", and the match is exact.
        Assert.Contains("Saved Table logged  to " + path, log);
        Assert.Contains("Searching For value 7 in id from Table logged", log);
        Assert.Contains("TRACE", log);
        // Clearing the NLog configuration keeps this logging setup from carrying into later tests.
        NLog.LogManager.Configuration = null;
    }

    [Fact]
    public void MirroredBackupAndSavesCopyIntoTheMirrorFolders()
    {
        string backupMirror = TestFolder.Create();
        string dbMirror = TestFolder.Create();
        WriteConfig(true, backupMirror, false, dbMirror);

        string database = TestFolder.Create();
        File.WriteAllText(Path.Combine(database, "rivers.hbt"), "<pynakas />");
        string target = TestFolder.Create();
        // The backup mirror is placed under rivers.hbt, which is a file, so no folder can be
        // created there and CreateBackupofDB is expected to return null.
        WriteConfig(true, Path.Combine(database, "rivers.hbt", "mirror"), false, dbMirror);
        Assert.Null(new Maintenance_Backup().CreateBackupofDB(database, ".hbt", target, "water", false));
        WriteConfig(true, backupMirror, false, dbMirror);
        // With a usable mirror, the returned path is a folder under the mirror's fakbackup\water
        // holding a copy of the .hbt file, and the target also gets fakbackup\water.
        string copy = new Maintenance_Backup().CreateBackupofDB(database, ".hbt", target, "water", false);
        Assert.StartsWith(backupMirror + "\\" + Maintenance_Backup.fakbackup + "\\water\\", copy);
        Assert.True(File.Exists(Path.Combine(copy, "rivers.hbt")));
        Assert.True(Directory.Exists(target + "\\" + Maintenance_Backup.fakbackup + "\\water"));

        Cryptography crypto = new Cryptography();
        string path = Path.Combine(TestFolder.Create(), "wells.hbt");
        crypto.TableCreation(path, new[] { "_.id", "name" }, "Tests");
        DataSet set = new DataSet();
        crypto.AttachDataBaseinDataSet(set, path);
        // The saved table is expected to show up with the same text in the DB mirror folder, even
        // though the config writes Enable_DB_Mirroring as false.
        crypto.SaveTable(set, path, 0, "Tests", "name", enumSortType.Ascending, true);
        Assert.Equal(File.ReadAllText(path), File.ReadAllText(Path.Combine(dbMirror, "wells.hbt")));

        string encrypted = Path.Combine(TestFolder.Create(), "wells.ehbts1");
        // The file is saved encrypted twice with different passwords, and the mirror copy must
        // match the second write.
        crypto.rijndael_SaveEncryptedDataTable(set, encrypted, "pass", 0, null, Cryptography.HashingAlogrithm.SHA1, true);
        crypto.rijndael_SaveEncryptedDataTable(set, encrypted, "again", 0, null, Cryptography.HashingAlogrithm.SHA1, true);
        Assert.Equal(File.ReadAllText(encrypted), File.ReadAllText(Path.Combine(dbMirror, "wells.ehbts1")));

        string decrypted = Path.Combine(TestFolder.Create(), "wells.hbt");
        // Decrypting with the latest password writes a plain wells.hbt, and its mirror copy
        // replaces the one left by the earlier save.
        crypto.rijndael_SaveDecryptedDataTable(set, decrypted, "again", 0, null, Cryptography.HashingAlogrithm.SHA1, true);
        Assert.Equal(File.ReadAllText(decrypted), File.ReadAllText(Path.Combine(dbMirror, "wells.hbt")));
    }
}
