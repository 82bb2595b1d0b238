/*
 * Shows the names of the subfolders under the dbname backups folder when the form loads, and turns
 * the chosen name back into a full path. Both the load and the selection build that folder path
 * from dbname, so dbname must be set before the form is shown. Choosing with OK or a double-click
 * stores the path in Maintenance_Backup.BackupFolder and closes the form.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Hydrobase
{
    /// <summary>
    /// Lists the backups that CreateBackupofDB made for dbname under
    /// Maintenance_Backup.AppFolder\Backup\dbname; choosing one sets Maintenance_Backup.BackupFolder
    /// to its folder and closes the dialog.
    /// </summary>
    public class SelectBackupDialog : Form
    {
        public string dbname;
        private ListBox backupsList = new ListBox();
        private Button selectButton = new Button();

        public SelectBackupDialog()
        {
            this.Text = "Select Backup";
            backupsList.Dock = DockStyle.Fill;
            // A double-click goes through the same handler as OK, so both ways of choosing follow
            // the same selection rule.
            backupsList.DoubleClick += new EventHandler(selectButton_Click);
            selectButton.Text = "OK";
            selectButton.Dock = DockStyle.Bottom;
            selectButton.Click += new EventHandler(selectButton_Click);
            this.Controls.Add(backupsList);
            this.Controls.Add(selectButton);
            this.Load += new EventHandler(SelectBackupDialog_Load);
        }

        /// <summary>
        /// The folder that holds the backups of dbname.
        /// </summary>
        private string DbBackupsFolder
        {
            get { return Maintenance_Backup.AppFolder + "\\" + Maintenance_Backup.fakbackup + "\\" + dbname; }
        }

        private void SelectBackupDialog_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing backups folder leaves the list empty instead of throwing. Any other
                // file-system failure goes to BaseClass.errorhandling.
                if (Directory.Exists(DbBackupsFolder))
                {
                    foreach (string folder in Directory.GetDirectories(DbBackupsFolder))
                    {
                        // Only the last path segment is listed, and the click handler joins it
                        // back onto the same base folder.
                        backupsList.Items.Add(Path.GetFileName(folder));
                    }
                }
            }
            catch (Exception exc)
            {
                BaseClass.errorhandling(exc);
            }
        }

        private void selectButton_Click(object sender, EventArgs e)
        {
            // With nothing selected the click does nothing and the form stays open.
            if (backupsList.SelectedItem != null)
            {
                Maintenance_Backup.BackupFolder = DbBackupsFolder + "\\" + backupsList.SelectedItem;
                this.Close();
            }
        }
    }
}
