using System;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Windows.Forms;
using WareForms;
using Hydrobase;
using System.Reflection;

namespace HydrobaseSDK
{
/// <summary>
/// Summary description for WareFormASP
/// </summary>
public class WareFormASP : Page
{
    

    // stores the Default Timer
    private WareTimer defaultTimer;

   
    // will store the Default Toolstrip ProgressBar
    private ToolStripProgressBar defaultToolStripProgressBar;

    private WareTimer[] existingTimers;

   
    private DataSet defaultDataset;

    //Existing Data sets = new list of Datasets
    private DataSet[] existingDataSets;

  

    private GridView defaultDataGridView;

  
    private GridView[] existingDataGridView;

    public string ApplicationFolder;
   
     /// <summary>
     /// Receives every exception caught in this class.
     /// </summary>
     private TheDarkOwlLogger.TheDarkOwlLogger Bugger = new TheDarkOwlLogger.TheDarkOwlLogger();
    public WareFormASP()
	{

    }


    public  WareTimer DefaultTimer
    {
        get { return this.defaultTimer; }
        set { this.defaultTimer = value; }
    }



    public  WareTimer[] ExistingTimers
    {
        get { return this.existingTimers; }
        set { this.existingTimers = value; }
    }

 

    public  DataSet DefaultDataset
    {
        get { return this.defaultDataset; }
        set { this.defaultDataset = value; }
    }

    public  DataSet[] ExistingDataSets
    {
        get { return this.existingDataSets; }
        set { this.existingDataSets = value; }
    }


    public  GridView DefaultGridView
    {
        get { return this.defaultDataGridView; }
        set { this.defaultDataGridView = value; }
    }
      
    public  GridView[] ExistingGridView
    {
        get { return this.existingDataGridView; }
        set { this.existingDataGridView = value; }
    }

    /// <summary>
    /// Finds the Index of a ToolStripMenuItem witht the asked name in the asked tmenustrip
    /// </summary>
    public int FindToolStripMenuItem(string name, MenuStrip tMenuStrip)
    {
        try
        {
            int tref = 0;
            if (tMenuStrip != null)
            {
                for (int c = 0; c < tMenuStrip.Items.Count; c++)
                {
                    if (tMenuStrip.Items[c].Name == name)
                    {
                        tref = c;
                        break;
                    }
                }
            }

            return tref;
        }
        catch (Exception ex)
        {
            Bugger.TakeTheException2(ex, "WareFormsASP", GetWareFormsVersion());
            return -1;
        }
    }


    /// <summary>
    /// finds the index of the Context menu witht the asked name in the asked context menu strip
    /// </summary>
    /// <returns>Returns the index of context menu whene found, if not shurely returns zero value, responsible for checing that is the developer</returns>
    public int FindContextMenu(string name, ContextMenuStrip tMenuStrip)
    {
        try
        {
            int tref = 0;
            if (tMenuStrip != null)
            {
                for (int c = 0; c < tMenuStrip.Items.Count; c++)
                {
                    if (tMenuStrip.Items[c].Name == name)
                    {
                        tref = c;
                        break;
                    }
                }
            }
            return tref;
        }
        catch (Exception ex)
        {
            Bugger.TakeTheException2(ex, "WareFormsASP", GetWareFormsVersion());
            return -1;
        }
    }

    public string GetWareFormsVersion()
    {
        try
        {
            // Reports the version of the assembly defining the runtime type, which for a derived
            // page may be the add-in's assembly.
            return this.GetType().Assembly.GetName().Version.ToString();
        }
        catch (Exception ex)
        {
           // The version could not be read, so the report goes without one.
           Bugger.TakeTheException2(ex, "WareFormsASP", null);
            return null;
        }
    }

   

}
}
