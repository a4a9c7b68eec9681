/*
 * Drives the AF Explorer main form through an ExplorerHost and checks what each menu item, toolbar
 * button and dialog changes in the title, the open database, the stored system text or the
 * registry. Each test builds its own host in a using block, so the form and the host's setup are
 * disposed before the next test. Modal dialogs are answered by a callback given to host.Click or
 * registered with Answer, and that callback must exist before the action that opens the dialog,
 * because the action blocks until the dialog closes. Two tests use P008.PlugInHost for its element
 * tree instead, and one starts the program as a separate process and answers its box with xdotool.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AFExplorer;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;
using static BackEnd.Tests.P017.ExplorerHost;

namespace BackEnd.Tests.P017
{
    /// <summary>
    /// xUnit runs tests that share the WinForms collection one at a time, which matters here
    /// because they share Application.OpenForms and the current user's registry key.
    /// </summary>
    [Collection("WinForms")]
    public class ExplorerTests
    {
        [Fact]
        public void StartsOnTheDatabaseWithTheFoundPlugIn()
        {
            // The title is checked only by its prefix, since a query date or a path can be added
            // around the database name.
            using (var host = new ExplorerHost())
            {
                Assert.StartsWith("AF Explorer - Db", host.Form.Text);
                Assert.Equal("Test", host.Navigator.Name);
                Assert.Same(host.Db, host.Navigator.Database);

                // The result of FindPlugins is ignored. The second form is built after this call
                // and is still expected to title itself after Db.
                PluginServices.FindPlugins(host.Store, false); // a folder without plug-ins
                // The second form is given the database and the Plant element's path. Its using
                // block disposes it before the host is disposed.
                using (var bare = new frmAFExplorer(host.Db, "", host.Db.Elements["Plant"].GetPath(), "", false, false))
                    Assert.StartsWith("AF Explorer - Db", bare.Text);
            }
        }

        [Fact]
        public void SwitchingNavigatorsMovesTheirMenuAndToolbarItems()
        {
            using (var host = new ExplorerHost())
            {
                // first is the navigator the host starts on. second is looked up by the name
                // Second from the host plug-in that owns first.
                AFNavigatorPlugIn first = host.Navigator, second = first.HostPlugIn.GetNavigatorPlugIn("Second");
                Assert.Equal("#Test menu,#Test view,#Test tool", Merged(host));
                // Going to second, back to first, then to second again checks both leaving the
                // starting navigator and returning to one shown earlier. Merged must then hold
                // exactly one set, so the old items have to be removed as well as the new ones
                // added.
                foreach (AFNavigatorPlugIn nav in new[] { second, first, second })
                {
                    nav.NavigationButton.PerformClick();
                    // DoEvents runs the work queued by the click before the assertions read the
                    // form.
                    Application.DoEvents();
                    Assert.Same(nav, host.Navigator);
                    // For nav named Second the expected text is "#Second menu,#Second view,#Second
                    // tool", so no "#Test" item may remain anywhere.
                    Assert.Equal(string.Format("#{0} menu,#{0} view,#{0} tool", nav.Name), Merged(host));
                }
            }
        }

        /// <summary>
        /// Joins with commas the texts that start with "#", taken from the top-level menu items,
        /// then their direct drop-down items, then the toolbar items. That concatenation order is
        /// why the expected strings read menu, view, tool. Deeper submenu levels are not searched.
        /// </summary>
        static string Merged(ExplorerHost host)
        {
            var menu = (MenuStrip)Get(host.Form, "menuStrip1");
            var items = menu.Items.Cast<ToolStripItem>()
                .Concat(menu.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()))
                .Concat(((ToolStrip)Get(host.Form, "toolStrip")).Items.Cast<ToolStripItem>());
            return string.Join(",", items.Select(i => i.Text).Where(t => t.StartsWith("#")));
        }

        [Fact]
        public void StartsWithoutADatabase()
        {
            // With withDatabase false the navigator is expected to have no database and Check In
            // to be disabled.
            using (var host = new ExplorerHost(withDatabase: false))
            {
                Assert.Null(host.Navigator.Database);
                Assert.False(((ToolStripItem)Get(host.Form, "btnCheckIn")).Enabled);
            }
        }

        [Fact]
        public void RefusesUnsignedPlugInsAtTheDefaultLevel()
        {
            using (var host = new ExplorerHost())
            {
                // DeleteValue with one argument throws if PlugInVerifyLevel is absent, so the
                // value must already be in this key while the host is open. Once it is removed the
                // default level applies, and FindPlugins on the host's plug-in folder is expected
                // to return null.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserSettings.AFExplorerRegistryKey))
                    key.DeleteValue("PlugInVerifyLevel");
                Assert.Null(PluginServices.FindPlugins(host.PlugInDir, false));
            }
        }

        [Fact]
        public void SwitchesToTheDatabaseChosenInTheDialog()
        {
            using (var host = new ExplorerHost())
            {
                // Index 1 picks the second entry in the dialog's single list box, which the
                // assertions expect to be the database named Other.
                host.Click("databaseToolStripMenuItem", dlg =>
                {
                    All(dlg).OfType<ListBox>().Single().SelectedIndex = 1;
                    Press(dlg, "OK");
                });
                Assert.StartsWith("AF Explorer - Other", host.Form.Text);
                Assert.Equal("Other", host.Navigator.Database.Name);
            }
        }

        [Fact]
        public void SetsTheQueryDateFromTheDialogAndTheShortcuts()
        {
            using (var host = new ExplorerHost())
            {
                // The date has no Kind and whole seconds, so it compares directly with
                // QueryDate.LocalTime. Its ToString with the current culture also builds the
                // expected title.
                var date = new DateTime(2020, 1, 2, 10, 30, 0);
                host.Click("queryDateToolStripMenuItem", dlg =>
                {
                    All(dlg).OfType<DateTimePicker>().Single().Value = date;
                    Press(dlg, "OK");
                });
                Assert.Equal(date, host.Db.QueryDate.LocalTime);
                Assert.StartsWith("AF Explorer - Db [Query Date = " + date + "]", host.Form.Text);

                // Each shortcut is checked right after its own click, because every click
                // overwrites the query date.
                host.Click("setToTodayToolStripMenuItem");
                Assert.Equal(DateTime.Today, host.Db.QueryDate.LocalTime);
                // Reading UtcNow before and after the click bounds the instant that Set to Now can
                // have stored.
                DateTime before = DateTime.UtcNow;
                host.Click("setToNowStripMenuItem");
                Assert.InRange(host.Db.QueryDate.UtcTime, before, DateTime.UtcNow);
                host.Click("setToLatestToolStripMenuItem");
                // Set to Latest gives AFTime.MaxValue, and the title then has no query date part.
                Assert.Equal(AFTime.MaxValue, host.Db.QueryDate);
                Assert.DoesNotContain("Query Date", host.Form.Text);
            }
        }

        [Fact]
        public void ShowsThePISystemPropertiesAndConnectsFromConnections()
        {
            using (var host = new ExplorerHost())
            {
                // shown is assigned inside the callback because the dialog is closed by the time
                // Click returns.
                object shown = null;
                host.Click("pisystemToolStripMenuItem", dlg =>
                {
                    shown = All(dlg).OfType<PropertyGrid>().Single().SelectedObject;
                    dlg.Close();
                });
                Assert.Same(host.Db.PISystem, shown);

                // Disconnecting first makes the final connection depend on the Connections dialog.
                // Checking its first listed system and pressing OK is expected to connect it
                // again.
                host.Db.PISystem.Disconnect();
                host.Click("connectionsToolStripMenuItem", dlg =>
                {
                    All(dlg).OfType<ListView>().Single().Items[0].Checked = true;
                    Press(dlg, "OK");
                });
                Assert.True(host.Db.PISystem.ConnectionInfo.IsConnected);
            }
        }

        [Fact]
        public void ApplyWritesTheChangesAndCheckInReleasesThem()
        {
            using (var host = new ExplorerHost())
            {
                // Adding Pump changes only the database in memory. StoredSystem shows it only
                // after Apply, and Apply also leaves items checked out to this user.
                host.Db.Elements.Add("Pump");
                Assert.DoesNotContain("Pump", host.StoredSystem);
                host.Click("btnApplyChanges");
                Assert.Contains("<AFElement Name=\"Pump\"", host.StoredSystem);
                Assert.True(host.Db.HasItemsCheckedOutToMe);

                // The import is expected to leave CheckedOut="true" in the stored text. Check In
                // must then keep the Pump applied earlier, remove every CheckedOut attribute and
                // clear the checked-out state.
                host.Import("<AFElement Name='Fan' />");
                Assert.Contains("CheckedOut=\"true\"", host.StoredSystem);
                host.Click("btnCheckIn");
                Assert.Contains("<AFElement Name=\"Pump\"", host.StoredSystem);
                Assert.DoesNotContain("CheckedOut", host.StoredSystem);
                Assert.False(host.Db.HasItemsCheckedOutToMe);
            }
        }

        [Fact]
        public void UndoCheckOutDiscardsTheChangesAppliedOrNot()
        {
            using (var host = new ExplorerHost())
            {
                host.Db.Elements.Add("Fan");
                host.Click("btnApplyChanges");
                host.Db.Elements.Add("Pump");
                // Fan was applied and Pump was not. Answering Yes must discard both, keep the
                // stored Plant, and leave the navigator on the same database object.
                host.Click("btnUndoCheckOut", dlg => Press(dlg, "Yes"));
                Assert.Null(host.Db.Elements["Pump"]);
                Assert.Null(host.Db.Elements["Fan"]);
                Assert.DoesNotContain("Fan", host.StoredSystem);
                Assert.NotNull(host.Db.Elements["Plant"]);
                Assert.Same(host.Db, host.Navigator.Database);
                Assert.False(host.Db.HasItemsCheckedOutToMe);
            }
        }

        [Fact]
        public void ClosingWithPendingChangesAsksAndChecksIn()
        {
            using (var host = new ExplorerHost())
            {
                host.Import("<AFElement Name='Pump' />");
                string asked = null;
                // The handler is registered before Close because Close opens the commit dialog
                // modally. The dialog's type name records which dialog asked.
                Answer(dlg => { asked = dlg.GetType().Name; Press(dlg, "Check In"); });
                host.Form.Close();
                Assert.Equal("frmCommitChanges", asked);
                Assert.True(host.Form.IsDisposed);
                Assert.Contains("<AFElement Name=\"Pump\"", host.StoredSystem);
                Assert.DoesNotContain("CheckedOut", host.StoredSystem);
            }
        }

        [Fact]
        public void RefreshReadsWhatAnotherProgramStored()
        {
            using (var host = new ExplorerHost())
            {
                // The file is named after the PI system plus .xml inside the store. Renaming Plant
                // to Mill there lets Refresh prove that it reread the file instead of keeping the
                // loaded tree.
                string file = Path.Combine(host.Store, host.Db.PISystem.Name + ".xml");
                File.WriteAllText(file, host.StoredSystem.Replace("Name=\"Plant\"", "Name=\"Mill\""));
                host.Click("btnRefresh");
                Assert.NotNull(host.Db.Elements["Mill"]);
                Assert.Null(host.Db.Elements["Plant"]);
            }
        }

        [Fact]
        public void SavesAndLoadsALibrary()
        {
            using (var host = new ExplorerHost())
            {
                // The template is saved to library.xml, removed from the database, then loaded
                // back from the same file. Finding it again shows that the load read the file.
                host.Db.ElementTemplates.Add("Pump");
                string file = Path.Combine(host.Store, "library.xml");
                host.Click("menuItemSaveAsLibrary", dlg => ChooseFile(dlg, file, "Save"));
                Assert.Contains("Pump", File.ReadAllText(file));

                host.Db.ElementTemplates.Remove("Pump");
                host.Click("menuItemLoadLibrary", dlg => ChooseFile(dlg, file, "Open"));
                Assert.NotNull(host.Db.ElementTemplates["Pump"]);
            }
        }

        /// <summary>
        /// Types the path into the first editable drop-down combo box of a file dialog, treated as
        /// the file-name field, then presses the named button.
        /// </summary>
        static void ChooseFile(Form dlg, string file, string button)
        {
            All(dlg).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            Press(dlg, button);
        }

        [Fact]
        public void ViewMenuTogglesToolbarStatusBarPaletteAndID()
        {
            using (var host = new ExplorerHost())
            {
                // Each click flips one option. The toolbar and status bar are expected shown and
                // the status ID hidden before these clicks.
                host.Click("menuViewToolbar");
                host.Click("menuViewStatusBar");
                host.Click("menuShowPalette");
                host.Click("menuStatusBarShowID");
                Assert.False(((Control)Get(host.Form, "toolStrip")).Visible);
                Assert.False(((Control)Get(host.Form, "statusStrip")).Visible);
                Assert.False(((SplitContainer)Get(host.Form, "splitContainer2")).Panel2Collapsed);  // hidden by default, shown by the click
                Assert.True(((ToolStripItem)Get(host.Form, "statusID")).Available);
            }
        }

        [Fact]
        public void BackAndForwardWalkTheHistoryOfTheElementNavigator()
        {
            // P008.PlugInHost provides an element tree that holds Area and Pump nodes.
            using (var host = new P008.PlugInHost())
            {
                AFTreeView tree = P008.PlugInHost.Tree(host.Select("Elements"));
                // Pumping messages after each selection lets it register with the navigator before
                // the next one, so the history reads Area, then Pump.
                foreach (string shown in new[] { "Area", "Pump" })
                {
                    tree.SelectedNode = P008.PlugInHost.Node(tree.Nodes, shown);
                    P008.PlugInHost.Pump();
                }
                P008.PlugInHost.Press(host.Form, "btnBack");
                Assert.Equal("Area", tree.SelectedNode.Text);
                P008.PlugInHost.Press(host.Form, "btnForward");
                Assert.Equal("Pump", tree.SelectedNode.Text);
                // After Forward returns to the newest entry, nothing is ahead of it, so Forward is
                // expected to be disabled.
                Assert.False(((ToolStripItem)Get(host.Form, "btnForward")).Enabled);
            }
        }

        [Fact]
        public void OptionsShowThePathInTheTitle()
        {
            using (var host = new ExplorerHost())
            {
                host.Click("optionsToolStripMenuItem", dlg =>
                {
                    // The check box is found by text containing "title bar". Single throws if no
                    // box or several boxes match.
                    All(dlg).OfType<CheckBox>().Single(c => c.Text.Contains("title bar")).Checked = true;
                    Press(dlg, "OK");
                });
                // With the option on, the title starts with "Using", then the database path and a
                // colon, before the usual title.
                Assert.StartsWith("Using " + host.Db.GetPath() + ": AF Explorer - ", host.Form.Text);
            }
        }

        [Fact]
        public void AboutListsTheVersionsAndPlugIns()
        {
            using (var host = new ExplorerHost())
            {
                string plugIn = null, version = null;
                host.Click("menuAbout", dlg =>
                {
                    // The first About list row and label1 are read inside the callback, before OK
                    // closes the dialog.
                    plugIn = All(dlg).OfType<ListView>().Single().Items[0].Text;
                    version = ((Label)Get(dlg, "label1")).Text;
                    Press(dlg, "OK");
                });
                Assert.Equal("TestExplorerPlugIn", plugIn);
                Assert.Equal("PI System Explorer Version 1.0.0", version);
            }
        }

        [Fact]
        public void NavigationPaneOptionsSaveWhatTheUserUnchecked()
        {
            using (var host = new ExplorerHost())
            {
                host.Click("navigationPaneOptionsToolStripMenuItem", dlg =>
                {
                    // Unchecking the first navigation pane entry is expected to be saved under
                    // ItemStates as a value named Test, holding the int of
                    // MovableItemState.UserAddedThroughDialog.
                    All(dlg).OfType<ListView>().Single().Items[0].Checked = false;
                    Press(dlg, "OK");
                });
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserSettings.AFExplorerRegistryKey + @"\ItemStates"))
                    Assert.Equal((int)MovableItemState.UserAddedThroughDialog, key.GetValue("Test"));
            }
        }

        [Fact]
        public void OpensTheNavigatorInANewWindow()
        {
            using (var host = new ExplorerHost())
            {
                ((ContextMenuStrip)Get(host.Form, "menuNavigator")).Tag = host.Navigator.NavigationButton;
                // The context menu's Tag, set just above to the navigation button, tells the
                // command which navigator to open. The click is then expected to add a second
                // frmAFExplorer to Application.OpenForms.
                host.Click("menuOpenInNewWindow");
                var second = Application.OpenForms.OfType<frmAFExplorer>().Single(f => f != host.Form);
                // The private terminateNow field of the second window is set by reflection before
                // it is closed. Its title is read afterwards to confirm that it opened on Db.
                Set(second, "terminateNow", true);
                second.Close();
                Assert.StartsWith("AF Explorer - Db", second.Text);
            }
        }

        [Fact]
        public void CommandFromAnotherProcessSelectsThePathInTheElementNavigator()
        {
            using (var host = new P008.PlugInHost())
            {
                AFTreeView tree = P008.PlugInHost.Tree(host.Select("Elements"));
                // ProcessCopyData receives the same /Path= argument text that a second process
                // would send. The quoted path Area\Pump must become the tree's AF selection.
                Call(host.Form, "ProcessCopyData", "/Path=\"Area\\Pump\"");
                Assert.Same(host.Db.Elements["Area"].Elements["Pump"], tree.AFSelection);
            }
        }

        // the program reads its own process's command line, so it runs as a process and the box is answered through X
        [Fact]
        public void HelpShowsItsBoxAndEndsTheProgram()
        {
            // Runs xdotool under timeout 60, so one call can hang the test for at most a minute,
            // and returns its trimmed standard output, such as a window id from search. Output is
            // read to the end before WaitForExit, so a full pipe cannot stall the child.
            string X(string args)
            {
                var info = new ProcessStartInfo("timeout", "60 xdotool " + args) { UseShellExecute = false, RedirectStandardOutput = true };
                using (Process xdotool = Process.Start(info))
                {
                    string output = xdotool.StandardOutput.ReadToEnd().Trim();
                    xdotool.WaitForExit();
                    return output;
                }
            }
            // The explorer assembly runs under mono with /? as its only argument. UseShellExecute
            // false gives a Process that can be waited on and killed.
            using (Process explorer = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(frmAFExplorer).Assembly.Location + "\" /?") { UseShellExecute = false }))
            {
                try
                {
                    // search --sync waits for a window titled exactly "Command Line Help" and
                    // prints its id. An empty result means the search ended without finding one,
                    // for example when the timeout stopped it.
                    string box = X("search --sync --name \"^Command Line Help$\"");
                    Assert.NotEqual("", box);
                    // Pressing Return in the focused box dismisses it, and the program is then
                    // expected to exit by itself with code 0 within 30 seconds.
                    X("windowfocus " + box + " key Return");
                    Assert.True(explorer.WaitForExit(30000));
                    Assert.Equal(0, explorer.ExitCode);
                }
                finally
                {
                    // Kills the process only if it is still running, so a failed assertion does
                    // not leave it behind.
                    if (!explorer.HasExited) explorer.Kill();
                }
            }
        }
    }
}
