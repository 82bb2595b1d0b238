using System.Windows.Forms;

namespace TheDarkOwlLogger
{
    /// <summary>
    /// Small form shown by ReportBugtoMail while the bug report is being sent.
    /// </summary>
    public class MsgDialog : Form
    {
        public MsgDialog()
        {
            Label message = new Label();
            this.Text = "TheDarkOwlLogger";
            message.Text = "Sending the bug report...";
            message.Dock = DockStyle.Fill;
            this.Controls.Add(message);
        }
    }
}
