/*
 * Builds a form in code that holds an AF tree, an AF viewer, and a hidden menu strip and toolbar
 * whose items carry merge actions and indexes for the host. RunSearch and New_Click strip the
 * prefix from an item's name and branch on the rest, so a menu item and its toolbar twin must
 * share the same suffix. On the toolbar, at most one search kind is checked, and Enter or the
 * Search button runs it. The navigator in plugin supplies the database and most searches, and tree
 * selections flow back to it through afBrowser_AfterSelect.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;

namespace AFPlugInAssets
{
    /// <summary>
    /// Holds a navigator's tree and viewer, and the menu and toolbar that the navigator merges into
    /// the explorer. Each navigator removes the items it does not offer; the search items call the
    /// navigator's own searches.
    /// </summary>
    internal class AssetsDesignerForm : Form
    {
        /// <summary>
        /// The navigator this form belongs to; its concrete type decides which searches can run,
        /// and its Database is where New_Click creates objects.
        /// </summary>
        private readonly BaseNavigatorPlugIn plugin;
        private bool readOnly;
        /// <summary>
        /// New_Click uses this when the item's stripped name is Library, instead of parsing the
        /// name; it starts as element template, matching the button's first caption.
        /// </summary>
        private AFIdentity libraryNewIdentity = AFIdentity.ElementTemplate;

        public AssetsDesignerForm(BaseNavigatorPlugIn plugin)
        {
            this.plugin = plugin;
            InitializeComponent();
            // No search kind is checked yet, so the first tool tip has an empty kind.
            UpdateSearchToolTip();
        }

        public AFTreeView AFBrowser
        {
            get { return afBrowser; }
        }

        public AFViewControl AFViewer
        {
            get { return afViewer; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                afBrowser.ReadOnly = value;
                afViewer.ReadOnly = value;
                foreach (ToolStripItem item in newItems)    // also while merged into the explorer's menu and toolbar
                    item.Enabled = !value;
            }
        }

        /// <summary>
        /// The navigator's state for the explorer's history: the selected object and its path (an AF
        /// object's own path, else the node's path in the tree).
        /// </summary>
        public AFHistoryItem AFCurrentState
        {
            get
            {
                TreeNode node = afBrowser.SelectedNode;
                object selection = afBrowser.AFSelection;
                // An AF object reports its own path; any other node falls back to FullPath, its
                // node texts joined with the tree's PathSeparator.
                string path = selection is AFObject ? ((AFObject)selection).GetPath() : node == null ? null : node.FullPath;
                return new AFHistoryItem(plugin, selection, null, path, null);
            }
            set
            {
                // A history item with neither an object nor a path gives nothing to look for, so
                // the selection stays as it is.
                if (value == null || (value.Object == null && value.Path == null))
                    return;
                // When only a path was stored, it is resolved in the navigator's database; if that
                // yields no AF object, the stored path itself is used for matching.
                object obj = value.Object ?? AFObject.FindObject(value.Path, plugin.Database);
                string path = obj is AFObject ? ((AFObject)obj).GetPath() : value.Path;
                TreeNode node = FindNode(afBrowser.Nodes, obj, path);
                if (node != null)
                    afBrowser.SelectedNode = node;
            }
        }

        /// <summary>
        /// The node of the object, or of the path, filling the nodes on the way to it: those that hold
        /// no AF object (collections, folders, searches) and those whose object's path begins the path.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, object obj, string path)
        {
            foreach (TreeNode node in nodes)
            {
                AFObject named = node.Tag as AFObject;
                string nodePath = named != null ? named.GetPath() : node.FullPath;
                // A node matches by holding the very object, or by having a path equal to the
                // sought one, ignoring case.
                if ((obj != null && node.Tag == obj) || string.Equals(nodePath, path, StringComparison.OrdinalIgnoreCase))
                    return node;
                // A node with an AF object is entered only when the sought path begins with that
                // object's path: seeking \\Srv\Db\Pump\Motor enters \\Srv\Db\Pump but skips
                // \\Srv\Db\Tank. With a null path such nodes are never entered. Nodes without an
                // AF object are always entered.
                if (named != null && (path == null || !path.StartsWith(nodePath, StringComparison.OrdinalIgnoreCase)))
                    continue;
                // Remembers whether the node was open, so a branch that yields nothing is closed
                // again and only the way to the found node stays expanded.
                bool expanded = node.IsExpanded;
                node.Expand();
                TreeNode found = FindNode(node.Nodes, obj, path);
                if (found != null)
                    return found;
                if (!expanded)
                    node.Collapse();
            }
            return null;
        }

        /// <summary>
        /// Sets what the library's New button creates.
        /// </summary>
        public void UpdateLibraryNewButton(AFIdentity identity)
        {
            // Changes only the stored identity and the toolbar button's caption; the File menu's
            // New items keep their own fixed kinds.
            libraryNewIdentity = identity;
            btnNewLibrary.Text = "New " + AFHelper.GetIdentityString(identity);
        }

        public void ShowEventFramesButtons(bool show)
        {
            btnNewEventFrame.Visible = show;
            btnSearchEventFrames.Visible = show;
            btnEventFrameAttributeSearch.Visible = show;
        }

        public void SetSearchEventFrame(bool check)
        {
            CheckSearchItem(btnSearchEventFrames, check);
        }

        public void SetSearchTransfer(bool check)
        {
            CheckSearchItem(btnSearchTransfers, check);
        }

        private void CheckSearchItem(ToolStripMenuItem item, bool check)
        {
            // Checking first clears every check item in the Search drop-down, this one included,
            // so at most one kind stays checked. Unchecking clears only this item and may leave
            // none checked; the Search button then runs nothing.
            if (check)
                foreach (ToolStripMenuItem other in btnSearch.DropDownItems.OfType<ToolStripMenuItem>().Where(i => i.CheckOnClick))
                    other.Checked = false;
            item.Checked = check;
            UpdateSearchToolTip();
        }

        private void UpdateSearchToolTip()
        {
            ToolStripMenuItem item = btnSearch.DropDownItems.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.Checked);
            // The checked kind's caption, passed through DrawingHelper.StripAmpersand, fills the
            // resource's format string; with no kind checked it gets an empty string.
            btnSearch.ToolTipText = string.Format(Properties.Resources.TT_SearchSettings, item == null ? "" : DrawingHelper.StripAmpersand(item.Text));
        }

        private SearchOptions SearchOptions
        {
            // Built anew on every read, so each search uses the current
            // UserSettings.MaximumQueryCount and matches names that contain the text.
            get { return new SearchOptions(AFSearchField.Name, AFUITextSearchOption.Contains, true, UserSettings.MaximumQueryCount); }
        }

        /// <summary>
        /// Runs the quick search that the item names on the text of the search box.
        /// </summary>
        private void QuickSearch(string itemName)
        {
            // The name arrives with its prefix stripped, as Tables from menuItemSearchTables. Each
            // case acts only for a navigator type that offers the search; an unlisted name, or a
            // navigator of another type, does nothing.
            string text = txtSearch.Text;
            ElementNavigatorPlugIn elements = plugin as ElementNavigatorPlugIn;
            LibraryNavigatorPlugIn library = plugin as LibraryNavigatorPlugIn;
            TransfersNavigatorPlugIn transfers = plugin as TransfersNavigatorPlugIn;
            ModelingNavigatorPlugIn models = plugin as ModelingNavigatorPlugIn;
            switch (itemName)
            {
                case "Elements":
                    if (elements != null) elements.ElementTextSearch(text, SearchOptions);
                    break;
                case "Models":
                    if (elements != null) elements.ModelTextSearch(text, SearchOptions);
                    if (models != null) models.ModelTextSearch(text, SearchOptions);
                    break;
                case "ElementTemplates":
                    if (library != null) library.ElementTemplateTextSearch(text, SearchOptions);
                    break;
                case "Enumerations":
                    if (library != null) library.EnumerationTextSearch(text, SearchOptions);
                    break;
                case "Tables":
                    if (library != null) library.TableTextSearch(text, SearchOptions);
                    break;
                case "AnalysisTemplates":
                    if (library != null) library.AnalysisTemplateTextSearch(text, SearchOptions);
                    break;
                case "EventFrames":
                    if (transfers != null) transfers.EventFrameTextSearch(text, SearchOptions);
                    break;
                case "Transfers":
                    if (transfers != null) transfers.TransferTextSearch(text, SearchOptions);
                    break;
                case "Categories":
                    AFDatabase db = plugin.Database;
                    // Categories are searched here over the database's category collection rather
                    // than by the navigator, and only for a library navigator that has a database.
                    if (library != null && db != null)
                        ShowResults(new AFSearchResult(db, true), AFSearch.Find(new AFCategoriesCollection(db), db, AFIdentity.Category, SearchOptions.ApplySearchOption(text),
                            SearchOptions.AFSearchField, AFSortOrder.Ascending, SearchOptions.MaxCount), string.Format(Properties.Resources.LABEL_QuickCategorySearchResults, text),
                            Properties.Resources.MSG_NoCategoriesFound, Properties.Resources.TITLE_FindCategories);
                    break;
            }
        }

        /// <summary>
        /// Finds the attributes of the database's elements whose names match the dialog's filter.
        /// </summary>
        private void ElementAttributeSearch()
        {
            AFDatabase db = plugin.Database;
            // The criteria are tied to the navigator's database and search the whole element
            // hierarchy, and the dialog's PI system and database choices are switched off.
            var criteria = new AFAttributeCriteria(db) { ElementCriteria = new AFElementCriteria(db) { SearchFullHierarchy = true } };
            using (var dialog = new ElementAttributeSearchDialog { EnablePISystem = false, EnableDatabase = false, Database = db, AFAttributeCriteria = criteria, MultiSelect = true })
                if (db != null && dialog.ShowDialog(plugin.HostPlugIn.ParentForm) == DialogResult.OK)
                    ShowResults(new AFAttributeSearch(db, true), dialog.Attributes, Properties.Resources.LABEL_ElementAttributeSearchResults,
                        Properties.Resources.MSG_NoAttributesFound, Properties.Resources.TITLE_FindAttributes);
        }

        /// <summary>
        /// Finds the PI points of a PI server whose names match the dialog's filter.
        /// </summary>
        private void TagSearch()
        {
            using (var dialog = new TagSearchDialog())
                if (dialog.ShowDialog(plugin.HostPlugIn.ParentForm) == DialogResult.OK)
                    ShowResults(new AFSearchResult(plugin.Database, true), dialog.PIPoints, Properties.Resources.LABEL_TagSearchResults,
                        Properties.Resources.MSG_NoPIPointsFound, Properties.Resources.TITLE_FindPIPoints);
        }

        /// <summary>
        /// Shows what a search found as a new root of the tree, selected and expanded, or says that it found nothing.
        /// </summary>
        private void ShowResults(AFSearchBase search, IAFList found, string text, string noneFound, string title)
        {
            // A null list counts as empty, so callers can pass a dialog's result without checking
            // it first.
            if (found == null || found.Count == 0)
            {
                MessageBox.Show(noneFound, title);
                return;
            }
            // The search gets its results and caption before afBrowser.Create builds its node,
            // which is then selected and opened.
            search.SetSearchResults(found, true);
            search.Text = text;
            TreeNode node = afBrowser.Create(null, search);
            afBrowser.SelectedNode = node;
            node.Expand();
        }

        private void RunSearch(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            // The Search button itself stands for whichever kind is checked; with none checked
            // there is nothing to run.
            if (item == btnSearch)
                item = btnSearch.DropDownItems.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.Checked);
            if (item == null)
                return;
            // For a navigator other than transfers, the event frame and transfer attribute items
            // pass every test and reach QuickSearch. Its switch has no case for those names, so
            // nothing happens.
            try
            {
                // Stripping both prefixes gives a menu item and its toolbar twin the same key:
                // menuItemSearchTables and btnSearchTables both yield Tables.
                string name = item.Name.Replace("menuItemSearch", "").Replace("btnSearch", "");
                // The toolbar's advanced item is matched by reference, since its name does not
                // strip to Advanced. The transfers navigator's advanced search receives the
                // opposite of the Transfers kind's check.
                if (name == "Advanced" || item == advancedSearchToolStripMenuItem)
                {
                    if (plugin is ElementNavigatorPlugIn)
                        ((ElementNavigatorPlugIn)plugin).AdvancedSearch();
                    else if (plugin is TransfersNavigatorPlugIn)
                        ((TransfersNavigatorPlugIn)plugin).AdvancedSearch(!btnSearchTransfers.Checked);
                }
                else if (item.Name.EndsWith("EventFrameAttributeSearch", StringComparison.Ordinal) && plugin is TransfersNavigatorPlugIn)
                    ((TransfersNavigatorPlugIn)plugin).SearchForAttributes(true);
                else if (item.Name.EndsWith("TransferAttributeSearch", StringComparison.Ordinal) && plugin is TransfersNavigatorPlugIn)
                    ((TransfersNavigatorPlugIn)plugin).SearchForAttributes(false);
                else if (item.Name.EndsWith("ElementAttributeSearch", StringComparison.Ordinal))
                    ElementAttributeSearch();
                else if (item.Name.EndsWith("TagSearch", StringComparison.Ordinal))
                    TagSearch();
                else
                    QuickSearch(name);
            }
            catch (Exception ex)
            {
                // A failing search is reported in a message box instead of propagating out of the
                // click handler.
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
        }

        private void SearchKind_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped the item by the time Click is raised, so passing
            // true re-checks it. Clicking the checked kind keeps it checked, and picking a kind
            // never starts a search.
            CheckSearchItem((ToolStripMenuItem)sender, true);
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                RunSearch(btnSearch, e);
        }

        /// <summary>
        /// Creates a new object of the kind the item names, below the selected element or in the database, and selects it.
        /// </summary>
        private void New_Click(object sender, EventArgs e)
        {
            AFDatabase db = plugin.Database;
            if (db == null || readOnly)
                return;
            string kind = ((ToolStripItem)sender).Name.Replace("menuItemNew", "").Replace("btnNew", "");
            // The stripped name must equal an AFIdentity member name, case-sensitively, as
            // EventFrame from btnNewEventFrame; Library is the only exception and takes
            // libraryNewIdentity.
            AFIdentity identity = kind == "Library" ? libraryNewIdentity : (AFIdentity)Enum.Parse(typeof(AFIdentity), kind);
            try
            {
                AFObject created = null;
                // A selected element receives new elements; every other kind, and an element
                // created with no element selected, goes into the database's own collections.
                AFElement parent = afBrowser.AFSelection as AFElement;
                switch (identity)
                {
                    case AFIdentity.Element:
                        created = AddNew(parent != null ? parent.Elements : db.Elements, "New Element", n => new AFElement(n));
                        break;
                    case AFIdentity.Model:
                        created = AddNew(db.Elements, "New Model", n => new AFModel(n));
                        break;
                    case AFIdentity.ElementTemplate:
                        created = AddNew(db.ElementTemplates, "New Element Template", n => new AFElementTemplate(n));
                        break;
                    case AFIdentity.Category:
                        created = AddNew(db.ElementCategories, "New Category", n => new AFCategory(n));
                        break;
                    case AFIdentity.EnumerationSet:
                        created = AddNew(db.EnumerationSets, "New Enumeration Set", n => new AFEnumerationSet(n));
                        break;
                    case AFIdentity.ReferenceType:
                        created = AddNew(db.ReferenceTypes, "New Reference Type", n => new AFReferenceType(n));
                        break;
                    case AFIdentity.Table:
                        created = AddNew(db.Tables, "New Table", n => new AFTable(n));
                        break;
                    case AFIdentity.EventFrame:
                        // Event frames and transfers both go into the database's event frame
                        // collection, starting now in UTC and ending at DateTime.MaxValue.
                        created = AddNew(db.EventFrames, "New Event Frame", n => new AFEventFrame(n) { StartTime = DateTime.UtcNow, EndTime = DateTime.MaxValue });
                        break;
                    case AFIdentity.Transfer:
                        created = AddNew(db.EventFrames, "New Transfer", n => new AFTransfer(n) { StartTime = DateTime.UtcNow, EndTime = DateTime.MaxValue });
                        break;
                }
                if (created == null)
                    return;
                created.CheckOut();
                // With an element selected, the node goes under the selected node; otherwise it
                // goes under the node Holder finds, or becomes a new root when Holder returns
                // null.
                TreeNode node = afBrowser.Create(parent != null ? afBrowser.SelectedNode : Holder(afBrowser.Nodes, created), created);
                afBrowser.SelectedNode = node;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
        }

        /// <summary>
        /// The node that lists the collection now holding a new object (the elements, a library folder), or null to show it as a root of its own.
        /// </summary>
        private TreeNode Holder(TreeNodeCollection nodes, AFObject created)
        {
            // Database nodes are expanded and searched into. Any other node is tested once, by
            // whether AFViewItems.Children lists the new object, and is never searched deeper; the
            // first match wins.
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is AFDatabase)
                {
                    node.Expand();
                    TreeNode folder = Holder(node.Nodes, created);
                    if (folder != null)
                        return folder;
                }
                else if (AFViewItems.Children(node.Tag, afBrowser).Cast<object>().Contains(created))
                    return node;
            }
            return null;
        }

        private static T AddNew<T>(AFNamedCollection<T> collection, string baseName, Func<string, T> create) where T : AFObject
        {
            // Numbering restarts from the base name. If New Table and New Table 1 exist, the loop
            // tries New Table 1 and then settles on New Table 2.
            string name = baseName;
            for (int i = 1; collection.Contains(name); i++)
                name = baseName + " " + i;
            T item = create(name);
            collection.Add(item);
            return item;
        }

        private void afBrowser_AfterSelect(object sender, TreeViewEventArgs e)
        {
            object selection = afBrowser.AFSelection;
            afViewer.AFSetObject(selection, null, e.Node == null ? null : e.Node.FullPath, null);
            plugin.BrowserAfterSelectCalled(selection);
            // Header text, status ID and history change only while the navigator is active, so an
            // inactive navigator's selection leaves them alone.
            if (plugin.IsActive)
            {
                plugin.HostPlugIn.ViewerHeaderText = e.Node == null ? plugin.Name : e.Node.Text;
                plugin.HostPlugIn.StatusStripID = AFHelper.GetID(selection) == Guid.Empty ? "" : AFHelper.GetID(selection).ToString();
                plugin.RaiseHistoryAdded();
            }
        }

        private void afViewer_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                // Runs the viewer's Properties command on a double-click; a failure is shown with
                // that command's menu text as the title.
                afViewer.MenuSelect(AFMenu.MenuCommand.Properties);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, AFMenu.GetMenuText(AFMenu.MenuCommand.Properties, true), null, ex);
            }
        }

        #region Windows Form Designer generated code

        private AFTreeView afBrowser;
        private AFViewControl afViewer;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStrip toolStrip1;
        private ToolStripButton btnNewElement;
        private ToolStripButton btnNewLibrary;
        private ToolStripButton btnNewTransfer;
        private ToolStripButton btnNewEventFrame;
        private ToolStripSplitButton btnSearch;
        private ToolStripTextBox txtSearch;
        private ToolStripMenuItem btnSearchEventFrames;
        private ToolStripMenuItem btnSearchTransfers;
        private ToolStripMenuItem btnEventFrameAttributeSearch;
        private ToolStripMenuItem advancedSearchToolStripMenuItem;
        /// <summary>
        /// Holds every New item of the File menu and the toolbar, filled in two steps in
        /// InitializeComponent, so ReadOnly can enable or disable them together.
        /// </summary>
        private ToolStripItem[] newItems;

        private ToolStripMenuItem MenuItem(string name, string text, int mergeIndex, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = name, MergeAction = MergeAction.Insert, MergeIndex = mergeIndex };
            item.Click += click;
            return item;
        }

        private ToolStripMenuItem SearchKind(string name, string text)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = name, CheckOnClick = true };
            item.Click += SearchKind_Click;
            return item;
        }

        private ToolStripButton NewButton(string name, string text)
        {
            ToolStripButton button = new ToolStripButton(text) { Name = name, DisplayStyle = ToolStripItemDisplayStyle.Text, MergeAction = MergeAction.Insert, MergeIndex = 100 };
            button.Click += New_Click;
            return button;
        }

        /// <summary>
        /// The File and Edit items use MatchOnly, so their drop-down items are inserted into the
        /// host's menus of the same text, while the strip and toolbar stay hidden here. newItems
        /// first takes the File menu's New items and later gets the toolbar buttons appended.
        /// RunSearch is wired to the Search drop-down's plain items, skipping check items and the
        /// advanced item, which already has that handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.afBrowser = new AFTreeView { Name = "afBrowser", Dock = DockStyle.Fill };
            this.afViewer = new AFViewControl { Name = "afViewer", Dock = DockStyle.Fill, DisplayPathLabel = true };
            this.afBrowser.AfterSelect += new TreeViewEventHandler(this.afBrowser_AfterSelect);
            this.afViewer.ItemDoubleClick += new ItemDoubleClickEventHandler(this.afViewer_ItemDoubleClick);

            this.fileToolStripMenuItem = new ToolStripMenuItem("&File") { Name = "fileToolStripMenuItem", MergeAction = MergeAction.MatchOnly, MergeIndex = 100 };
            this.fileToolStripMenuItem.DropDownItems.AddRange(this.newItems = new ToolStripItem[] {
                MenuItem("menuItemNewElement", "New &Element", 140, New_Click),
                MenuItem("menuItemNewModel", "New &Model", 140, New_Click),
                MenuItem("menuItemNewCategory", "New &Category", 140, New_Click),
                MenuItem("menuItemNewElementTemplate", "New Element &Template", 140, New_Click),
                MenuItem("menuItemNewEnumerationSet", "New E&numeration Set", 140, New_Click),
                MenuItem("menuItemNewReferenceType", "New &Reference Type", 140, New_Click),
                MenuItem("menuItemNewTable", "New T&able", 140, New_Click),
                MenuItem("menuItemNewTransfer", "New T&ransfer", 140, New_Click),
                MenuItem("menuItemNewEventFrame", "New E&vent Frame", 140, New_Click)});

            this.advancedSearchToolStripMenuItem = new ToolStripMenuItem("&Advanced Search...") { Name = "advancedSearchToolStripMenuItem" };
            this.advancedSearchToolStripMenuItem.Click += RunSearch;
            this.editToolStripMenuItem = new ToolStripMenuItem("&Edit") { Name = "editToolStripMenuItem", MergeAction = MergeAction.MatchOnly, MergeIndex = 200 };
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("menuItemSearchElements", "Search &Elements", 210, RunSearch),
                MenuItem("menuItemSearchModels", "Search &Models", 210, RunSearch),
                MenuItem("menuItemSearchCategories", "Search &Categories", 210, RunSearch),
                MenuItem("menuItemSearchElementTemplates", "Search Element &Templates", 210, RunSearch),
                MenuItem("menuItemSearchEnumerations", "Search E&numeration Sets", 210, RunSearch),
                MenuItem("menuItemSearchTables", "Search T&ables", 210, RunSearch),
                MenuItem("menuItemSearchAnalysisTemplates", "Search Ana&lysis Templates", 210, RunSearch),
                MenuItem("menuItemSearchTransfers", "Search T&ransfers", 210, RunSearch),
                MenuItem("menuItemSearchEventFrames", "Search E&vent Frames", 210, RunSearch),
                new ToolStripSeparator { Name = "menuItemSearchAdvancedSeparator", MergeAction = MergeAction.Insert, MergeIndex = 220 },
                MenuItem("menuItemSearchAdvanced", "&Advanced Search...", 220, RunSearch),
                MenuItem("menuItemElementAttributeSearch", "Element Attribute Search...", 220, RunSearch),
                MenuItem("menuItemEventFrameAttributeSearch", "Event Frame Attribute Search...", 220, RunSearch),
                MenuItem("menuItemTransferAttributeSearch", "Transfer Attribute Search...", 220, RunSearch),
                MenuItem("menuItemTagSearch", "PI &Point Search...", 220, RunSearch)});
            foreach (string hidden in new[] { "menuItemElementAttributeSearch", "menuItemEventFrameAttributeSearch", "menuItemTransferAttributeSearch" })
                this.editToolStripMenuItem.DropDownItems[hidden].Visible = false;
            this.menuStrip1 = new MenuStrip { Name = "menuStrip1", Visible = false };
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.editToolStripMenuItem });

            this.btnNewElement = NewButton("btnNewElement", "New Element");
            this.btnNewLibrary = NewButton("btnNewLibrary", "New Element Template");
            this.btnNewTransfer = NewButton("btnNewTransfer", "New Transfer");
            this.btnNewEventFrame = NewButton("btnNewEventFrame", "New Event Frame");
            this.btnSearchEventFrames = SearchKind("btnSearchEventFrames", "Event Frames");
            this.btnSearchTransfers = SearchKind("btnSearchTransfers", "Transfers");
            this.btnEventFrameAttributeSearch = new ToolStripMenuItem("Event Frame Attribute Search...") { Name = "btnEventFrameAttributeSearch", Visible = false };
            this.btnSearch = new ToolStripSplitButton("Search", Properties.Resources.IMAGE_find) { Name = "btnSearch", Alignment = ToolStripItemAlignment.Right, MergeAction = MergeAction.Insert, MergeIndex = 900 };
            this.btnSearch.DropDownItems.AddRange(new ToolStripItem[] {
                SearchKind("btnSearchElements", "Elements"),
                SearchKind("btnSearchModels", "Models"),
                SearchKind("btnSearchCategories", "Categories"),
                SearchKind("btnSearchElementTemplates", "Element Templates"),
                SearchKind("btnSearchEnumerations", "Enumeration Sets"),
                SearchKind("btnSearchTables", "Tables"),
                SearchKind("btnSearchAnalysisTemplates", "Analysis Templates"),
                this.btnSearchTransfers,
                this.btnSearchEventFrames,
                new ToolStripSeparator { Name = "toolStripSeparatorSearch" },
                this.advancedSearchToolStripMenuItem,
                new ToolStripMenuItem("Element Attribute Search...") { Name = "btnElementAttributeSearch", Visible = false },
                this.btnEventFrameAttributeSearch,
                new ToolStripMenuItem("Transfer Attribute Search...") { Name = "btnTransferAttributeSearch", Visible = false },
                new ToolStripMenuItem("PI Point Search...") { Name = "btnTagSearch" }});
            foreach (ToolStripItem item in this.btnSearch.DropDownItems)
                if (item is ToolStripMenuItem && !((ToolStripMenuItem)item).CheckOnClick && item != this.advancedSearchToolStripMenuItem)
                    item.Click += RunSearch;
            this.btnSearch.ButtonClick += RunSearch;
            this.txtSearch = new ToolStripTextBox { Name = "txtSearch", Alignment = ToolStripItemAlignment.Right, MergeAction = MergeAction.Insert, MergeIndex = 900 };
            this.txtSearch.Control.MinimumSize = new System.Drawing.Size(150, 0);   // Mono lays it out at its text box's preferred width, 0
            this.txtSearch.KeyDown += new KeyEventHandler(this.txtSearch_KeyDown);
            this.newItems = this.newItems.Concat(new[] { this.btnNewElement, this.btnNewLibrary, this.btnNewTransfer, this.btnNewEventFrame }).ToArray();
            this.toolStrip1 = new ToolStrip { Name = "toolStrip1", Visible = false };
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.btnNewElement, this.btnNewLibrary, this.btnNewTransfer, this.btnNewEventFrame, this.btnSearch, this.txtSearch });

            this.Text = "AssetsDesignerForm";
            this.Controls.Add(this.afBrowser);
            this.Controls.Add(this.afViewer);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
        }

        #endregion
    }
}
