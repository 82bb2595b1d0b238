/*
 * Tests the backup round trip: a database folder is copied into the target's backup folder, under
 * a subfolder named by the database and today's date, and two restore steps copy it back.
 * Restoring depends on the static AppFolder. It is set before the restore calls in the first test
 * and cleared in the second, which checks the failure results.
 */
using System;
using System.IO;
using Hydrobase;
using Xunit;

public class BackupTests
{
    [Fact]
    public void BackupCopiesTheDatabaseAndRestoreCopiesItBack()
    {
        string database = TestFolder.Create();
        File.WriteAllText(Path.Combine(database, "rivers.hbt"), "<pynakas />");
        string target = TestFolder.Create();
        Maintenance_Backup backup = new Maintenance_Backup();

        string copy = backup.CreateBackupofDB(database, ".hbt", target, "water", false);
        // The copy path is the target, the backup folder name, the database name, then today's
        // short date with slashes turned into dashes, so a copy made today starts with this
        // prefix.
        Assert.StartsWith(target + "\\" + Maintenance_Backup.fakbackup + "\\water\\" + DateTime.Today.ToShortDateString().Replace("/", "-"), copy);
        Assert.Equal("<pynakas />", File.ReadAllText(Path.Combine(copy, "rivers.hbt")));
        string library = Path.GetDirectoryName(typeof(Maintenance_Backup).Assembly.Location);
        // The library records the path of the latest copy in Backuplog.txt beside its own
        // assembly.
        Assert.Equal(copy, File.ReadAllText(library + "\\Backuplog.txt").Trim());

        // The trailing separator is appended because the assertion below compares it with the path
        // that RecoverBackupStpB2 returns.
        string restored = TestFolder.Create() + Path.DirectorySeparatorChar;
        Maintenance_Backup.AppFolder = target;
        Assert.Equal(restored, backup.RecoverBackupStpB2(copy, restored, false));
        Assert.Equal("<pynakas />", File.ReadAllText(Path.Combine(restored, "rivers.hbt")));

        restored = TestFolder.Create() + Path.DirectorySeparatorChar;
        // RecoverBackupStpB reports success as 1, while RecoverBackupStpB2 returns the restore
        // folder itself.
        Assert.Equal(1, backup.RecoverBackupStpB(copy, restored, false));
        Assert.Equal("<pynakas />", File.ReadAllText(Path.Combine(restored, "rivers.hbt")));
    }

    [Fact]
    public void RestoreNeedsTheApplicationFolderFromStepA()
    {
        // With AppFolder null, the restore steps give null and -2 instead of copying.
        Maintenance_Backup.AppFolder = null;
        Assert.Null(new Maintenance_Backup().RecoverBackupStpB2(TestFolder.Create(), TestFolder.Create(), false));
        Assert.Equal(-2, new Maintenance_Backup().RecoverBackupStpB(TestFolder.Create(), TestFolder.Create(), false));
    }
}
