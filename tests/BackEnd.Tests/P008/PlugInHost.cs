using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AFExplorer;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using static BackEnd.Tests.P006.FormAccess;

namespace BackEnd.Tests.P008
{
    /// <summary>A fresh store holding Db (Area\Pump|Flow, a template, a set, a table, event frame Batch42|Yield), and the explorer's
    /// main window with the plug-ins that lie beside the tests (AFPlugInAssets.dll, AFPlugInUOM.dll), found as the explorer finds them.</summary>
    sealed class PlugInHost : IDisposable
    {
        public readonly string Store = Path.Combine(Path.GetTempPath(), "p008-" + Guid.NewGuid().ToString("N"));
        public readonly AFDatabase Db;
        public readonly frmAFExplorer Form;

        public PlugInHost(string navigator = "Elements", bool readOnly = false)
        {
            Environment.SetEnvironmentVariable("AF_STORE", Store);
            Directory.CreateDirectory(Store);
            Db = new PISystems().DefaultPISystem.Databases.Add("Db");
            Db.Elements.Add("Area").Elements.Add("Pump").Attributes.Add("Flow");
            Db.ElementTemplates.Add("PumpTemplate");
            Db.EnumerationSets.Add("Modes");
            Db.Tables.Add("Limits");
            Db.EventFrames.Add("Batch42").Attributes.Add("Yield");
            Db.CheckIn();
            Db.Security.CanWrite = !readOnly;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserSettings.AFExplorerRegistryKey))
                key.SetValue("PlugInVerifyLevel", "None");
            Registry.CurrentUser.DeleteSubKeyTree(UserSettings.AFCommonRegPath + @"\Searches", false);
            PluginServices.FindPlugins(Path.GetDirectoryName(typeof(AFPlugInAssets.AssetsExplorerPlugIn).Assembly.Location), false);
            Form = new frmAFExplorer(Db, navigator, "", "", false, false);
            Form.Show();
            Pump();
        }

        public static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>Selects a navigator the way its button does (unless the host started on it); returns its designer form.</summary>
        public Form Select(string name)
        {
            AFNavigatorPlugIn navigator = ((NavigatorParent)Get(Form, "browserSpine")).ToolStripItems.Select(i => i.Tag).OfType<AFNavigatorPlugIn>().First(n => n.Name == name);
            if (!navigator.IsActive)
                navigator.Activate();
            Pump();
            return (Form)Get(navigator, "designerForm");
        }

        /// <summary>The designer's tree, once the element tree is filled (after a background count).</summary>
        public static AFTreeView Tree(Form designer)
        {
            var tree = (AFTreeView)Get(designer, "afBrowser");
            for (int i = 0; i < 100 && !(tree.AFRoot is OSIsoft.AF.Asset.AFElements) && tree.Nodes.Count > 0 && tree.Nodes[0].Tag == null; i++)
                Pump();
            return tree;
        }

        public static TreeNode Node(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                node.Expand();
                if (node.Text == text)
                    return node;
                TreeNode found = Node(node.Nodes, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static void Press(object form, string item)
        {
            ((ToolStripItem)Get(form, item)).PerformClick();
            Pump();
        }

        /// <summary>Picks the kind of search (an item of the search button's list) if given, types the text and clicks the button.</summary>
        public static void Search(Form designer, string text, string kind = null)
        {
            var button = (ToolStripSplitButton)Get(designer, "btnSearch");
            if (kind != null)
                button.DropDownItems[kind].PerformClick();
            ((ToolStripTextBox)Get(designer, "txtSearch")).Text = text;
            button.PerformButtonClick();
            Pump();
        }

        /// <summary>Answers the next dialog by typing into its first text boxes and pressing OK.</summary>
        public static void Type(params string[] texts)
        {
            Answer(f =>
            {
                var boxes = f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<TextBox>().ToList();
                for (int i = 0; i < texts.Length; i++)
                    boxes[i].Text = texts[i];
                f.DialogResult = DialogResult.OK;
            });
        }

        public void Dispose()
        {
            Form.Dispose();
            Pump();
        }
    }
}
