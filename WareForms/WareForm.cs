using System.Windows.Forms;

namespace WareForms
{
    /// <summary>
    /// The host's main form; HydroMultyUserCore.initialiseMultyUserInterface sets its
    /// ApplicationFolder and Tag to the user's main folder.
    /// </summary>
    public class WareForm : Form
    {
        public string ApplicationFolder;
    }
}
