/*
 * Sets up the explorer main window, frmAFExplorer, in-process over a fresh store, with this test
 * assembly copied into a plug-in folder so the plug-in classes declared here can be found.
 * ExplorerHost makes the store's databases, resets and writes the explorer's registry settings,
 * searches the plug-in folder and shows the window. Tests then drive the window through Click and
 * Press, and finish with Dispose, which closes it and removes the registry keys, the environment
 * variable and the folder.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AFExplorer;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using static BackEnd.Tests.P006.FormAccess;

namespace BackEnd.Tests.P017
{
    /// <summary>A plug-in with two navigators and a palette, loaded as AFPlugInTest.dll.</summary>
    [Description("Test")]
    public class TestExplorerPlugIn : AFExplorerPlugIn
    {
        public override void Initialize(Form owner)
        {
            base.Initialize(owner);
            new TestNavigator(this);
            // The second navigator takes its own name and the library merge index instead of the
            // defaults, Test and the elements index.
            new TestNavigator(this, "Second", TestNavigator.NavigationMergeIndexLibrary);
            new TestPalette(this);
        }
    }

    [AFDisplaysType("OSIsoft.AF.AFDatabase")]
    public class TestPalette : AFPalettePlugIn
    {
        public TestPalette(AFExplorerPlugIn host) : base(host, "TestPalette", "Test Palette", null, 100, "") { }
    }

    [AFDisplaysType("OSIsoft.AF.Asset.AFElement")]
    public class TestNavigator : AFNavigatorPlugIn
    {
        /// <summary>
        /// Built once, so each call to GetMergeMenu or GetMergeToolStrip returns the same menu and
        /// toolbar.
        /// </summary>
        readonly MenuStrip menu = new MenuStrip();
        readonly ToolStrip tools = new ToolStrip();

        /// <summary>Its menu adds "#name menu" after Go and "#name view" at the end of View; its toolbar "#name tool".</summary>
        public TestNavigator(AFExplorerPlugIn host, string name = "Test", int index = NavigationMergeIndexElements) : base(host, name, name, null, index)
        {
            var view = new ToolStripMenuItem("View") { MergeIndex = MenuMergeIndexView };
            view.DropDownItems.Add(new ToolStripMenuItem("#" + name + " view") { MergeIndex = 390 });
            menu.Items.AddRange(new ToolStripItem[] { view, new ToolStripMenuItem("#" + name + " menu") { MergeIndex = 450 } });
            tools.Items.Add("#" + name + " tool");
        }
        public override MenuStrip GetMergeMenu() { return menu; }
        public override ToolStrip GetMergeToolStrip() { return tools; }
        public override Control GetBrowserControl() { return new Panel(); }
        public override Control GetViewerControl() { return new Panel(); }
    }

    /// <summary>A fresh store holding \\System\Db, the explorer's plug-ins found in a folder of their own, and its main window.</summary>
    sealed class ExplorerHost : IDisposable
    {
        /// <summary>
        /// A unique folder under the temp path for each host. The plug-in folder lives inside it,
        /// so one deletion removes both.
        /// </summary>
        public readonly string Store = Path.Combine(Path.GetTempPath(), "p017-" + Guid.NewGuid().ToString("N"));
        public readonly AFDatabase Db;
        public string PlugInDir { get { return Path.Combine(Store, "plugins"); } }
        public readonly frmAFExplorer Form;

        public ExplorerHost(bool withDatabase = true)
        {
            // AF_STORE is set first, so the systems opened next use this folder.
            Environment.SetEnvironmentVariable("AF_STORE", Store);
            Directory.CreateDirectory(Store);
            var system = new PISystems().DefaultPISystem;
            Db = system.Databases.Add("Db");
            system.Databases.Add("Other");
            Db.Elements.Add("Plant");
            Db.CheckIn();
            // The check-in and undo-checkout dialogs are turned off so that no test stops on them,
            // and the title bar shows no system path.
            AFOperations.ShowTheCheckInDialog = false;
            AFOperations.ShowTheUndoCheckOutDialog = false;
            AFOperations.DisplayPISystemPathInTitleBar = false;

            Directory.CreateDirectory(PlugInDir);
            // The test assembly itself is the plug-in file, so the plug-in classes above are found
            // in it.
            File.Copy(typeof(ExplorerHost).Assembly.Location, Path.Combine(PlugInDir, "AFPlugInTest.dll"));
            // Settings left by an earlier host are removed first; false means a missing key is not
            // an error.
            Registry.CurrentUser.DeleteSubKeyTree(UserSettings.AFExplorerRegistryKey, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserSettings.AFExplorerRegistryKey))
                key.SetValue("PlugInVerifyLevel", "None");
            // The search runs only after the file and the verify level are in place.
            PluginServices.FindPlugins(PlugInDir, false);

            Form = new frmAFExplorer(withDatabase ? Db : null, "", "", "", false, false);
            Form.Show();
            // Lets the window's pending messages run, so it is loaded before a test acts on it.
            Application.DoEvents();
        }

        /// <summary>
        /// The current navigator is the Tag of the browser spine's checked button.
        /// </summary>
        public AFNavigatorPlugIn Navigator { get { return (AFNavigatorPlugIn)((BrowserSpine)Get(Form, "browserSpine")).CheckedButton.Tag; } }

        /// <summary>Clicks a menu item or tool button of the main window.</summary>
        public void Click(string item)
        {
            ((ToolStripItem)Get(Form, item)).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Adds objects of the store to the database, checked out and not yet applied.</summary>
        public void Import(string xml)
        {
            // Wraps the fragment in an AF root element; AllowCreate only adds objects.
            using (var reader = System.Xml.XmlReader.Create(new StringReader("<AF>" + xml + "</AF>")))
                Db.PISystem.ImportXml(Db, PIImportMode.AllowCreate, reader, null);
        }

        /// <summary>Clicks an item while answering the dialog it opens.</summary>
        public void Click(string item, Action<Form> answer)
        {
            // The answer is registered before the click because a modal dialog keeps PerformClick
            // from returning until the dialog closes.
            Answer(answer);
            Click(item);
        }

        public string StoredSystem { get { return File.ReadAllText(Path.Combine(Store, Db.PISystem.Name + ".xml")); } }

        public void Dispose()
        {
            if (!Form.IsDisposed)
            {
                Set(Form, "terminateNow", true);
                Form.Close();
                Form.Dispose();
            }
            Application.DoEvents(); // takes the quit that closing the last explorer window posts (ExitThread), or the next modal dialog ends at once
            // Removes the explorer key and the Options key under the common path, so the next host
            // starts without them.
            Registry.CurrentUser.DeleteSubKeyTree(UserSettings.AFExplorerRegistryKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(UserSettings.AFCommonRegPath + @"\Options", false);
            Environment.SetEnvironmentVariable("AF_STORE", null);
            // An IO or access error leaves the folder behind rather than failing the test.
            try { Directory.Delete(Store, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        public static void Set(object owner, string field, object value)
        {
            // Finds only instance fields declared on the object's own runtime type. An unknown
            // name makes GetField return null, and SetValue then throws.
            owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
        }

        /// <summary>Presses the button of a dialog (a message box's too) whose text is given.</summary>
        public static void Press(Form dialog, string text)
        {
            // The & that marks an access key is dropped before comparing, and First throws when no
            // button matches.
            Button button = All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == text);
            button.PerformClick();
        }

        public static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            // Depth first: each control comes before its children, which come before its next
            // sibling.
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }
    }
}
