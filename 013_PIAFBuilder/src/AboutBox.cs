/*
 * Builds a fixed-size dialog in code with an icon, a label and an OK button. The label's text
 * comes from a resource format string filled with the executing assembly's name and version and
 * the caller's duration text.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace PIAFBuilder
{
    /// <summary>
    /// Shows the add-in's name and version and how long the last operation took.
    /// </summary>
    internal class AboutBox : Form
    {
        internal AboutBox(string durationText)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            Text = name.Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 110);
            var picture = new PictureBox { Image = Properties.Resources.pictureBox1_Image, Location = new Point(12, 12), Size = new Size(32, 32) };
            // The format arguments go in this order: assembly name, version, then the duration
            // text as given, formatted with the current culture.
            var label = new Label
            {
                Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_AboutFormat, name.Name, name.Version, durationText),
                Location = new Point(56, 12),
                Size = new Size(292, 56)
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(273, 76) };
            Controls.AddRange(new Control[] { picture, label, ok });
            // Both keys map to the one button, so Enter and Escape each close the dialog with
            // DialogResult.OK.
            AcceptButton = CancelButton = ok;
        }
    }
}
