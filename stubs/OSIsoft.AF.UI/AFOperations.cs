// Stand-in for OSIsoft.AF.UI.AFOperations: the explorer's operations on the AF stand-in (check in,
// undo check out, refresh, library files, new PI system, options, properties and connections),
// each asking the user first the way its flags say.
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace OSIsoft.AF.UI
{
    public delegate void OptionsUpdatedEventHandler(EventArgs e);

    public static partial class AFOperations
    {
        private const string OptionsKey = UserSettings.AFCommonRegPath + @"\Options";

        /// <summary>Turns the PI systems' change events off while a long import runs.</summary>
        public static bool DisableEventsDuringImport { get; set; }

        public static bool ShowTheCheckInDialog { get { return GetOption("ShowTheCheckInDialog", true); } set { SetOption("ShowTheCheckInDialog", value); } }
        public static bool ShowTheUndoCheckOutDialog { get { return GetOption("ShowTheUndoCheckOutDialog", true); } set { SetOption("ShowTheUndoCheckOutDialog", value); } }
        public static bool DisplayPISystemPathInTitleBar { get { return GetOption("DisplayPISystemPathInTitleBar", false); } set { SetOption("DisplayPISystemPathInTitleBar", value); } }

        public static event OptionsUpdatedEventHandler OptionsUpdated;

        private static bool GetOption(string name, bool defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(OptionsKey))
                return key == null ? defaultValue : Convert.ToBoolean(key.GetValue(name, defaultValue));
        }

        private static void SetOption(string name, bool value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(OptionsKey))
                key.SetValue(name, value.ToString());
        }

        private static bool Confirm(IWin32Window owner, string title, string question, string[] paths)
        {
            var text = new StringBuilder(question).AppendLine().AppendLine();
            foreach (string path in paths.Take(20))
                text.AppendLine(path);
            if (paths.Length > 20)
                text.AppendLine("...");
            return MessageBox.Show(owner, text.ToString(), title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>Checks in what the user has checked out of the PI system itself.</summary>
        public static bool CheckInPISystem(IWin32Window owner, PISystem system, ref bool needsCheckIn)
        {
            if (system.HasItemsCheckedOutToMe)
                system.CheckIn();
            needsCheckIn = false;
            return true;
        }

        /// <summary>Checks in the database's checked-out objects, after listing them when showDialog is set.</summary>
        public static bool CheckInDatabase(IWin32Window owner, AFDatabase database, bool showDialog, ref bool needsCheckIn)
        {
            if (database.HasItemsCheckedOutToMe)
            {
                if (showDialog && !Confirm(owner, AFMenu.GetMenuText(AFMenu.MenuCommand.CheckIn, true), "Check in these objects?", database.GetCheckedOutPaths()))
                    return false;
                database.CheckIn();
            }
            needsCheckIn = false;
            return true;
        }

        /// <summary>Discards the database's checked-out changes, after asking when confirm or showDialog is set.</summary>
        public static bool UndoDatabaseCheckOut(IWin32Window owner, AFDatabase database, bool confirm, bool showDialog, ref bool needsCheckIn)
        {
            if (database.HasItemsCheckedOutToMe)
            {
                if ((confirm || showDialog) && !Confirm(owner, AFMenu.GetMenuText(AFMenu.MenuCommand.UndoCheckOut, true), "Discard the changes to these objects?", database.GetCheckedOutPaths()))
                    return false;
                database.UndoCheckOut(false);
                Done();
            }
            needsCheckIn = false;
            return true;
        }

        public static bool UndoPISystemCheckOut(IWin32Window owner, PISystem system, bool confirm, ref bool needsCheckIn)
        {
            if (system.HasItemsCheckedOutToMe)
            {
                if (confirm && !Confirm(owner, AFMenu.GetMenuText(AFMenu.MenuCommand.UndoCheckOut, true), "Discard the changes to " + system.Name + "?", new string[0]))
                    return false;
                system.UndoCheckOut();
                Done();
            }
            needsCheckIn = false;
            return true;
        }

        /// <summary>Asks for a name and adds a PI system of that name to the store.</summary>
        public static PISystem NewPISystem(IWin32Window owner, PISystems systems, string name, bool showDialog)
        {
            if (showDialog)
                using (var dlg = new AFNameDialog("New PI System", "Name:", string.IsNullOrEmpty(name) ? Environment.MachineName : name))
                {
                    if (dlg.ShowDialog(owner) != DialogResult.OK)
                        return null;
                    name = dlg.Value;
                }
            return string.IsNullOrEmpty(name) ? null : systems.Add(name);
        }

        /// <summary>Reads the database again from the store, keeping what the user has checked out.</summary>
        public static void Refresh(AFDatabase database, bool refreshAll)
        {
            // In this stub `refreshAll` is ignored, so only the given database is refreshed. A
            // null database only runs `Done`.
            if (database != null)
                database.Refresh();
            Done();
        }

        /// <summary>Imports a library file (templates, categories, enumeration sets, tables) into the database.</summary>
        public static void LoadLibrary(IWin32Window owner, AFDatabase database)
        {
            using (var dlg = new OpenFileDialog { Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*", Title = "Load Library" })
            {
                if (database == null || dlg.ShowDialog(owner) != DialogResult.OK)
                    return;
                try
                {
                    using (XmlReader reader = XmlReader.Create(dlg.FileName))
                        database.PISystem.ImportXml(database, PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.CreateCategories, reader, null);
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(owner, dlg.Title, null, ex);
                }
            }
        }

        /// <summary>Exports the database's element templates, with their categories and types, to a library file.</summary>
        public static void SaveAsLibrary(IWin32Window owner, AFDatabase database)
        {
            using (var dlg = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml", Title = "Save As Library", FileName = database == null ? "" : database.Name + " Library.xml" })
            {
                if (database == null || dlg.ShowDialog(owner) != DialogResult.OK)
                    return;
                try
                {
                    using (XmlWriter writer = XmlWriter.Create(dlg.FileName, new XmlWriterSettings { Indent = true }))
                        database.PISystem.ExportXml(database.ElementTemplates, PIExportMode.IncludeCategoriesAndTypes, writer, null, null, null);
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(owner, dlg.Title, null, ex);
                }
            }
        }

        /// <summary>Shows the explorer's options; OK saves them and raises OptionsUpdated.</summary>
        public static void ShowOptionPages(IWin32Window owner, object page, object obj, object context, bool readOnly)
        {
            using (var dlg = new AFOkCancelForm("Options"))
            {
                var checkIn = new CheckBox { Text = "Show the check-in dialog", AutoSize = true, Checked = ShowTheCheckInDialog };
                var undo = new CheckBox { Text = "Show the undo check-out dialog", AutoSize = true, Checked = ShowTheUndoCheckOutDialog };
                var path = new CheckBox { Text = "Show the PI System path in the title bar", AutoSize = true, Checked = DisplayPISystemPathInTitleBar };
                var list = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
                list.Controls.AddRange(new Control[] { checkIn, undo, path });
                dlg.Controls.Add(list);
                list.BringToFront();
                dlg.ClientSize = new System.Drawing.Size(320, 130);
                if (dlg.ShowDialog(owner) != DialogResult.OK || readOnly)
                    return;
                ShowTheCheckInDialog = checkIn.Checked;
                ShowTheUndoCheckOutDialog = undo.Checked;
                DisplayPISystemPathInTitleBar = path.Checked;
            }
            if (OptionsUpdated != null)
                OptionsUpdated(EventArgs.Empty);
        }

        /// <summary>Shows an object's properties.</summary>
        public static void ShowProperties(IWin32Window owner, object obj, object context, object path, object selection, bool readOnly)
        {
            using (var dlg = new Form { Text = obj + " Properties", ClientSize = new System.Drawing.Size(380, 320), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
            {
                // In this stub `context`, `path`, `selection` and `readOnly` are ignored, so the
                // grid lets the user edit `obj` even when `readOnly` is set. The library's
                // properties dialog honours `readOnly`.
                dlg.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = obj, ToolbarVisible = false });
                dlg.ShowDialog(owner);
            }
        }

        /// <summary>Lists the PI systems of the store with their connection state; unless readOnly, connects or disconnects the chosen one.</summary>
        public static void ShowPIConnections(IWin32Window owner, PISystem current, bool readOnly, bool showPIServers)
        {
            using (var dlg = new AFOkCancelForm("Connections"))
            {
                // In this stub `current` and `showPIServers` are ignored. Only the PI systems of a
                // new `PISystems` store are listed, and no servers are added when `showPIServers`
                // is set.
                var list = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = !readOnly, FullRowSelect = true };
                list.Columns.Add("PI System", 180);
                list.Columns.Add("Connected", 90);
                foreach (PISystem system in new PISystems())
                    list.Items.Add(new ListViewItem(new[] { system.Name, system.ConnectionInfo.IsConnected ? "Yes" : "No" }) { Tag = system, Checked = system.ConnectionInfo.IsConnected });
                dlg.Controls.Add(list);
                list.BringToFront();
                dlg.ClientSize = new System.Drawing.Size(320, 200);
                if (dlg.ShowDialog(owner) != DialogResult.OK || readOnly)
                    return;
                foreach (ListViewItem item in list.Items)
                {
                    var system = (PISystem)item.Tag;
                    if (item.Checked && !system.ConnectionInfo.IsConnected)
                        system.Connect(true, owner);
                    else if (!item.Checked && system.ConnectionInfo.IsConnected)
                        system.Disconnect();
                }
            }
        }
    }
}
