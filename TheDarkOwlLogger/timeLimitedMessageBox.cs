using System;
using System.Windows.Forms;

namespace TheDarkOwlLogger
{
    /// <summary>
    /// A message box that closes itself after the given milliseconds. ShowDialog returns
    /// DialogResult.OK when its button is pressed and Cancel when the time runs out.
    /// </summary>
    public class timeLimitedMessageBox : Form
    {
        private Timer closeTimer = new Timer();

        public timeLimitedMessageBox(int milliseconds, string title, string text, string buttonText)
        {
            Label message = new Label();
            Button button = new Button();
            this.Text = title;
            message.Text = text;
            message.Dock = DockStyle.Fill;
            button.Text = buttonText;
            button.Dock = DockStyle.Bottom;
            button.DialogResult = DialogResult.OK;
            this.Controls.Add(message);
            this.Controls.Add(button);
            this.AcceptButton = button;
            closeTimer.Interval = milliseconds;
            closeTimer.Tick += new EventHandler(closeTimer_Tick);
            this.Shown += new EventHandler(timeLimitedMessageBox_Shown);
        }

        private void timeLimitedMessageBox_Shown(object sender, EventArgs e)
        {
            closeTimer.Start();
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            closeTimer.Stop();
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
