using System;
using System.Windows.Forms;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.Security;

namespace HydrobaseSDK
{
    /// <summary>
    /// This class holds the background Forms (Population, Properties etc).
    /// </summary>
    public class WareFormASP : Page
    {
        #region Private Variables

        /// <summary>
        /// Backing fields for the public properties below. The form does not set any of them, so
        /// each stays null until a caller assigns it.
        /// </summary>
        private DataSet defaultDataset;
        private GridView defaultDataGridView;
        private ToolStripProgressBar defaultToolStripProgressBar;
        private GridView[] existingDataGridView;
        private DataSet[] existingDataSets;

        #endregion

        #region Public Variables

        /// <summary>
        /// This strings describes the Hydrobase's dll assembly version under which WareForms operate.
        /// </summary>
        public string GetWareFormsVersion()
        {
            try
            {
                // Uses the runtime type's assembly, so a page derived in another assembly reports
                // that assembly's version.
                return this.GetType().Assembly.GetName().Version.ToString();
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
                return null;
            }
        }

        /// <summary>
        /// This string holds the application's folder in the user's host PC file system.
        /// </summary>
        public string ApplicationFolder;

        #endregion


        /// <summary>
        /// This Prop returns a number that is a value of the Toolstripmenu'a index.
        /// You provide this Prop with the Toolstripmenu's name and it returns the number which is it's index.
        /// </summary>
        public int FindToolStripMenuItem(string name,MenuStrip tMenuStrip)
        {
            try
            {
                // Starts at 0, so a miss returns the same value as a hit on the first item.
                int tresult = 0;
                if (tMenuStrip != null)
                {
                    for (int i = 0; i < tMenuStrip.Items.Count; i++)
                    {
                        // Name comparison is exact and case-sensitive; the first item with that
                        // name wins.
                        if (tMenuStrip.Items[i].Name == name)
                        {
                            tresult = i;
                            break;
                        }
                    }
                }
                return tresult;
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
                return -1;
            }
        }

        /// <summary>
        /// This Prop returns a number that is a value of the ContextMenuStrip'a index.
        /// You provide this Prop with the ContextMenuStrip's name and it returns the number which is it's index.
        /// </summary>
        public int FindContextMenu(string name, ContextMenuStrip tMenuStrip)
        {
            try
            {
                int tresult = 0;
                if (tMenuStrip != null)
                {
                    for (int i = 0; i < tMenuStrip.Items.Count; i++)
                    {
                        if (tMenuStrip.Items[i].Name == name)
                        {
                            tresult = i;
                            break;
                        }
                    }
                }
                return tresult;
            }
            catch (Exception ex)
            {
                Hydrobase.BaseClass.errorhandling(ex);
                return -1;
            }
        }


        /// <summary>
        /// This prop carries the Datatable which defines the mapping between the primary Hydrobase
        /// database and the external databases. These external databases can be excel tables or
        /// other Hydrobase compatible databases.
        /// Use this prop to access the defined database mapping.
        /// </summary>
        public DataSet DefaultDataset
        {
            // Plain get and set; the stored DataSet is shared with the caller, not copied.
            get { return defaultDataset; }
            set { defaultDataset = value; }
        }

        /// <summary>
        /// This prop carries the Datagridview control that it is bound to the defined primary Hydrobase 
        /// database and displays the operations.
        /// </summary>
        public System.Web.UI.WebControls.GridView DefaultGridView
        {
            get { return defaultDataGridView; }
            set { defaultDataGridView = value; }
        }

        /// <summary>
        /// This prop carries the neccesary data in order to form the database mapping to the external files.
        /// It is bound t the existing Datagridview control.
        /// </summary>
        public DataSet[] ExistingDataSets
        {
            get { return existingDataSets; }
            set { existingDataSets = value; }
        }

        /// <summary>
        /// This prop carries one or more Datagridview controls whose datasource are the secondary external 
        /// databases.
        /// </summary>
        public GridView[] ExistingGridView
        {
            get { return existingDataGridView; }
            set { existingDataGridView = value; }
        }
    }
}
