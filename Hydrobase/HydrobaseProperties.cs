using System.Windows.Forms;

namespace Hydrobase
{
    /// <summary>
    /// This class carries the backup mirroring and folder settings of Hydrobase.
    /// </summary>
    public class HydrobaseProperties
    {
        #region Private Types

        private string backupMirrorFolder;
        private string drive_Letter;
        private bool enable_Backup_mirroring;
        private string rootFolder_Container;

        #endregion

        #region Public Types

        /// <summary>
        /// This Prop Carries the folder path where the Mirror backup of Hydrobase is being stored.
        /// </summary>
        public string BackupMirrorFolder
        {
            get { return backupMirrorFolder; }
            set { backupMirrorFolder = value; }
        }
        /// <summary>
        /// This Prop carries the Letter to the drive that will be mirror backuped by the Hydrobase's HBK mirror backup file.
        /// </summary>
        public string Drive_Letter
        {
            // Stored exactly as given; no format of the drive letter is enforced.
            get { return drive_Letter; }
            set { drive_Letter = value; }
        }
        /// <summary>
        /// This Prop carries the setting on whether the  HBK mirror backup file will be enabled or not.
        /// </summary>
        public bool Enable_Backup_mirroring
        {
            get { return enable_Backup_mirroring; }
            set { enable_Backup_mirroring = value; }
        }
        /// <summary>
        /// This Prop carries the a container location where all Hydrobase folders and files will be stored.
        /// E.g. inside the parent folder "SomeFolder" ther ewill exist a Hydrobase Folder named "Hydrobase"
        /// with all its internal System folder etc. When Hydrobase is setting it is going to be situated "within"
        /// the  Hydrobase File System. Thus this prop is reffered to the parent "SomeFolder".
        /// </summary>
        public string RootFolder_Container
        {
            // Holds the parent folder, not the Hydrobase folder inside it.
            get { return rootFolder_Container; }
            set { rootFolder_Container = value; }
        }

        #endregion
    }
}
