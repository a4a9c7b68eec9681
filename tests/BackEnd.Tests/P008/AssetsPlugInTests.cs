/*
 * Tests open the explorer's main window through PlugInHost, over a fresh store with a small
 * database, and select a navigator plug-in. They then act through the designer form's private
 * toolbar items, search box and tree, and check node texts, list views and the header. Dialogs
 * that a press opens are answered in advance with Type or Answer. Pump and Application.RaiseIdle
 * let queued and idle-time UI work finish before the assertions. Each host is disposed at the end,
 * which closes the window.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using Xunit;
using static BackEnd.Tests.P006.FormAccess;
using static BackEnd.Tests.P008.PlugInHost;

namespace BackEnd.Tests.P008
{
    [Collection("WinForms")]
    public class AssetsPlugInTests
    {
        /// <summary>
        /// Returns the text of each item in the page's list view, in display order.
        /// </summary>
        static string[] Listed(AFListPage page)
        {
            return page.AFListView.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        /// <summary>Presses the explorer's Refresh and lets the views catch up, as they do when the program is idle.</summary>
        static void Refresh(PlugInHost host)
        {
            // Clicks the explorer's Refresh button and pumps messages.
            Press(host.Form, "btnRefresh");
            // No idle message loop runs between test steps, so Idle is raised once by hand to run
            // the handlers that update the views.
            Application.RaiseIdle(System.EventArgs.Empty);
        }

        static string Header(PlugInHost host)
        {
            // Searches every nested control for the header strip; Single fails if there isn't
            // exactly one.
            return host.Form.Controls.Find("headerViewer", true).Cast<ToolStrip>().Single().Items[0].Text;
        }

        [Fact]
        public void ElementsTreeLoadsAndTheViewerShowsTheSelectedElement()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("Elements");
                AFTreeView tree = Tree(designer);
                // Node expands every node it walks through, so unloaded branches are filled while
                // searching for Pump.
                tree.SelectedNode = Node(tree.Nodes, "Pump");
                Pump();
                // The viewer lists the selected element's attributes, which is just Flow.
                Assert.Equal(new[] { "Flow" }, Listed((AFViewControl)Get(designer, "afViewer")));
                Assert.Equal("Pump", Header(host));
            }
        }

        [Fact]
        public void AdvancedElementSearchUsesTheDialogsFilter()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("Elements");
                Tree(designer);
                // Type arms a timer before the press. The press opens a modal dialog and blocks
                // until the dialog closes, so the answer must already be waiting.
                Type("A*");
                Press(designer, "advancedSearchToolStripMenuItem");
                // Search results appear as a second root node after the element tree.
                TreeNode results = Tree(designer).Nodes[1];
                Assert.Equal("Analysis Search Results", results.Text);
                Assert.Equal("Area", results.Nodes.Cast<TreeNode>().Single().Text);
            }
        }

        [Fact]
        public void NewElementGoesBelowTheSelectedElementAndIsCheckedOut()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("Elements");
                AFTreeView tree = Tree(designer);
                tree.Nodes[0].Expand();
                // Area is picked before it has been expanded. The new element must still appear
                // after Pump among its children, checked out and selected.
                TreeNode area = tree.SelectedNode = tree.Nodes[0].Nodes[0];    // not expanded yet
                Press(designer, "btnNewElement");
                AFElement created = host.Db.Elements["Area"].Elements["New Element"];
                Assert.True(created.IsCheckedOut);
                Assert.Same(created, tree.AFSelection);
                Assert.Equal(new[] { "Pump", "New Element" }, Texts(area));
            }
        }

        [Fact]
        public void NewElementAtTheTopIsListedOnceInTheElements()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("Elements");
                AFTreeView tree = Tree(designer);
                // Selecting the root creates the element at the top level. After Refresh it must
                // appear once under the single Elements root, beside Area.
                tree.SelectedNode = tree.Nodes[0];
                Press(designer, "btnNewElement");
                Refresh(host);
                Assert.Equal(new[] { "Elements" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "Area", "New Element" }, Texts(tree.Nodes[0]));
                Assert.Same(host.Db.Elements["New Element"], tree.AFSelection);
            }
        }

        [Fact]
        public void ReadOnlyDatabaseDisablesTheMergedNewItems()
        {
            // readOnly sets the database's Security.CanWrite to false.
            using (var host = new PlugInHost(readOnly: true))
            {
                Form designer = host.Select("Elements");
                var button = (ToolStripItem)Get(designer, "btnNewElement");
                // The button's owner is the explorer's toolbar, not the designer's own strip; in
                // read-only mode it must also be disabled.
                Assert.NotSame(Get(designer, "toolStrip1"), button.Owner);    // merged into the explorer's toolbar
                Assert.False(button.Enabled);
                Assert.True(Tree(designer).ReadOnly);
            }
        }

        [Fact]
        public void ElementAttributeAndPIPointSearchesListWhatTheDialogsFilterFinds()
        {
            using (var host = new PlugInHost())
            {
                using (var reader = XmlReader.Create(new StringReader("<AF><AFElement Name='Fan'><AFAttribute Name='Speed' DataReference='PI Point' ConfigString='Fan.Speed' /></AFElement></AF>")))
                    host.Db.PISystem.ImportXml(host.Db, PIImportMode.AllowCreate | PIImportMode.CreateUpdatePIPoint, reader, null);
                Form designer = host.Select("Elements");
                AFTreeView tree = Tree(designer);
                // The kinds of search are items in the search button's drop-down list.
                var items = ((ToolStripSplitButton)Get(designer, "btnSearch")).DropDownItems;
                Type("F*");
                items["btnElementAttributeSearch"].PerformClick();
                Pump();
                // F* matches the attribute Flow but not Speed. Each new search adds the next root
                // node: the attribute results land at index 1, the PI point results at index 2.
                Assert.Equal("Element Attribute Search Results", tree.Nodes[1].Text);
                Assert.Equal(new[] { "Flow" }, Texts(tree.Nodes[1]));
                Type("Fan*");
                items["btnTagSearch"].PerformClick();
                Pump();
                Assert.Equal(new[] { "Fan.Speed" }, Texts(tree.Nodes[2]));
                // After Refresh, the viewer's label and list must show the PI point search
                // results.
                Refresh(host);
                var viewer = (AFViewControl)Get(designer, "afViewer");
                Assert.Equal("PI Point Search Results", viewer.Controls.OfType<Label>().Single().Text);
                Assert.Equal(new[] { "Fan.Speed" }, Listed(viewer));
            }
        }

        [Fact]
        public void QuickSearchFindsElementsByTheTypedText()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("Elements");
                AFTreeView tree = Tree(designer);
                // Quick search matches inside names: "um" finds Pump, and the results title
                // includes the typed text.
                Search(designer, "um");
                Assert.Equal("Quick Element Search Results (For \"um\")", tree.Nodes[1].Text);
                Assert.Equal("Pump", tree.Nodes[1].Nodes.Cast<TreeNode>().Single().Text);
            }
        }

        static string[] Texts(TreeNode node)
        {
            // Texts lists only the direct children, not deeper levels.
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void EventFramesStartWithSavedDefaultSearches()
        {
            using (var host = new PlugInHost())
            {
                AFTreeView tree = (AFTreeView)Get(host.Select("EventFrames"), "afBrowser");
                // The event frame navigator has two roots, one for event frame searches and one
                // for transfer searches.
                Assert.Equal(new[] { "Event Frame Searches", "Transfer Searches" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "Default Event Frame Searches" }, Texts(tree.Nodes[0]));
                // Node expands the default search, which must find Batch42.
                Assert.Equal(new[] { "Batch42" }, Texts(Node(tree.Nodes, "Default Event Frame Searches")));
                // PlugInHost deletes the saved searches from the registry, so Default Transfers
                // must have been saved again by the navigator.
                var saved = new AFTransferSearches("Transfer Searches", host.Db);
                saved.LoadPersistedSearches(host.Db);
                Assert.Equal("Default Transfers", saved.Single().Name);
            }
        }

        [Fact]
        public void QuickSearchFindsEventFramesAndTransfers()
        {
            using (var host = new PlugInHost())
            {
                // The transfer is added before the navigator opens, so its searches can find it.
                host.Db.EventFrames.Add(new AFTransfer("Move42"));
                Form designer = host.Select("EventFrames");
                AFTreeView tree = (AFTreeView)Get(designer, "afBrowser");
                Search(designer, "42");
                // The quick search result is the second child of the first root, and its title
                // ends with "> 1".
                TreeNode found = tree.Nodes[0].Nodes[1];
                Assert.Equal("Quick Event Frame Search Results (For \"42\") > 1", found.Text);
                Assert.Equal(new[] { "Batch42" }, Texts(found));
                // With the transfers kind chosen, the result goes under the second root instead.
                Search(designer, "42", "btnSearchTransfers");
                Assert.Equal(new[] { "Move42" }, Texts(tree.Nodes[1].Nodes[1]));
            }
        }

        [Fact]
        public void AdvancedEventFrameSearchUsesTheDialogsFilter()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("EventFrames");
                // B* is typed into the advanced search dialog and matches Batch42.
                Type("B*");
                Press(designer, "advancedSearchToolStripMenuItem");
                TreeNode found = ((AFTreeView)Get(designer, "afBrowser")).Nodes[0].Nodes[1];
                Assert.Equal("Event Frames Search Results: > 1", found.Text);
                Assert.Equal(new[] { "Batch42" }, Texts(found));
            }
        }

        [Fact]
        public void AttributeSearchFindsTheEventFramesAttributes()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("EventFrames");
                // Y* matches the event frame attribute Yield.
                Type("Y*");
                Press(designer, "btnEventFrameAttributeSearch");
                TreeNode found = ((AFTreeView)Get(designer, "afBrowser")).Nodes[0].Nodes[1];
                Assert.Equal(new[] { "Yield" }, Texts(found));
            }
        }

        [Fact]
        public void LibraryShowsItsFoldersAndQuickSearchesFindTemplatesSetsAndTables()
        {
            // The host starts on Library, so Select won't activate that navigator a second time.
            using (var host = new PlugInHost("Library"))
            {
                // The category is added before the navigator opens, so the Element Categories
                // folder lists it.
                host.Db.ElementCategories.Add("Equipment");
                Form designer = host.Select("Library");
                AFTreeView tree = (AFTreeView)Get(designer, "afBrowser");
                tree.Nodes[0].Expand();
                Assert.Equal(new[] { "Element Categories", "Attribute Categories", "Element Templates", "Enumeration Sets", "Reference Types", "Tables" },
                    tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                // Limits lies inside the Tables folder; Node finds it by expanding the folders on
                // the way.
                Assert.NotNull(Node(tree.Nodes, "Limits"));
                // Each search adds the next root, in order. The default kind finds PumpTemplate at
                // index 1, then enumerations at 2, tables at 3 and categories at 4.
                Search(designer, "Pump");
                Assert.Equal("PumpTemplate", tree.Nodes[1].Nodes[0].Text);
                Search(designer, "Mod", "btnSearchEnumerations");
                Assert.Equal("Quick Enumeration Search Results (For \"Mod\")", tree.Nodes[2].Text);
                Assert.Equal(new[] { "Modes" }, Texts(tree.Nodes[2]));
                Search(designer, "Lim", "btnSearchTables");
                Assert.Equal(new[] { "Limits" }, Texts(tree.Nodes[3]));
                Search(designer, "quip", "btnSearchCategories");
                Assert.Equal("Quick Category Search Results (For \"quip\")", tree.Nodes[4].Text);
                Assert.Equal(new[] { "Equipment" }, Texts(tree.Nodes[4]));
            }
        }

        [Fact]
        public void LibraryNewMakesATemplateAndAReferenceTypeThatUndoCheckOutTakesBack()
        {
            using (var host = new PlugInHost("Library"))
            {
                Form designer = host.Select("Library");
                AFTreeView tree = (AFTreeView)Get(designer, "afBrowser");
                Press(designer, "btnNewLibrary");
                Assert.True(host.Db.ElementTemplates["New Element Template"].IsCheckedOut);
                Assert.Equal(new[] { "PumpTemplate", "New Element Template" }, Texts(Node(tree.Nodes, "Element Templates")));
                ((MenuStrip)Get(host.Form, "menuStrip1")).Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>())
                    .Single(i => i.Name == "menuItemNewReferenceType").PerformClick();
                Assert.Equal(new[] { "New Reference Type" }, Texts(Node(tree.Nodes, "Reference Types")));
                // The undo asks for confirmation in a modal dialog, so its answer is armed before
                // the press.
                Answer(dlg => P017.ExplorerHost.Press(dlg, "Yes"));
                Press(host.Form, "btnUndoCheckOut");
                Application.RaiseIdle(System.EventArgs.Empty);
                // After the undo, only the Db root is left, and the Reference Types folder is
                // empty again.
                Assert.Equal(new[] { "Db" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Empty(Texts(Node(tree.Nodes, "Reference Types")));
                Assert.Equal("Reference Types", Header(host));    // what is left is shown
                // The viewer then shows a folder object.
                Assert.IsType<AFViewFolder>(((AFViewControl)Get(designer, "afViewer")).AFObject);
            }
        }

        [Fact]
        public void RefreshKeepsTheOpenedNodesAndTheSelection()
        {
            using (var host = new PlugInHost("Library"))
            {
                Form designer = host.Select("Library");
                AFTreeView tree = (AFTreeView)Get(designer, "afBrowser");
                tree.SelectedNode = Node(tree.Nodes, "PumpTemplate");
                Refresh(host);
                // The Element Templates folder that Node expanded must still be expanded after
                // Refresh.
                Assert.True(tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Element Templates").IsExpanded);
                Assert.Same(host.Db.ElementTemplates["PumpTemplate"], tree.AFSelection);    // the copy read again from the store
                // The viewer must show the same object as the tree's selection.
                Assert.Same(tree.AFSelection, ((AFViewControl)Get(designer, "afViewer")).AFObject);
            }
        }

        [Fact]
        public void ModelingTreeListsTheModels()
        {
            using (var host = new PlugInHost())
            {
                // A model is added as an element, and the Modeling navigator lists it under
                // Models.
                host.Db.Elements.Add(new AFModel("Line1"));
                AFTreeView tree = (AFTreeView)Get(host.Select("Modeling"), "afBrowser");
                Assert.Equal("Models", tree.Nodes[0].Text);
                Assert.Equal(new[] { "Line1" }, Texts(Node(tree.Nodes, "Models")));
            }
        }

        [Fact]
        public void MenusAndToolbarFollowTheSelectedNavigator()
        {
            using (var host = new PlugInHost())
            {
                Form elements = host.Select("Elements");
                var newElement = (ToolStripItem)Get(elements, "btnNewElement");
                ToolStrip explorerStrip = newElement.Owner;
                // While Elements is active, its New button lives on the explorer's toolbar.
                Assert.NotSame(Get(elements, "toolStrip1"), explorerStrip);
                Form library = host.Select("Library");
                // Selecting Library returns the button to the Elements designer's own strip and
                // puts Library's button on the explorer's toolbar. After that, the Elements file
                // menu holds 2 items and the Library one holds none.
                Assert.Same(Get(elements, "toolStrip1"), newElement.Owner);
                Assert.Equal(2, ((ToolStripMenuItem)Get(elements, "fileToolStripMenuItem")).DropDownItems.Count);
                Assert.Same(explorerStrip, ((ToolStripItem)Get(library, "btnNewLibrary")).Owner);
                Assert.Empty(((ToolStripMenuItem)Get(library, "fileToolStripMenuItem")).DropDownItems);
            }
        }

        [Fact]
        public void PalettesListTheTemplatesAndDataReferences()
        {
            using (var host = new PlugInHost())
            {
                host.Select("Elements");
                var items = ((ToolStripDropDownButton)host.Form.Controls.Find("stripPalette", true).Cast<ToolStrip>().Single().Items["dropdownPalette"]).DropDownItems;
                // Each palette is a drop-down item whose Tag holds its AFPalettePlugIn.
                var templates = (AFPalettePlugIn)items.Cast<ToolStripItem>().First(i => i.Name == "ElementTemplates").Tag;
                var references = (AFPalettePlugIn)items.Cast<ToolStripItem>().First(i => i.Name == "DataReferences").Tag;
                references.Activate();
                // Messages are pumped after Activate so the palette fills its list before it is
                // read.
                Pump();
                Assert.Equal(new[] { "PI Point" }, Listed((AFListPage)references.PaletteControl));
                templates.Activate();
                Pump();
                Assert.Equal(new[] { "PumpTemplate" }, Listed((AFListPage)templates.PaletteControl));
            }
        }
    }
}
