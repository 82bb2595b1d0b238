/*
 * Drives the library's Windows Forms dialogs without a user. The time-limited message box closes
 * itself with Cancel when left alone, and its single button answers OK. The backup picker opened
 * by RecoverBackupStpA lists the backup folders and stores the chosen one in the static
 * BackupFolder.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Hydrobase;
using Xunit;

public class DialogTests
{
    [Fact]
    public void PromptClosesItselfWithCancel()
    {
        TheDarkOwlLogger.timeLimitedMessageBox box = new TheDarkOwlLogger.timeLimitedMessageBox(300, "Test", "Send?", "OK");
        // Nobody clicks, so ShowDialog returns only after the box closes itself, giving Cancel.
        Assert.Equal(DialogResult.Cancel, box.ShowDialog());
    }

    [Fact]
    public void PromptButtonAnswersOk()
    {
        TheDarkOwlLogger.timeLimitedMessageBox box = new TheDarkOwlLogger.timeLimitedMessageBox(5000, "Test", "Send?", "Send");
        Button button = box.Controls.OfType<Button>().Single();
        Assert.Equal("Send", button.Text);
        // The click is raised from Shown because ShowDialog blocks until the form closes.
        box.Shown += (s, e) => button.PerformClick();
        Assert.Equal(DialogResult.OK, box.ShowDialog());
    }

    [Fact]
    public void BackupPickerSetsTheChosenBackupFolder()
    {
        string app = TestFolder.Create();
        string chosen = app + "\\" + Maintenance_Backup.fakbackup + "\\water\\12-13-2026-10_00";
        Directory.CreateDirectory(chosen);
        Maintenance_Backup.BackupFolder = null;

        // RecoverBackupStpA opens the picker over the database's backup subfolders and returns
        // while the picker is still among the open forms.
        new Maintenance_Backup().RecoverBackupStpA(app, TestFolder.Create(), "water");
        SelectBackupDialog dialog = Application.OpenForms.OfType<SelectBackupDialog>().Single();
        ListBox list = dialog.Controls.OfType<ListBox>().Single();
        Assert.Equal(new object[] { "12-13-2026-10_00" }, list.Items.Cast<object>());
        list.SelectedIndex = 0;
        dialog.Controls.OfType<Button>().Single().PerformClick();

        // Confirming the selection stores the full path of the chosen folder and hides the dialog.
        Assert.Equal(chosen, Maintenance_Backup.BackupFolder);
        Assert.False(dialog.Visible);
    }
}
