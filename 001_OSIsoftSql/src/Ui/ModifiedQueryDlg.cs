/*
 * Builds a fixed two-button dialog in code; the caller puts the message in lblText and reads the
 * answer from ShowDialog's result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Asks whether a saved query goes into a new query window (Yes) or overwrites the open one (No).
    /// </summary>
    public class ModifiedQueryDlg : Form
    {
        /// <summary>
        /// Public so that the caller can set the question; the fixed 330 by 45 area wraps longer
        /// text.
        /// </summary>
        public Label lblText = new Label { Location = new Point(12, 12), Size = new Size(330, 45) };

        public ModifiedQueryDlg()
        {
            Button btnNew = new Button { Location = new Point(106, 64), Size = new Size(115, 23), Text = "New Query Window", DialogResult = DialogResult.Yes };
            Button btnOverwrite = new Button { Location = new Point(227, 64), Size = new Size(115, 23), Text = "Overwrite", DialogResult = DialogResult.No };
            Controls.AddRange(new Control[] { lblText, btnNew, btnOverwrite });
            // Enter picks a new query window; closing through the title bar returns Cancel instead
            // of either answer.
            AcceptButton = btnNew;
            Text = "Query Builder";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(354, 99);
        }
    }
}
