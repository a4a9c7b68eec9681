/*
 * Drives the units-of-measure navigator plug-in in a hosted designer form and checks both what its
 * list pages show and what the store's units database holds afterwards. Tests seed a Length class,
 * select list rows, answer the next dialog before the button that opens it is pressed, and run
 * idle processing so updates held back until the loop goes idle happen before any assertion.
 * Several tests refresh the units database before reading it, so the values checked come back from
 * the store rather than from objects still in memory.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;
using static BackEnd.Tests.P008.PlugInHost;

namespace BackEnd.Tests.P012
{
    [Collection("WinForms")]
    public class UOMPlugInTests
    {
        /// <summary>
        /// Returns the text of each row of the named list page in display order, so tests can
        /// compare it directly with arrays such as { "meter", "foot" }.
        /// </summary>
        static string[] Listed(Form designer, string page)
        {
            return ((AFListPage)Get(designer, page)).AFListView.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        /// <summary>What the message loop does when it runs out of messages (Pump's DoEvents does not).</summary>
        static void Idle()
        {
            // Order matters: idle handlers run first, then Pump processes whatever messages those
            // handlers posted.
            Application.RaiseIdle(System.EventArgs.Empty);
            Pump();
        }

        static T Find<T>(Control parent) where T : Control
        {
            // A direct child of type T wins over nested ones; otherwise each child's subtree is
            // searched in turn and the first match found is returned, or null if there is none.
            return parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }

        /// <summary>Answers the next file dialog with the path.</summary>
        static void Choose(string path)
        {
            Answer(f =>
            {
                // The path box is taken to be the first combo box with the DropDown style; its
                // text has to be set before the accept button is clicked for the dialog to return
                // that path.
                f.Controls.OfType<ComboBox>().First(b => b.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)f.AcceptButton).PerformClick();
            });
        }

        /// <summary>Length (meter, foot) in the store's units database, and the units-of-measure navigator selected.</summary>
        static Form Units(P008.PlugInHost host)
        {
            // Meter is the canonical unit; foot is added at factor 0.3048 and offset 0 relative to
            // it, so the class holds two units, listed as meter then foot.
            UOMClass length = host.Db.PISystem.UOMDatabase.UOMClasses.Add("Length", "meter", "m");
            length.UOMs.Add("foot", "ft", length.CanonicalUOM, 0.3048, 0);
            return host.Select("UOM");
        }

        /// <summary>
        /// Idle runs after the selection so the pages that depend on it have updated before the
        /// caller reads them.
        /// </summary>
        static void SelectFirst(Form designer, string page)
        {
            ((AFListPage)Get(designer, page)).AFListView.Items[0].Selected = true;
            Idle();
        }

        [Fact]
        public void NewUOMClassIsSavedWithItsCanonicalUnit()
        {
            using (var host = new P008.PlugInHost("UOM"))
            {
                Form designer = host.Select("UOM");
                // The values match the arguments of UOMClasses.Add in Units, and they are given
                // before the button is pressed.
                Type("Length", "meter", "m");
                Press(designer, "btnNewUOMClass");
                Idle();
                UOMClass length = host.Db.PISystem.UOMDatabase.UOMClasses["Length"];
                Assert.Equal("m", length.CanonicalUOM.Abbreviation);
                // Refresh reloads from the store, so the class still being found afterwards shows
                // it was saved and not only added in memory.
                host.Db.PISystem.UOMDatabase.Refresh();
                Assert.NotNull(host.Db.PISystem.UOMDatabase.UOMClasses["Length"]);
                Assert.Equal(new[] { "Length" }, Listed(designer, "afBrowser"));
            }
        }

        [Fact]
        public void BrowserListsClassesAndViewerTheSelectedClassesUnits()
        {
            using (var host = new P008.PlugInHost())
            {
                Form designer = Units(host);
                Assert.Equal(new[] { "Length" }, Listed(designer, "afBrowser"));
                SelectFirst(designer, "afBrowser");
                Assert.Equal(new[] { "meter", "foot" }, Listed(designer, "afViewer"));
                // The viewer's header names the class selected in the browser.
                Assert.Equal("Length", host.Form.Controls.Find("headerViewer", true).Cast<ToolStrip>().Single().Items[0].Text);
            }
        }

        [Fact]
        public void NewUOMAsksForASelectionThenJoinsTheSelectedClass()
        {
            using (var host = new P008.PlugInHost())
            {
                Form designer = Units(host);
                string message = null;
                // Without a selection the press shows a message box; its text is captured and the
                // box is closed so that the press returns.
                Answer(f => { message = (string)Get(f, "msgbox_text"); f.Close(); });
                Press(designer, "btnNewUOM");
                Assert.Equal("Select a UOM class or a UOM before creating a new UOM.", message);

                SelectFirst(designer, "afBrowser");
                // 1609.344 is the mile's factor relative to the canonical meter.
                Type("mile", "mi", "1609.344");
                Press(designer, "btnNewUOM");
                Idle();
                Assert.Equal(new[] { "meter", "foot", "mile" }, Listed(designer, "afViewer"));
                host.Db.PISystem.UOMDatabase.Refresh();
                // The factor read back after Refresh equals the one typed, so the new unit was
                // saved into the selected Length class.
                Assert.Equal(1609.344, host.Db.PISystem.UOMDatabase.UOMClasses["Length"].UOMs["mile"].Factor);
            }
        }

        [Fact]
        public void TextSearchMatchesByTheChosenOptionAndKeepsIt()
        {
            using (var host = new P008.PlugInHost())
            {
                // The canonical "in" plus inch, pint and tin, each at factor 1 and offset 0, give
                // the search four candidate names.
                UOMClass misc = host.Db.PISystem.UOMDatabase.UOMClasses.Add("Misc", "in", "in");
                foreach (string name in new[] { "inch", "pint", "tin" })
                    misc.UOMs.Add(name, name, misc.CanonicalUOM, 1, 0);
                Form designer = host.Select("UOM");
                var box = (ToolStripTextBox)Get(designer, "txtSearch");
                Assert.NotEqual(0, box.GetPreferredSize(System.Drawing.Size.Empty).Width); // laid out wide enough to type in
                box.Text = "in";
                // For the text "in": ExactMatch finds only in, StartsWith adds inch, EndsWith adds
                // tin, and Contains finds all four.
                var expected = new[] { ("ExactMatch", "in"), ("StartsWith", "in inch"), ("EndsWith", "in tin"), ("Contains", "in inch pint tin") };
                foreach (var (option, found) in expected)
                {
                    ((ToolStripMenuItem)Get(designer, "toolStripMenuItem" + option)).PerformClick();
                    ((ToolStripSplitButton)Get(designer, "btnSearch")).PerformButtonClick();
                    Assert.Equal(found, string.Join(" ", Listed(designer, "afViewer")));
                    // The option is stored as an integer and cast back to the enum, which shows
                    // that each choice is persisted as soon as it is used.
                    Assert.Equal(option, ((AFUITextSearchOption)UserSettings.GetInt(@"SearchPreferences\UOMNavigatorPlugIn", "AFUITextSearchOption", 0)).ToString());
                }
            }
        }

        [Fact]
        public void MaximumQuerySizeLimitsTheSearch()
        {
            using (var host = new P008.PlugInHost())
            {
                Form designer = Units(host);
                // The dialog's first NumericUpDown is set to 1 before it is accepted; the answer
                // has to be registered before the press that opens the dialog.
                Answer(f => { Find<NumericUpDown>(f).Value = 1; ((Button)f.AcceptButton).PerformClick(); });
                Press(designer, "toolStripMenuItemSetMaximumQuerySize");
                try
                {
                    Assert.Equal(1, UserSettings.MaximumQueryCount);
                    ((ToolStripMenuItem)Get(designer, "toolStripMenuItemContains")).PerformClick();
                    ((ToolStripSplitButton)Get(designer, "btnSearch")).PerformButtonClick();
                    // Length holds two units, so a single listed item shows that the limit of 1
                    // was applied.
                    Assert.Single(Listed(designer, "afViewer"));
                }
                finally
                {
                    // The setting is shared, so it is restored even if an assertion fails, and
                    // later tests are not cut to one result.
                    UserSettings.MaximumQueryCount = 1000;
                }
            }
        }

        [Fact]
        public void ExportedUnitsImportBack()
        {
            using (var host = new P008.PlugInHost())
            {
                Form designer = Units(host);
                string file = Path.Combine(host.Store, "export.xml");
                // The same path answers both the export's save dialog and, later, the import's
                // open dialog.
                Choose(file);
                Press(designer, "menuItemExport");
                UOMDatabase uoms = host.Db.PISystem.UOMDatabase;
                // Clearing and checking in empties the stored units, so only the import can bring
                // Length back.
                uoms.UOMClasses.Clear();
                uoms.CheckIn();
                Choose(file);
                Press(designer, "menuItemImport");
                Idle();
                Assert.Equal(new[] { "Length" }, Listed(designer, "afBrowser"));
                uoms.Refresh();
                // The foot factor 0.3048 surviving the round trip shows that units were exported
                // along with their class.
                Assert.Equal(0.3048, uoms.UOMClasses["Length"].UOMs["foot"].Factor);
            }
        }

        [Fact]
        public void SecurityDialogCanDenyWritingAndTheUnitsTurnReadOnly()
        {
            using (var host = new P008.PlugInHost())
            {
                // A second database gives ProcessCopyData somewhere to switch to.
                host.Db.PISystem.Databases.Add("Other");
                host.Db.PISystem.CheckIn();
                Form designer = host.Select("UOM");
                // The test expects that clearing the first check box found in the security dialog
                // denies writing.
                Answer(f => { Find<CheckBox>(f).Checked = false; ((Button)f.AcceptButton).PerformClick(); });
                Press(designer, "btnSecurity");
                Idle();
                Call(host.Form, "ProcessCopyData", "/Database=Other");    // the units load again with the explorer's next database
                Idle();
                // After the reload, creating a class is disabled and the browser is read-only.
                Assert.False(((ToolStripItem)Get(designer, "btnNewUOMClass")).Enabled);
                Assert.True(((AFListPage)Get(designer, "afBrowser")).ReadOnly);
            }
        }

        [Fact]
        public void DoubleClickShowsTheUnitsProperties()
        {
            using (var host = new P008.PlugInHost())
            {
                Form designer = Units(host);
                SelectFirst(designer, "afBrowser");
                SelectFirst(designer, "afViewer");
                object shown = null;
                // The selected object is captured before the properties dialog is closed, so the
                // press returns.
                Answer(f => { shown = Find<PropertyGrid>(f).SelectedObject; f.Close(); });
                // OnDoubleClick is invoked on the list view itself rather than through simulated
                // mouse input.
                Call(((AFListPage)Get(designer, "afViewer")).AFListView, "OnDoubleClick", System.EventArgs.Empty);
                // Assert.Same requires the meter object held in the database itself, not an equal
                // one.
                Assert.Same(host.Db.PISystem.UOMDatabase.UOMClasses["Length"].UOMs["meter"], shown);
            }
        }
    }
}
