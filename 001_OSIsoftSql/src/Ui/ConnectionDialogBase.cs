using System;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// The server login dialog shared by the PI and AF data sources: server, Windows or user
    /// authentication, OK, Cancel and an Options button that shows the extended settings that a
    /// subclass adds below.
    /// </summary>
    public class ConnectionDialogBase : Form
    {
        protected ComboBox cbServers = new ComboBox { Location = new Point(80, 9), Width = 225, DropDownStyle = ComboBoxStyle.DropDown };
        protected CheckBox cbSSPI = new CheckBox { Location = new Point(80, 34), AutoSize = true, Text = "Use Windows authentication", Checked = true };
        protected TextBox tbUserID = new TextBox { Location = new Point(80, 56), Width = 225, Enabled = false };
        protected TextBox tbPassword = new TextBox { Location = new Point(80, 80), Width = 225, Enabled = false, UseSystemPasswordChar = true };
        protected Button btnOptions = new Button { Location = new Point(230, 102), Size = new Size(75, 23), Text = "Options >>" };

        public ConnectionDialogBase()
        {
            Button btnOK = new Button { Location = new Point(68, 102), Size = new Size(75, 23), Text = "OK", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Location = new Point(149, 102), Size = new Size(75, 23), Text = "Cancel", DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] {
                new Label { Location = new Point(8, 12), AutoSize = true, Text = "Server:" }, cbServers, cbSSPI,
                new Label { Location = new Point(8, 59), AutoSize = true, Text = "User ID:" }, tbUserID,
                new Label { Location = new Point(8, 83), AutoSize = true, Text = "Password:" }, tbPassword,
                btnOK, btnCancel, btnOptions });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(314, 127);
            cbSSPI.CheckedChanged += (sender, e) => tbUserID.Enabled = tbPassword.Enabled = !cbSSPI.Checked;
            btnOptions.Click += (sender, e) => ShowExtendedMode();
        }

        /// <summary>The server can only be chosen when this is false.</summary>
        public bool DisableServerSelection { get; set; }

        /// <summary>The data source whose connection string the dialog builds.</summary>
        public IRelationalDataSource RelationalDataSource { get; set; }

        /// <summary>Shows the extended settings; the base dialog has none.</summary>
        protected virtual void ShowExtendedMode()
        {
        }

        /// <summary>
        /// Quotes an initialization value that holds a separator, a quote or outer blanks, doubling the
        /// double quotes inside, so that the OLE DB connection string parses it as one value.
        /// </summary>
        protected string GetEnclosedInitParameter(string value)
        {
            if (value.IndexOfAny(new[] { ';', '=', '\'', '"' }) < 0 && value.Trim() == value)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The connection string for the chosen server and login.</summary>
        internal virtual string GetConnectionString()
        {
            return string.Format("Provider={0};Data Source={1};Connect Timeout={2};{3}Unique ID={4};",
                RelationalDataSource.GetProgId(),
                GetEnclosedInitParameter(cbServers.Text),
                Constants.CONST_CONNECTION_TIMEOUT,
                cbSSPI.Checked ? "Integrated Security=SSPI;"
                    : string.Format("User ID={0};Password={1};", GetEnclosedInitParameter(tbUserID.Text), GetEnclosedInitParameter(tbPassword.Text)),
                Guid.NewGuid());
        }
    }
}
