// Stand-in parts of the OSIsoft.AF.UI library that only the spreadsheet add-in (013) uses: settings
// helpers, layout helpers, and the pickers and finders it calls, working on the AF stand-in. Each
// picker is one plain list dialog of the database's objects of the asked kind.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
    public class AFComboBox : ComboBox
    {
        public bool ReadOnly
        {
            get { return !Enabled; }
            set { Enabled = !value; }
        }
    }

    public partial class AFListView
    {
        public bool ReadOnly { get; set; }
        public bool AllowSorting { get; set; }
    }

    public partial class AFDisabledListViewItem
    {
        public AFDisabledListViewItem(object tag) : this(tag, true, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal)
        {
        }

        public bool ReadOnly { get; set; }
    }

    /// <summary>A context menu that asks its owner before it opens.</summary>
    public partial class AFMenu : ContextMenuStrip
    {
        public event CancelEventHandler BeforeOpening;

        protected override void OnOpening(CancelEventArgs e)
        {
            if (BeforeOpening != null)
                BeforeOpening(this, e);
            base.OnOpening(e);
        }
    }

    public partial class AFFormBase
    {
        private bool postProcessPending;

        /// <summary>True to put the dialog where it was last closed.</summary>
        public bool RestoreLocation { get; set; }

        /// <summary>The dialog's key under the user's AF settings (relative, starting with \).</summary>
        protected string RegistryKey { get { return @"\Dialogs\" + GetType().Name; } }

        /// <summary>Called once when the dialog closes, with its result.</summary>
        protected virtual void EndShowDialog(DialogResult result)
        {
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SaveTheWindowState();
            EndShowDialog(DialogResult);
            base.OnFormClosed(e);
        }

        protected void SaveTheWindowState()
        {
            if (RestoreLocation && WindowState == FormWindowState.Normal)
                UserSettings.SaveRegistryString(RegistryKey, "Location", Location.X + "," + Location.Y);
        }

        /// <summary>Asks for one call of ExecutePostProcessEvent once the current message is done.</summary>
        protected void SetPostProcessEvent()
        {
            if (postProcessPending || !IsHandleCreated)
                return;
            postProcessPending = true;
            BeginInvoke(new MethodInvoker(() => { postProcessPending = false; ExecutePostProcessEvent(); }));
        }

        protected virtual void ExecutePostProcessEvent()
        {
        }

        public static void SetWaitCursor(Control control, bool wait)
        {
            if (control != null)
                control.Cursor = wait ? Cursors.WaitCursor : Cursors.Default;
        }
    }

    public partial class DateTimeDialog
    {
        /// <summary>When true, DateTimeString gives the chosen time as AF time text.</summary>
        public bool UseAFTime { get; set; }

        /// <summary>
        /// In this stub `UseAFTime` is ignored: the text is always `Value` in the current culture's
        /// general ("G") format. The library gives AF time text when `UseAFTime` is set.
        /// </summary>
        public string DateTimeString { get { return Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture); } }
    }

    public static partial class UserSettings
    {
        public static string AFUICommonRegPath { get { return AFCommonRegPath; } }

        public static bool GetBool(string subKey, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetRegistryString(subKey, name, null), out value) ? value : defaultValue;
        }

        public static void SaveBool(string subKey, string name, bool value)
        {
            SaveRegistryString(subKey, name, value.ToString());
        }

        /// <summary>Deletes a key and its subkeys one by one, deepest first: Mono's registry forgets only
        /// the key it deletes, and could not write a subkey of a tree deleted at once again.</summary>
        public static void DeleteKey(string subKey)
        {
            string path = AFCommonRegPath + @"\" + subKey;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                foreach (string child in key == null ? new string[0] : key.GetSubKeyNames())
                    DeleteKey(subKey + @"\" + child);
            Registry.CurrentUser.DeleteSubKey(path, false);
        }

        public static List<string> GetRegistrySubKeys(RegistryKey key)
        {
            return key.GetSubKeyNames().ToList();
        }

        /// <summary>The titles recorded for the saved searches of a kind of object (event frames, transfers).</summary>
        public static List<string> GetSearchCollectionNames(AFIdentity identity)
        {
            if (identity == AFIdentity.EventFrame || identity == AFIdentity.Transfer)
                identity = identity == AFIdentity.EventFrame ? AFIdentity.EventFrameSearches : AFIdentity.TransferSearches;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SearchCollectionsKey))
            {
                string name = key == null ? null : key.GetValue(identity.ToString()) as string;
                return name == null ? new List<string>() : new List<string> { name };
            }
        }
    }

    public static partial class AFHelp
    {
        /// <summary>The help file's path beside the program; there is no help viewer here.</summary>
        public static string FindHelpFile(string fileName)
        {
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        public static void ShowHelpToc(string helpFile)
        {
            ShowHelpTopic(helpFile, null);
        }
    }

    public static partial class AFHelper
    {
        public const AFIdentity UICategories = AFIdentity.Categories;

        public static List<AFIdentity> GetCategoryIdentities(bool includeAll)
        {
            // In this stub `includeAll` is ignored, and the same five category identities come
            // back on every call.
            return new List<AFIdentity> { AFIdentity.AnalysisCategory, AFIdentity.AttributeCategory, AFIdentity.ElementCategory, AFIdentity.ReferenceTypeCategory, AFIdentity.TableCategory };
        }

        /// <summary>The identity of the templates of elements of a type.</summary>
        public static AFIdentity GetTemplateTypeIdentity(Type instanceType)
        {
            if (instanceType == typeof(AFEventFrame)) return (AFIdentity)1001;
            if (instanceType == typeof(OSIsoft.AF.Analysis.AFCase)) return (AFIdentity)1002;
            if (instanceType == typeof(AFModel)) return (AFIdentity)1003;
            if (instanceType == typeof(AFTransfer)) return (AFIdentity)1004;
            return AFIdentity.ElementTemplate;
        }
    }

    public static partial class DrawingHelper
    {
        public static bool OverlappingHorizontalControlsExist(Control[] controls, bool rightToLeft = false)
        {
            return controls.Any(a => controls.Any(b => a != b && a.Bounds.IntersectsWith(b.Bounds)));
        }

        /// <summary>Places the controls side by side from the first one's left edge.</summary>
        public static void LayoutControlsHorizontal(Control[] controls, int spacing, bool autoSize)
        {
            int x = controls[0].Left;
            foreach (Control control in controls)
            {
                if (autoSize)
                    control.Width = Math.Max(control.Width, control.PreferredSize.Width);
                control.Left = x;
                x += control.Width + (spacing < 0 ? 6 : spacing);
            }
        }
    }

    /// <summary>All categories of a database, of every kind.</summary>
    public class AFCategoriesCollection : List<AFCategory>, IAFList
    {
        object IAFList.this[int index] { get { return this[index]; } }

        public AFCategoriesCollection(AFDatabase database)
        {
            AddRange(database.ElementCategories.Concat(database.AttributeCategories).Concat(database.AnalysisCategories)
                .Concat(database.ReferenceTypeCategories).Concat(database.TableCategories));
        }
    }

    public static partial class AFOperations
    {
        /// <summary>The database's objects of a kind that a picker offers.</summary>
        private static IEnumerable<AFObject> ObjectsOf(AFDatabase database, AFIdentity identity)
        {
            IEnumerable<AFElement> elements = Walk(database.Elements);
            switch (identity)
            {
                case AFIdentity.Categories: return new AFCategoriesCollection(database);
                case AFIdentity.ElementTemplate: return database.ElementTemplates;
                case AFIdentity.EnumerationSet: return database.EnumerationSets;
                case AFIdentity.ReferenceType: return database.ReferenceTypes;
                case AFIdentity.UOMClass: return database.PISystem.UOMDatabase.UOMClasses;
                case AFIdentity.Model: return elements.OfType<AFModel>();
                case AFIdentity.Attribute: return elements.SelectMany(e => e.Attributes);
                case AFIdentity.EventFrame: return database.EventFrames.Where(f => !(f is AFTransfer));
                case AFIdentity.Transfer: return database.EventFrames.OfType<AFTransfer>();
                default: return elements;
            }
        }

        private static IEnumerable<AFElement> Walk(IEnumerable<AFElement> elements)
        {
            return elements.SelectMany(e => new[] { e }.Concat(Walk(e.Elements)));
        }

        /// <summary>Shows the objects in a list; returns the chosen ones, or null on Cancel.</summary>
        private static List<T> Pick<T>(IWin32Window owner, string title, IEnumerable<T> objects, bool multiSelect) where T : AFObject
        {
            using (var form = new Form { Text = title, ClientSize = new Size(420, 360), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var list = new ListBox { Dock = DockStyle.Fill, SelectionMode = multiSelect ? SelectionMode.MultiExtended : SelectionMode.One, IntegralHeight = false };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                foreach (T obj in objects)
                    list.Items.Add(new KeyValuePair<string, T>(obj.GetPath(), obj));
                list.DisplayMember = "Key";
                form.Controls.Add(list);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return null;
                return list.SelectedItems.Cast<KeyValuePair<string, T>>().Select(p => p.Value).ToList();
            }
        }

        private static DialogResult Find<T>(IWin32Window owner, AFDatabase database, AFIdentity identity, AFNamedCollectionList<T> results) where T : AFObject
        {
            // Every `Find` call here passes `multiSelect` as true. The `FindElements`,
            // `FindAttributes`, `FindEventFrames` and `FindTransfers` methods below ignore their
            // own `multiSelect` and other flags, so a caller asking for one object still gets a
            // multi-select list, unlike the library's search dialogs, which honour `multiSelect`.
            List<T> chosen = Pick(owner, "Find " + AFHelper.GetIdentityString(identity), ObjectsOf(database, identity).OfType<T>(), true);
            if (chosen == null)
                return DialogResult.Cancel;
            results.AddRange(chosen);
            return DialogResult.OK;
        }

        public static AFDatabase SelectDatabase(IWin32Window owner, PISystem system, AFDatabase current)
        {
            List<AFDatabase> chosen = Pick(owner, "Select Database", system != null ? system.Databases : new PISystems().SelectMany(p => p.Databases), false);
            if (chosen == null || chosen.Count == 0)
                return current;
            chosen[0].PISystem.Connect(true, owner);  // as the connect dialog does: the chosen database's system is connected
            return chosen[0];
        }

        public static bool ShowCollectionPickerDialog(IWin32Window owner, AFDatabase database, AFIdentity identity, List<AFIdentity> filter, ref IAFList result, string context)
        {
            return ShowCollectionPickerDialog(owner, database, identity, filter, true, true, ref result, context);
        }

        public static bool ShowCollectionPickerDialog(IWin32Window owner, AFDatabase database, AFIdentity identity, List<AFIdentity> filter, bool multiSelect, bool showSearch, ref IAFList result, string context)
        {
            // In this stub `filter`, `showSearch` and `context` are ignored. The dialog is the
            // plain list from `Pick`, with no search box and no narrowing by the filter's
            // identities.
            List<AFObject> chosen = Pick(owner, "Select " + AFHelper.GetIdentityString(identity), ObjectsOf(database, identity), multiSelect);
            if (chosen == null || chosen.Count == 0)
                return false;
            // a list of the chosen objects' own type (element templates, categories, ...), as the callers cast it
            Type type = chosen.Select(o => o.GetType()).Aggregate((a, b) => a.IsAssignableFrom(b) ? a : b.IsAssignableFrom(a) ? b : typeof(AFObject));
            var list = (IList)Activator.CreateInstance(typeof(AFNamedCollectionList<>).MakeGenericType(type), identity, database);
            foreach (AFObject obj in chosen)
                list.Add(obj);
            result = (IAFList)list;
            return true;
        }

        public static DialogResult FindElements(IWin32Window owner, AFDatabase database, ref AFNamedCollectionList<AFElement> results, bool multiSelect, bool a, bool b, bool c, bool d, object context)
        {
            return Find(owner, database, AFIdentity.Element, results);
        }

        public static DialogResult FindAttributes(IWin32Window owner, AFDatabase database, ref AFNamedCollectionList<AFAttribute> results, bool multiSelect, bool a, bool b, bool c, object context)
        {
            return Find(owner, database, AFIdentity.Attribute, results);
        }

        public static DialogResult FindEventFrames(IWin32Window owner, AFDatabase database, ref AFNamedCollectionList<AFEventFrame> results, bool multiSelect, bool a, bool b, bool c, object context)
        {
            return Find(owner, database, AFIdentity.EventFrame, results);
        }

        public static DialogResult FindEventFrameAttributes(IWin32Window owner, AFDatabase database, ref AFNamedCollectionList<AFAttribute> results, bool multiSelect, bool a, bool b, bool c, object context)
        {
            // In this stub `multiSelect` and the other flags are ignored, and the list always
            // allows several picks. It offers every attribute of every event frame in the
            // database, transfers included, because `EventFrames` is not filtered here.
            List<AFAttribute> chosen = Pick(owner, "Find Event Frame Attributes", database.EventFrames.SelectMany(f => f.Attributes), true);
            if (chosen == null)
                return DialogResult.Cancel;
            results.AddRange(chosen);
            return DialogResult.OK;
        }

        public static DialogResult FindTransfers(IWin32Window owner, AFDatabase database, ref AFNamedCollectionList<AFTransfer> results, bool multiSelect, bool a, bool b, bool c, object context)
        {
            return Find(owner, database, AFIdentity.Transfer, results);
        }

        public static DialogResult FindTransferAttributes(IWin32Window owner, AFDatabase database, ref AFNamedCollectionList<AFAttribute> results, bool multiSelect, bool a, bool b, bool c, object context)
        {
            List<AFAttribute> chosen = Pick(owner, "Find Transfer Attributes", database.EventFrames.OfType<AFTransfer>().SelectMany(f => f.Attributes), true);
            if (chosen == null)
                return DialogResult.Cancel;
            results.AddRange(chosen);
            return DialogResult.OK;
        }

        public static bool BrowseElement(IWin32Window owner, AFDatabase database, AFElement root, ref AFElement result)
        {
            // In this stub the browse is a flat list of every element under `root`, or under the
            // database when `root` is null, rather than a tree.
            List<AFElement> chosen = Pick(owner, "Browse Elements", Walk(root == null ? database.Elements : root.Elements), false);
            if (chosen == null || chosen.Count == 0)
                return false;
            result = chosen[0];
            return true;
        }

        /// <summary>Offers the attribute names of the templates and elements; adds the chosen ones to names.</summary>
        public static bool ShowSelectAttributeTemplatesDialog(IWin32Window owner, AFDatabase database, ref StringList names, IAFList templates,
            IAFList elements, IList<Type> instanceTypes, AFElementTemplate template, AFBaseElement element)
        {
            var attributes = (templates ?? (IEnumerable)new object[0]).OfType<AFElementTemplate>().SelectMany(t => t.AttributeTemplates.Cast<AFObject>())
                .Concat((elements ?? (IEnumerable)new object[0]).OfType<AFBaseElement>().SelectMany(e => e.Attributes.Cast<AFObject>()));
            // In this stub `instanceTypes`, `template` and `element` are ignored. Attributes of
            // the same name are shown once, as the first one met.
            List<AFObject> chosen = Pick(owner, "Select Attributes", attributes.GroupBy(a => a.Name).Select(g => g.First()), true);
            if (chosen == null)
                return false;
            names.AddRange(chosen.Select(a => a.Name));
            return true;
        }
    }
}
