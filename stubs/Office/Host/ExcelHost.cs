// Host example for the Office stand-in: does what the spreadsheet host does with an add-in, no more.
// It loads the add-in assembly named on the command line (default PIAFBuilder.dll beside it),
// creates its AddInBase class with the factory on a stand-in application holding one empty sheet,
// runs its start-up, creates its ribbons and raises their Load, then shows the ribbon controls and
// the sheet in a window: a click raises the control's Click, and closing the window raises Shutdown.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    internal class Services : IServiceProvider, IHostItemProvider
    {
        public readonly Excel.Application Application = new Excel.Application();

        public object GetService(Type serviceType) { return this; }

        public object GetHostObject(Type primaryType, string primaryCookie) { return Application; }
    }

    internal class HostForm : Form
    {
        private readonly Services services;
        /// <summary>
        /// The grid shows 12 columns by 30 rows, far fewer than the 16,384 columns by 1,048,576
        /// rows of a worksheet in the spreadsheet program, so cells of the sheet beyond it are
        /// neither shown nor editable here.
        /// </summary>
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ColumnCount = 12, RowCount = 30 };
        private readonly FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 250, AutoScroll = true };
        private readonly AddInBase addIn;
        private bool filling;

        public HostForm(string addInPath)
        {
            Text = "Spreadsheet host - " + Path.GetFileName(addInPath);
            ClientSize = new Size(1280, 760);
            services = new Services();
            Type addInType = Assembly.LoadFrom(addInPath).GetTypes().First(t => typeof(AddInBase).IsAssignableFrom(t));
            addIn = (AddInBase)Activator.CreateInstance(addInType, new Microsoft.Office.Tools.Excel.ApplicationFactory(), services);
            foreach (RibbonBase r in addIn.Load().OfType<RibbonBase>())
            {
                r.PerformLoad();
                foreach (RibbonGroup group in r.Tabs.SelectMany(t => t.Groups))
                    ribbon.Controls.Add(GroupBox(group));
            }
            grid.CellValueChanged += (s, e) => { if (!filling) Sheet.Cells[e.RowIndex + 1, e.ColumnIndex + 1] = grid[e.ColumnIndex, e.RowIndex].Value; };
            grid.SelectionChanged += (s, e) => SelectCells();
            Controls.Add(grid);
            Controls.Add(ribbon);
            ShowSheet();
        }

        private Excel.Worksheet Sheet { get { return (Excel.Worksheet)services.Application.ActiveSheet; } }

        private Control GroupBox(RibbonGroup group)
        {
            var box = new GroupBox { Text = group.Label, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            var panel = new FlowLayoutPanel { Location = new Point(6, 18), AutoSize = true, MaximumSize = new Size(560, 400) };
            foreach (RibbonControl control in group.Items)
                panel.Controls.Add(ControlFor(control));
            if (group.DialogLauncher != null)
                panel.Controls.Add(Button("...", (s, e) => Run(group.PerformDialogLauncherClick)));
            box.Controls.Add(panel);
            return box;
        }

        private Control ControlFor(RibbonControl control)
        {
            var check = control as RibbonCheckBox;
            var combo = control as RibbonComboBox;
            var button = control as RibbonButton;
            var items = control is RibbonMenu ? ((RibbonMenu)control).Items : control is RibbonSplitButton ? ((RibbonSplitButton)control).Items : null;
            if (check != null)
            {
                var box = new CheckBox { Text = check.Label, Checked = check.Checked, AutoSize = true, Enabled = check.Enabled, Tag = control };
                box.Click += (s, e) => { check.Checked = box.Checked; Run(check.PerformClick); };
                return box;
            }
            if (combo != null)
            {
                var box = new ComboBox { Text = combo.Text, Width = 120, Enabled = combo.Enabled, Tag = control };
                box.Items.AddRange(combo.Items.Select(i => i.Label).ToArray());
                box.SelectedIndexChanged += (s, e) => Run(() => combo.PerformTextChanged(box.Text));
                return box;
            }
            if (items != null)
            {
                var menu = new ContextMenuStrip();
                if (button != null)
                    menu.Items.Add(control.Label, null, (s, e) => Run(button.PerformClick));
                AddItems(menu.Items, items);
                Button open = Button(control.Label + " \u25be", null);
                open.Click += (s, e) => menu.Show(open, new Point(0, open.Height));
                open.Tag = control;
                return open;
            }
            if (button != null)
                return Button(control.Label, (s, e) => Run(button.PerformClick), control);
            return new Label { Text = control.Label, AutoSize = true, Tag = control };
        }

        /// <summary>Menu entries for the items of a menu or split button; a nested one opens its own items.</summary>
        private void AddItems(ToolStripItemCollection entries, System.Collections.Generic.IEnumerable<RibbonControl> items)
        {
            foreach (RibbonControl item in items)
            {
                var itemButton = item as RibbonButton;
                var nested = item is RibbonMenu ? ((RibbonMenu)item).Items : item is RibbonSplitButton ? ((RibbonSplitButton)item).Items : null;
                var entry = new ToolStripMenuItem(item.Label) { Tag = item };
                if (nested != null && nested.Count > 0)
                {
                    if (itemButton != null)
                        entry.DropDownItems.Add(item.Label, null, (s, e) => Run(itemButton.PerformClick));
                    AddItems(entry.DropDownItems, nested);
                }
                else if (itemButton != null)
                    entry.Click += (s, e) => Run(itemButton.PerformClick);
                entries.Add(entry);
            }
        }

        private static Button Button(string text, EventHandler click, object tag = null)
        {
            var button = new Button { Text = text, AutoSize = true, Tag = tag };
            if (click != null)
                button.Click += click;
            return button;
        }

        /// <summary>Runs a ribbon callback; an exception it lets out is shown, as the spreadsheet program does, and the host goes on.</summary>
        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            ShowSheet();
        }

        /// <summary>Shows the sheet's cells and the ribbon controls' current labels and states.</summary>
        private void ShowSheet()
        {
            filling = true;
            object value = Sheet.UsedRange.Value;
            var cells = value as object[,];
            for (int r = 0; r < grid.RowCount; r++)
                for (int c = 0; c < grid.ColumnCount; c++)
                    grid[c, r].Value = cells != null ? (r < cells.GetLength(0) && c < cells.GetLength(1) ? cells[r + 1, c + 1] : null) : (r == 0 && c == 0 ? value : null);
            filling = false;
            foreach (Control c in ribbon.Controls.Cast<Control>().SelectMany(g => g.Controls[0].Controls.Cast<Control>()))
            {
                var control = c.Tag as RibbonControl;
                if (control == null)
                    continue;
                c.Enabled = control.Enabled;
                // After each callback only Enabled and the labels of plain controls are brought up
                // to date: a check box's Checked, a combo box's Text and items, and the labels of
                // combo boxes, menus and split buttons stay as they were when first built, whereas
                // the spreadsheet program's ribbon shows such changes made from code.
                if (!(control is RibbonComboBox) && !(control is RibbonMenu) && !(control is RibbonSplitButton))
                    c.Text = control.Label;
            }
        }

        private void SelectCells()
        {
            if (filling || grid.SelectedCells.Count == 0)
                return;
            var cells = grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            Sheet.get_Range(Sheet.Cells[cells.Min(c => c.RowIndex) + 1, cells.Min(c => c.ColumnIndex) + 1],
                Sheet.Cells[cells.Max(c => c.RowIndex) + 1, cells.Max(c => c.ColumnIndex) + 1]).Select();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            addIn.Unload();
            base.OnFormClosed(e);
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new HostForm(Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PIAFBuilder.dll"))));
        }
    }
}
