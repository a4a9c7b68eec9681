using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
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
        public void LibraryShowsItsFoldersAndFindsTemplates()
        {
            using (var host = new PlugInHost("Library"))
            {
                Form designer = host.Select("Library");
                AFTreeView tree = (AFTreeView)Get(designer, "afBrowser");
                tree.Nodes[0].Expand();
                Assert.Equal(new[] { "Element Categories", "Attribute Categories", "Element Templates", "Enumeration Sets", "Reference Types", "Tables" },
                    tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.NotNull(Node(tree.Nodes, "Limits"));
                ((ToolStripTextBox)Get(designer, "txtSearch")).Text = "Pump";
                ((ToolStripSplitButton)Get(designer, "btnSearch")).PerformButtonClick();
                Pump();
                Assert.Equal("PumpTemplate", tree.Nodes[1].Nodes[0].Text);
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
