// Stand-in for the dialogs of the OSIsoft.AF.UI library: choosing a PI system and database of the
// AF stand-in's store (ConnectDatabaseDialog, DatabaseSearchDialog), a date (DateTimeDialog), a
// name (used by AFOperations.NewPISystem) and the version list (AFVersionCompareDlg).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>A dialog laid out as a fill area above a row of OK and Cancel.</summary>
    public partial class AFOkCancelForm : Form
    {
        protected readonly TableLayoutPanel Body = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
        protected readonly Button OkButton = new Button { Text = "OK", DialogResult = DialogResult.OK };

        public AFOkCancelForm(string title)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = MaximizeBox = false;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(OkButton);
            Body.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            Body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(Body);
            Controls.Add(buttons);
            AcceptButton = OkButton;
            CancelButton = cancel;
        }

        protected void AddRow(string label, Control control)
        {
            control.Dock = DockStyle.Fill;
            Body.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            Body.Controls.Add(control);
        }
    }

    /// <summary>Lists the PI systems of the store and the databases of the chosen one.</summary>
    public partial class AFDatabasePicker : AFOkCancelForm
    {
        private readonly ComboBox systems = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ListBox databases = new ListBox { Height = 160 };

        public AFDatabasePicker(string title, string systemName, string databaseName) : base(title)
        {
            ClientSize = new Size(360, 240);
            AddRow("PI System:", systems);
            AddRow("Database:", databases);
            var all = new PISystems();
            foreach (PISystem system in all)
                systems.Items.Add(system);
            systems.SelectedIndexChanged += (s, e) => ListDatabases(null);
            databases.DoubleClick += (s, e) => { if (databases.SelectedItem != null) { DialogResult = DialogResult.OK; } };
            Select(all[systemName ?? ""] ?? all.DefaultPISystem, databaseName);
        }

        /// <summary>Shows a system and selects one of its databases by name (else its default).</summary>
        protected void Select(PISystem system, string databaseName)
        {
            if (system == null)
                return;
            if (!systems.Items.Contains(system))
                systems.Items.Add(system);
            systems.SelectedItem = system;
            ListDatabases(databaseName);
        }

        private void ListDatabases(string databaseName)
        {
            var system = systems.SelectedItem as PISystem;
            databases.Items.Clear();
            if (system == null)
                return;
            foreach (AFDatabase db in system.Databases)
                databases.Items.Add(db);
            databases.SelectedItem = system.Databases[databaseName ?? ""] ?? system.Databases.DefaultDatabase;
        }

        public PISystem PISystem { get { return systems.SelectedItem as PISystem; } }

        public bool MultiSelect
        {
            get { return databases.SelectionMode == SelectionMode.MultiExtended; }
            set { databases.SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        protected AFDatabase SelectedDatabase { get { return databases.SelectedItem as AFDatabase; } }

        /// <summary>OK connects to the chosen PI system.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (SelectedDatabase == null)
                    e.Cancel = true;
                else
                    PISystem.Connect(true, this);
            }
            base.OnFormClosing(e);
        }
    }

    public partial class ConnectDatabaseDialog : AFDatabasePicker
    {
        public ConnectDatabaseDialog(string systemName, string databaseName) : base("Connect to Database", systemName, databaseName)
        {
        }

        /// <summary>Asked to check whether the user should run elevated; there is no elevation on this platform.</summary>
        public bool CheckForUACElevation { get; set; }

        public AFDatabase Database { get { return DialogResult == DialogResult.OK ? SelectedDatabase : null; } }
    }

    public partial class DatabaseSearchDialog : AFDatabasePicker
    {
        public DatabaseSearchDialog() : base("Select Database", null, null)
        {
        }

        public AFDatabase Database
        {
            get { return SelectedDatabase; }
            set { if (value != null) Select(value.PISystem, value.Name); }
        }
    }

    public partial class DateTimeDialog : AFOkCancelForm
    {
        private readonly DateTimePicker picker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss" };

        public DateTimeDialog() : base("Query Date")
        {
            ClientSize = new Size(300, 80);
            AddRow("Date:", picker);
        }

        public DateTime Value
        {
            get { return picker.Value; }
            set { picker.Value = value; }
        }

        /// <summary>Shows the dialog just below the screen rectangle of the control that opened it.</summary>
        public DialogResult ShowDialog(IWin32Window owner, Rectangle below)
        {
            StartPosition = FormStartPosition.Manual;
            Location = new Point(below.Left, below.Bottom);
            return ShowDialog(owner);
        }
    }

    /// <summary>Asks for one name.</summary>
    public partial class AFNameDialog : AFOkCancelForm
    {
        private readonly TextBox name = new TextBox();

        public AFNameDialog(string title, string label, string value) : base(title)
        {
            ClientSize = new Size(320, 70);
            name.Text = value;
            AddRow(label, name);
        }

        public string Value { get { return name.Text.Trim(); } }
    }

    /// <summary>Lists versions of objects.</summary>
    public partial class AFVersionCompareDlg : Form
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details };

        public AFVersionCompareDlg()
        {
            Text = "Versions";
            list.Columns.Add("Object", 200);
            list.Columns.Add("Effective Date", 160);
            Controls.Add(list);
        }

        public void SetCollection(IList<AFVersion> versions)
        {
            list.Items.Clear();
            foreach (AFVersion version in versions)
                list.Items.Add(new ListViewItem(new[] { version.Owner.GetPath(), version.EffectiveDate.ToString() }));
        }
    }
}
