/*
 * A small fixed window that the caller updates through ShowStatus; each call replaces the text and
 * the bar position.
 */
using System.Windows.Forms;

namespace MyMDBCopy
{
    // status window shown while MyMDBCopy runs: a status line and a progress bar
    public class StatusForm : Form
    {
        private readonly Label lblStatus = new Label();
        private readonly ProgressBar pbProgress = new ProgressBar();

        public StatusForm()
        {
            Text = "MyMDBCopy";
            ClientSize = new System.Drawing.Size(400, 60);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            lblStatus.SetBounds(10, 8, 380, 18);
            pbProgress.SetBounds(10, 30, 380, 20);
            Controls.Add(lblStatus);
            Controls.Add(pbProgress);
        }

        public void ShowStatus(string strStatus, int iProgress)
        {
            lblStatus.Text = strStatus;
            // The value must lie within the bar's range, 0 to 100 by default, or ProgressBar
            // throws.
            pbProgress.Value = iProgress;
            // Refresh repaints at once, so the window updates even while the caller's work holds
            // the message loop.
            Refresh();
        }
    }
}
