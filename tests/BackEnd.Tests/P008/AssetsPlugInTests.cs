using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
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
        static AFTreeView Tree(Form designer)
        {
            var tree = (AFTreeView)Get(designer, "afBrowser");
            for (int i = 0; i < 100 && !(tree.AFRoot is AFElements) && tree.Nodes.Count > 0 && tree.Nodes[0].Tag == null; i++)
                Pump();    // the element tree is filled after a background count
            return tree;
        }

        static string[] Listed(AFListPage page)
        {
            return page.AFListView.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void ElementsTreeLoadsAndTheViewerShowsTheSelectedElement()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("Elements");
                AFTreeView tree = Tree(designer);
                tree.SelectedNode = Node(tree.Nodes, "Pump");
                Pump();
                Assert.Equal(new[] { "Flow" }, Listed((AFViewControl)Get(designer, "afViewer")));
                Assert.Equal("Pump", host.Form.Controls.Find("headerViewer", true).Cast<ToolStrip>().Single().Items[0].Text);
            }
        }

        [Fact]
        public void AdvancedElementSearchUsesTheDialogsFilter()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("Elements");
                Tree(designer);
                Type("A*");
                Press(designer, "advancedSearchToolStripMenuItem");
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
                tree.SelectedNode = Node(tree.Nodes, "Area");
                Press(designer, "btnNewElement");
                AFElement created = host.Db.Elements["Area"].Elements["New Element"];
                Assert.True(created.IsCheckedOut);
                Assert.Same(created, tree.AFSelection);
            }
        }

        [Fact]
        public void ReadOnlyDatabaseDisablesTheMergedNewItems()
        {
            using (var host = new PlugInHost(readOnly: true))
            {
                Form designer = host.Select("Elements");
                var button = (ToolStripItem)Get(designer, "btnNewElement");
                Assert.NotSame(Get(designer, "toolStrip1"), button.Owner);    // merged into the explorer's toolbar
                Assert.False(button.Enabled);
                Assert.True(Tree(designer).ReadOnly);
            }
        }

        [Fact]
        public void QuickSearchFindsElementsByTheTypedText()
        {
            using (var host = new PlugInHost())
            {
                Form designer = host.Select("Elements");
                AFTreeView tree = Tree(designer);
                Search(designer, "um");
                Assert.Equal("Quick Element Search Results (For \"um\")", tree.Nodes[1].Text);
                Assert.Equal("Pump", tree.Nodes[1].Nodes.Cast<TreeNode>().Single().Text);
            }
        }

        static string[] Texts(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void EventFramesStartWithSavedDefaultSearches()
        {
            using (var host = new PlugInHost())
            {
                AFTreeView tree = (AFTreeView)Get(host.Select("EventFrames"), "afBrowser");
                Assert.Equal(new[] { "Event Frame Searches", "Transfer Searches" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "Default Event Frame Searches" }, Texts(tree.Nodes[0]));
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
                host.Db.EventFrames.Add(new AFTransfer("Move42"));
                Form designer = host.Select("EventFrames");
                AFTreeView tree = (AFTreeView)Get(designer, "afBrowser");
                Search(designer, "42");
                TreeNode found = tree.Nodes[0].Nodes[1];
                Assert.Equal("Quick Event Frame Search Results (For \"42\") > 1", found.Text);
                Assert.Equal(new[] { "Batch42" }, Texts(found));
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
                Type("Y*");
                Press(designer, "btnEventFrameAttributeSearch");
                TreeNode found = ((AFTreeView)Get(designer, "afBrowser")).Nodes[0].Nodes[1];
                Assert.Equal(new[] { "Yield" }, Texts(found));
            }
        }

        [Fact]
        public void LibraryShowsItsFoldersAndQuickSearchesFindTemplatesSetsAndTables()
        {
            using (var host = new PlugInHost("Library"))
            {
                Form designer = host.Select("Library");
                AFTreeView tree = (AFTreeView)Get(designer, "afBrowser");
                tree.Nodes[0].Expand();
                Assert.Equal(new[] { "Element Categories", "Attribute Categories", "Element Templates", "Enumeration Sets", "Reference Types", "Tables" },
                    tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.NotNull(Node(tree.Nodes, "Limits"));
                Search(designer, "Pump");
                Assert.Equal("PumpTemplate", tree.Nodes[1].Nodes[0].Text);
                Search(designer, "Mod", "btnSearchEnumerations");
                Assert.Equal("Quick Enumeration Search Results (For \"Mod\")", tree.Nodes[2].Text);
                Assert.Equal(new[] { "Modes" }, Texts(tree.Nodes[2]));
                Search(designer, "Lim", "btnSearchTables");
                Assert.Equal(new[] { "Limits" }, Texts(tree.Nodes[3]));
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
                Assert.NotSame(Get(elements, "toolStrip1"), explorerStrip);
                Form library = host.Select("Library");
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
                var templates = (AFPalettePlugIn)items.Cast<ToolStripItem>().First(i => i.Name == "ElementTemplates").Tag;
                var references = (AFPalettePlugIn)items.Cast<ToolStripItem>().First(i => i.Name == "DataReferences").Tag;
                references.Activate();
                Pump();
                Assert.Equal(new[] { "PI Point" }, Listed((AFListPage)references.PaletteControl));
                templates.Activate();
                Pump();
                Assert.Equal(new[] { "PumpTemplate" }, Listed((AFListPage)templates.PaletteControl));
            }
        }
    }
}
