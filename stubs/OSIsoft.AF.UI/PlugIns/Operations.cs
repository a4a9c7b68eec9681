// Stand-in parts of the OSIsoft.AF.UI library that only the explorer plug-ins (008, 012) use: the
// helpers, settings, menu items and operations they call (units of measure, import and export,
// security, query size, event frame search) and the search dialogs, working on the AF stand-in.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    public static partial class UserSettings
    {
        private const string SearchCollectionsKey = AFCommonRegPath + @"\SearchCollections";

        /// <summary>The key below the AF client key: subKey with or without its leading \ (\AFExplorer, PIAFBuilder\ExportOptions), or that key itself.</summary>
        private static string KeyPath(string subKey)
        {
            string path = (subKey ?? "").TrimStart('\\');
            return path.Length == 0 ? AFCommonRegPath : AFCommonRegPath + @"\" + path;
        }

        /// <summary>Reads a value under the AF client key plus subKey.</summary>
        public static string GetRegistryString(string subKey, string name, string defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath(subKey)))
                return key == null ? defaultValue : Convert.ToString(key.GetValue(name, defaultValue), CultureInfo.InvariantCulture);
        }

        public static void SaveRegistryString(string subKey, string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath(subKey)))
                key.SetValue(name, value ?? "");
        }

        public static int GetInt(string subKey, string name, int defaultValue)
        {
            int value;
            return int.TryParse(GetRegistryString(subKey, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SaveInt(string subKey, string name, int value)
        {
            SaveRegistryString(subKey, name, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>The most objects a search returns.</summary>
        public static int MaximumQueryCount
        {
            get { return GetInt("Options", "MaximumQueryCount", 1000); }
            set { SaveInt("Options", "MaximumQueryCount", value); }
        }

        /// <summary>Records the title under which a kind of saved searches is shown.</summary>
        public static void AddSearchCollectionName(string name, AFIdentity identity)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SearchCollectionsKey))
                key.SetValue(identity.ToString(), name);
        }
    }

    public static partial class DrawingHelper
    {
        public static string StripAmpersand(string text)
        {
            return (text ?? "").Replace("&&", "\0").Replace("&", "").Replace("\0", "&");
        }
    }

    public static partial class AFHelper
    {
        /// <summary>The object that a check-out would act on: the object itself, or a search's owner database.</summary>
        public static object GetTransactableObject(object obj)
        {
            return obj is AFObject ? obj : null;
        }

        /// <summary>The stand-in's PI systems all hold event frames.</summary>
        public static bool EventFramesSupported(PISystem system)
        {
            return system != null;
        }

        /// <summary>No analysis and notification server runs beside the stand-in.</summary>
        public static bool PianoVersionIsMinimum(Version version)
        {
            return false;
        }

        public static AFIdentity GetIdentity(object obj)
        {
            if (obj is AFEventFrame)
                return obj is AFTransfer ? AFIdentity.Transfer : AFIdentity.EventFrame;
            if (obj is AFElement) return AFIdentity.Element;
            if (obj is AFElementTemplate) return AFIdentity.ElementTemplate;
            if (obj is AFAttribute) return AFIdentity.Attribute;
            if (obj is AFDatabase) return AFIdentity.Database;
            if (obj is UOMClass) return AFIdentity.UOMClass;
            if (obj is UnitsOfMeasure.UOM) return AFIdentity.UOM;
            if (obj is UOMDatabase) return AFIdentity.UnitsOfMeasure;
            if (obj is AFCategoriesCollection) return UICategories;
            return AFIdentity.None;
        }

        /// <summary>The kind's name in a user's words: "Element Template", "UOM Class", "Units of Measure".</summary>
        public static string GetIdentityString(AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.UnitsOfMeasure: return "Units of Measure";
                case AFIdentity.EventFrameSearches: return "Event Frames";
                case AFIdentity.TransferSearches: return "Transfers";
                default: return System.Text.RegularExpressions.Regex.Replace(identity.ToString(), "(?<=[a-z])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
            }
        }

        public static bool AFValid(object obj)
        {
            return obj != null;
        }

        public static Guid GetID(object obj)
        {
            return obj is AFObject ? ((AFObject)obj).ID : Guid.Empty;
        }

        public static string GetName(object obj)
        {
            return obj is AFObject ? ((AFObject)obj).Name : Convert.ToString(obj);
        }

        /// <summary>The status line for an object: its path.</summary>
        public static string GetStatusText(object obj)
        {
            var named = obj as AFObject;
            return named == null ? "" : named.GetPath();
        }
    }

    public partial class AFMenu : IDisposable
    {
        private static string PlugInMenuText(MenuCommand command)
        {
            switch (command)
            {
                case MenuCommand.Import: return "&Import from File...";
                case MenuCommand.Export: return "&Export to File...";
                case MenuCommand.NewUOMClass: return "New UOM &Class...";
                case MenuCommand.NewUOM: return "New &UOM...";
                case MenuCommand.EditSecurity: return "&Security...";
                default: return "&Properties";
            }
        }

        /// <summary>A menu item with the command's text and a plain image.</summary>
        public ToolStripMenuItem GetMenuItem(MenuCommand command)
        {
            // Each item gets a blank 16 by 16 bitmap in this stub, whereas the library shows the
            // command's own icon.
            return new ToolStripMenuItem(GetMenuText(command, false), new Bitmap(16, 16));
        }

        public void Dispose()
        {
        }
    }

    public static partial class AFOperations
    {
        private static DateTime lastOperation = DateTime.UtcNow;

        /// <summary>When an operation last changed something, so that views know to refresh.</summary>
        public static DateTime LastOperation { get { return lastOperation; } }

        private static void Done()
        {
            lastOperation = DateTime.UtcNow;
        }

        private static string[] Ask(IWin32Window owner, string title, params string[] labels)
        {
            using (var dlg = new AFOkCancelForm(title))
            {
                var boxes = labels.Select(l => new TextBox()).ToArray();
                for (int i = 0; i < labels.Length; i++)
                    dlg.AddField(labels[i], boxes[i]);
                dlg.ClientSize = new Size(340, 40 + 28 * labels.Length);
                return dlg.ShowDialog(owner) == DialogResult.OK ? boxes.Select(b => b.Text.Trim()).ToArray() : null;
            }
        }

        /// <summary>Asks for a class name and its canonical unit, adds the class and saves the units database.</summary>
        public static UOMClass NewUOMClass(IWin32Window owner, UOMClasses classes, object context)
        {
            string[] v = Ask(owner, "New UOM Class", "Name:", "Canonical UOM:", "Abbreviation:");
            if (v == null)
                return null;
            UOMClass c = classes.Add(v[0], v[1], v[2]);
            ((UOMDatabase)classes.Owner).CheckIn();
            Done();
            return c;
        }

        /// <summary>Asks for a unit defined by factor and offset to refUOM, adds it to refUOM's class and saves.</summary>
        public static UnitsOfMeasure.UOM NewUOM(IWin32Window owner, UOMs uoms, object context, UnitsOfMeasure.UOM refUOM)
        {
            string[] v = Ask(owner, "New UOM (" + refUOM.Name + " = value * factor + offset)", "Name:", "Abbreviation:", "Factor:", "Offset:");
            if (v == null)
                return null;
            UnitsOfMeasure.UOM uom = uoms.Add(v[0], v[1], refUOM, double.Parse(v[2], CultureInfo.CurrentCulture),
                v[3].Length == 0 ? 0 : double.Parse(v[3], CultureInfo.CurrentCulture));
            ((UOMDatabase)refUOM.Class.Parent).CheckIn();
            Done();
            return uom;
        }

        /// <summary>Merges a units-of-measure file chosen by the user into the database and saves it.</summary>
        public static void Import(IWin32Window owner, UOMDatabase database)
        {
            using (var dlg = new OpenFileDialog { Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*" })
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                    return;
                database.Import(dlg.FileName);
                database.CheckIn();
                Done();
            }
        }

        public static void Export(IWin32Window owner, UOMDatabase database)
        {
            using (var dlg = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml", FileName = "UOMDatabase.xml" })
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                    database.Export(dlg.FileName);
        }

        /// <summary>Shows whether the object's PI system may be changed, and lets the user allow or deny writing.</summary>
        public static void EditSecurity(IWin32Window owner, AFObject obj)
        {
            using (var dlg = new AFOkCancelForm("Security - " + obj.GetPath()))
            {
                var write = new CheckBox { Text = "Allow write", Checked = obj.Security.CanWrite };
                dlg.AddField("Everyone:", write);
                dlg.ClientSize = new Size(320, 80);
                if (dlg.ShowDialog(owner) == DialogResult.OK && write.Checked != obj.Security.CanWrite)
                {
                    obj.Security.CanWrite = write.Checked;
                    Done();
                }
            }
        }

        public static void SetMaximumQuerySize(IWin32Window owner)
        {
            var size = new NumericUpDown { Minimum = 1, Maximum = 1000000, Value = Math.Max(1, UserSettings.MaximumQueryCount) };
            using (var dlg = new AFOkCancelForm("Maximum Query Size"))
            {
                dlg.AddField("Maximum results:", size);
                dlg.ClientSize = new Size(300, 70);
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                    UserSettings.MaximumQueryCount = (int)size.Value;
            }
        }

        /// <summary>Asks for the event frame criteria, then finds the event frames.</summary>
        public static DialogResult FindEventFrames(IWin32Window owner, AFDatabase database, ref AFEventFrameCriteria criteria,
            bool multiSelect, bool showPISystem, bool showDatabase, bool showSearch, out IAFList<AFEventFrame> results)
        {
            // This stub ignores the database and the multiSelect, showPISystem, showDatabase and
            // showSearch flags. Its dialog asks only for a name filter, while in the library these
            // arguments choose what the search dialog offers.
            results = null;
            using (var dlg = new AFCriteriaSearchDialog("Event Frame Search", criteria))
            {
                DialogResult result = dlg.ShowDialog(owner);
                if (result == DialogResult.OK)
                    results = criteria.FindEventFrames();
                return result;
            }
        }
    }

    public partial class AFOkCancelForm
    {
        internal void AddField(string label, Control control)
        {
            AddRow(label, control);
        }
    }

    /// <summary>Asks for the name filter of a search criteria object (wildcards * and ?).</summary>
    public class AFCriteriaSearchDialog : AFOkCancelForm
    {
        private readonly TextBox filter = new TextBox();
        private AFSearchCriteria criteria;

        public AFCriteriaSearchDialog(string title, AFSearchCriteria criteria) : base(title)
        {
            ClientSize = new Size(340, 70);
            AddRow("Name:", filter);
            Criteria = criteria;
            EnablePISystem = EnableDatabase = true;
        }

        protected AFSearchCriteria Criteria
        {
            get { return criteria; }
            set { criteria = value; filter.Text = value == null ? "*" : value.NameFilter; }
        }

        public PISystem PISystem { get; set; }
        public AFDatabase Database { get; set; }
        public bool EnablePISystem { get; set; }
        public bool EnableDatabase { get; set; }
        public bool MultiSelect { get; set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && criteria != null)
            {
                criteria.NameFilter = filter.Text;
                if (Database != null)
                    criteria.Database = Database;
            }
            base.OnFormClosing(e);
        }
    }

    public class ElementSearchDialog : AFCriteriaSearchDialog
    {
        public ElementSearchDialog() : base("Element Search", null) { }

        public AFElement RootElement { get; set; }

        public AFElementCriteria GetElementCriteria()
        {
            return Criteria as AFElementCriteria;
        }

        /// <summary>The elements found on OK: every element below the root that matches.</summary>
        public AFNamedCollectionList<AFElement> Elements
        {
            get { return GetElementCriteria() == null ? null : GetElementCriteria().QuickSearch(); }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (Criteria == null)
                Criteria = new AFElementCriteria(Database) { RootElement = RootElement, SearchFullHierarchy = true, MaximumQueryCount = UserSettings.MaximumQueryCount };
            base.OnLoad(e);
        }
    }

    public class TransferSearchDialog : AFCriteriaSearchDialog
    {
        public TransferSearchDialog() : base("Transfer Search", null) { }

        public AFTransferCriteria TransferCriteria
        {
            get { return Criteria as AFTransferCriteria; }
            set { Criteria = value; }
        }

        public bool ReturnEntireQuery { get; set; }
        public bool ShowSearch { get; set; }

        public AFNamedCollectionList<AFTransfer> Transfers
        {
            get { return TransferCriteria == null ? null : TransferCriteria.FindTransfers(); }
        }
    }

    /// <summary>Finds attributes of event frames, or of transfers, by name.</summary>
    public class EventFrameAttributeSearchDialog : AFCriteriaSearchDialog
    {
        /// <summary>
        /// showPISystem is ignored in this stub, whereas in the library it decides whether the
        /// dialog lets the user pick the PI system.
        /// </summary>
        public EventFrameAttributeSearchDialog(bool showPISystem) : base("Event Frame Attribute Search", null) { }

        protected EventFrameAttributeSearchDialog(string title) : base(title, null) { }

        public AFAttributeCriteria AFAttributeCriteria
        {
            get { return Criteria as AFAttributeCriteria; }
            set { Criteria = value; }
        }

        public AFNamedCollectionList<AFAttribute> Attributes
        {
            get { return AFAttributeCriteria == null ? null : AFAttributeCriteria.FindAttributes(); }
        }
    }

    public class TransferAttributeSearchDialog : EventFrameAttributeSearchDialog
    {
        public TransferAttributeSearchDialog(bool showPISystem) : base("Transfer Attribute Search") { }
    }
}
