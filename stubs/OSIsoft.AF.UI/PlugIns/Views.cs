// Stand-in parts of the OSIsoft.AF.UI library that only the explorer plug-ins (008, 012) use: the
// tree of AF objects (AFTreeView), the list of a collection (AFListPage) and the object viewer
// (AFViewControl), all showing the AF stand-in's model. A tree node's children are read when it
// is first expanded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
    public enum AFTreeOrganization { Hierarchy, Template, Category, Flat }

    public class SelectionChangeEventArgs : EventArgs
    {
        public SelectionChangeEventArgs(object selection)
        {
            Selection = selection;
        }

        public object Selection { get; private set; }
        public object SelectedObject { get { return Selection; } }
    }

    public delegate void ItemSelectedEventHandler(object sender, SelectionChangeEventArgs e);
    public delegate void ItemDoubleClickEventHandler(object sender, SelectionChangeEventArgs e);

    /// <summary>Asks the explorer to show a palette (by name), or to show or hide the palette area.</summary>
    public class DisplayPaletteEventArgs : EventArgs
    {
        public DisplayPaletteEventArgs(string desiredPaletteName, bool forceVisible)
        {
            DesiredPaletteName = desiredPaletteName;
            ForceVisible = forceVisible;
        }

        public string DesiredPaletteName { get; private set; }
        public bool ForceVisible { get; private set; }
    }

    /// <summary>One image per kind of object, keyed by the type's name.</summary>
    public static class AFImageList
    {
        /// <summary>The small images of dialog buttons (blank here).</summary>
        public static ImageList ImageListSmallButton
        {
            get
            {
                var list = new ImageList();
                for (int i = 0; i < 16; i++)
                    list.Images.Add(new System.Drawing.Bitmap(16, 16));
                return list;
            }
        }

        public static string GetStatelessImageKey(ImageList list, object obj)
        {
            return obj == null ? "" : obj.GetType().Name;
        }
    }

    public static class AFViewItems
    {
        /// <summary>The text of an object in a tree or list.</summary>
        public static string Text(object obj)
        {
            var named = obj as AFObject;
            if (named != null)
                return named.Name;
            if (obj is AFElements)
                return "Elements";
            if (obj is Modeling.AFModels)
                return "Models";
            return obj == null ? "" : obj.ToString();
        }

        /// <summary>What a tree node of the object holds below it.</summary>
        public static IEnumerable Children(object obj, AFTreeView tree)
        {
            var db = obj as AFDatabase;
            if (db != null)
            {
                var folders = new List<object>();
                if (tree == null || tree.ShowElements)
                    folders.Add(db.Elements);
                if (tree != null && tree.ShowCategories)
                    folders.Add(new AFViewFolder("Element Categories", db.ElementCategories));
                if (tree != null && tree.ShowCategories)
                    folders.Add(new AFViewFolder("Attribute Categories", db.AttributeCategories));
                if (tree != null && tree.ShowElementTemplates)
                    folders.Add(new AFViewFolder("Element Templates", db.ElementTemplates));
                if (tree != null && tree.ShowEnumerations)
                    folders.Add(new AFViewFolder("Enumeration Sets", db.EnumerationSets));
                if (tree != null && tree.ShowReferenceTypes)
                    folders.Add(new AFViewFolder("Reference Types", db.ReferenceTypes));
                if (tree != null && tree.ShowTables)
                    folders.Add(new AFViewFolder("Tables", db.Tables));
                return folders;
            }
            if (obj is AFElement)
                return ((AFElement)obj).Elements;
            if (obj is AFEventFrame)
                return ((AFEventFrame)obj).EventFrames;
            if (obj is AFViewFolder)
                return ((AFViewFolder)obj).Items;
            var search = obj as AFSearchBase;
            if (search != null)
            {
                if (!search.SearchExecuted)
                    search.DoSearch(false, null);    // a saved search runs when it is first shown
                return search.SearchResults ?? (IEnumerable)new object[0];
            }
            if (obj is AFBaseSearches || obj is AFElements || obj is Modeling.AFModels)
                return (IEnumerable)obj;
            if (obj is UnitsOfMeasure.UOMDatabase)
                return ((UnitsOfMeasure.UOMDatabase)obj).UOMClasses;
            return new object[0];
        }

        /// <summary>What a viewer lists for the object: an element's attributes, a collection's items, or its children.</summary>
        public static IEnumerable Items(object obj)
        {
            if (obj is AFBaseElement)
                return ((AFBaseElement)obj).Attributes;
            if (obj is AFElementTemplate)
                return ((AFElementTemplate)obj).AttributeTemplates;
            if (obj is UnitsOfMeasure.UOMClass)
                return ((UnitsOfMeasure.UOMClass)obj).UOMs;
            if (obj is AFEnumerationSet)
                return (AFEnumerationSet)obj;
            IEnumerable children = Children(obj, null);
            if (children.Cast<object>().Any() || !(obj is IEnumerable) || obj is string)
                return children;
            return (IEnumerable)obj;
        }

        /// <summary>Whether two objects stand for the same thing: the same object, a model object read again from the store (the same ID), or a folder of the same collection.</summary>
        public static bool Same(object a, object b)
        {
            AFObject x = a as AFObject, y = b as AFObject;
            AFViewFolder f = a as AFViewFolder, g = b as AFViewFolder;
            return a == b || (x != null && y != null && x.GetType() == y.GetType() && x.ID == y.ID) || (f != null && g != null && f.Items == g.Items);
        }

        /// <summary>The object that stands for obj in the model now: itself, the copy read again in its place, or null once it is gone
        /// (discarded by an undo check-out). What no database holds (a collection, folder, search, unit) stays as it is.</summary>
        public static object Current(object obj)
        {
            var afObject = obj as AFObject;
            if (afObject == null || afObject.Database == null)
                return obj;
            if (afObject is AFDatabase)
                return ((AFDatabase)afObject).IsDeleted ? null : obj;
            var parent = Current(afObject.Parent) as AFObject;
            if (parent == null)
                return null;
            IEnumerable held = Held(parent);
            return held == null ? obj : held.Cast<object>().FirstOrDefault(o => Same(o, obj));
        }

        /// <summary>What an object holds below it in the model: a database's collections, an element's elements and attributes, an attribute's attributes.</summary>
        private static IEnumerable Held(AFObject parent)
        {
            var db = parent as AFDatabase;
            if (db != null)
                return new IEnumerable[] { db.Elements, db.EventFrames, db.ElementTemplates, db.ElementCategories, db.AttributeCategories,
                    db.EnumerationSets, db.ReferenceTypes, db.Tables }.SelectMany(c => c.Cast<object>());
            if (parent is AFBaseElement)
                return Children(parent, null).Cast<object>().Concat(((AFBaseElement)parent).Attributes);
            return parent is AFAttribute ? ((AFAttribute)parent).Attributes : null;
        }
    }

    /// <summary>A labelled group of objects in the library tree.</summary>
    public class AFViewFolder
    {
        public AFViewFolder(string name, IEnumerable items)
        {
            Name = name;
            Items = items;
        }

        public string Name { get; private set; }
        public IEnumerable Items { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class AFTreeNode : TreeNode
    {
        public AFTreeNode(object obj) : base(AFViewItems.Text(obj))
        {
            AFObject = obj;
            Tag = obj;
            Name = Text;
            if (AFViewItems.Children(obj, null).Cast<object>().Any() || obj is AFDatabase)
                Nodes.Add(new TreeNode());   // filled on first expansion
        }

        public object AFObject { get; private set; }

        /// <summary>Takes the object read again in place of the one shown.</summary>
        internal void Retag(object current)
        {
            if (AFObject == current)
                return;
            AFObject = Tag = current;
            Text = AFViewItems.Text(current);
        }

        internal bool Filled { get; set; }
    }

    /// <summary>The tree of AF objects that a navigator shows as its browser.</summary>
    public class AFTreeView : TreeView
    {
        public AFTreeView()
        {
            ShowElements = true;
            HideSelection = false;
            ImageList = new ImageList();
            Application.Idle += RefreshWhenChanged;
        }

        private DateTime shown = AFOperations.LastOperation;

        /// <summary>Brings the opened nodes up to the model once an operation (undo, refresh) has changed it: a node keeps its place,
        /// opened or selected, while its object (or the copy read again in its place) is still there.</summary>
        private void RefreshWhenChanged(object sender, EventArgs e)
        {
            if (IsDisposed || AFOperations.LastOperation <= shown)
                return;
            shown = AFOperations.LastOperation;
            foreach (TreeNode node in Nodes.Cast<TreeNode>().ToList())
            {
                object current = AFViewItems.Current(node.Tag);    // a root made by New goes once its object is no longer in the model
                if (current == null && node.Tag != null)
                    Nodes.Remove(node);
                else if (node is AFTreeNode)
                {
                    ((AFTreeNode)node).Retag(current);
                    Resync(node);
                }
            }
        }

        private void Resync(TreeNode node)
        {
            var afNode = node as AFTreeNode;
            if (afNode == null || !afNode.Filled)
                return;
            List<object> children = AFViewItems.Children(afNode.AFObject, this).Cast<object>().ToList();
            foreach (AFTreeNode child in node.Nodes.OfType<AFTreeNode>().ToList())
            {
                object current = children.FirstOrDefault(c => AFViewItems.Same(c, child.Tag));
                if (current != null)
                    child.Retag(current);
                else
                {
                    for (TreeNode selected = SelectedNode; selected != null; selected = selected.Parent)
                        if (selected == child)
                            SelectedNode = node;    // what is left is shown instead
                    node.Nodes.Remove(child);
                }
            }
            foreach (object child in children.Where(c => !node.Nodes.Cast<TreeNode>().Any(n => AFViewItems.Same(n.Tag, c))))
                node.Nodes.Add(new AFTreeNode(child));
            foreach (TreeNode child in node.Nodes)
                Resync(child);
        }

        protected override void Dispose(bool disposing)
        {
            Application.Idle -= RefreshWhenChanged;
            base.Dispose(disposing);
        }

        public bool ReadOnly { get; set; }
        public string HelpFile { get; set; }
        public string HelpTopic { get; set; }

        public bool ShowElements { get; set; }
        public bool ShowCategories { get; set; }
        public bool ShowElementTemplates { get; set; }
        public bool ShowAnalysisTemplates { get; set; }
        public bool ShowCaseTemplates { get; set; }
        public bool ShowNotificationTemplates { get; set; }
        public bool ShowEnumerations { get; set; }
        public bool ShowReferenceTypes { get; set; }
        public bool ShowTables { get; set; }
        public bool ShowLayers { get; set; }
        public bool ShowTransfers { get; set; }
        public bool ShowEventFrames { get; set; }

        public AFTreeOrganization ElementOrganization { get; set; }
        public AFTreeOrganization AnalysisOrganization { get; set; }
        public AFTreeOrganization AnalysisTemplateOrganization { get; set; }
        public AFTreeOrganization CaseTemplateOrganization { get; set; }
        public AFTreeOrganization ElementTemplateOrganization { get; set; }
        public AFTreeOrganization EventFrameOrganization { get; set; }
        public AFTreeOrganization EventFrameTemplateOrganization { get; set; }
        public AFTreeOrganization ModelTemplateOrganization { get; set; }
        public AFTreeOrganization NotificationTemplateOrganization { get; set; }
        public AFTreeOrganization ReferenceTypeOrganization { get; set; }
        public AFTreeOrganization TableOrganization { get; set; }
        public AFTreeOrganization TransferOrganization { get; set; }
        public AFTreeOrganization TransferTemplateOrganization { get; set; }

        /// <summary>The object of the first root node.</summary>
        public object AFRoot
        {
            get { return Nodes.Count > 0 ? Nodes[0].Tag : null; }
        }

        public object AFSelection
        {
            get { return SelectedNode == null ? null : SelectedNode.Tag; }
        }

        /// <summary>Shows one root (an object, or a plain text such as a loading message), or nothing.</summary>
        public void SetAFRoot(object root, object context, string path)
        {
            BeginUpdate();
            Nodes.Clear();
            if (root is string)
                Nodes.Add((string)root);
            else if (root != null)
                Create(null, root);
            EndUpdate();
        }

        public void SetAFRoot(object root)
        {
            SetAFRoot(root, null, null);
        }

        /// <summary>Replaces the first root and keeps the others, such as search results.</summary>
        public void ReplaceAFRoot(object root, object context, string path)
        {
            if (Nodes.Count > 0)
                Nodes.RemoveAt(0);
            Nodes.Insert(0, new AFTreeNode(root));
        }

        /// <summary>Adds a node for the object below the parent, or as a new root.</summary>
        public TreeNode Create(TreeNode parent, object obj)
        {
            var node = new AFTreeNode(obj);
            if (parent == null)
                Nodes.Add(node);
            else
            {
                Fill(parent);    // which shows an object that is already in the model
                TreeNode shown = parent.Nodes.Cast<TreeNode>().FirstOrDefault(n => AFViewItems.Same(n.Tag, obj));
                if (shown != null)
                    return shown;
                parent.Nodes.Add(node);
            }
            return node;
        }

        private void Fill(TreeNode node)
        {
            var afNode = node as AFTreeNode;
            if (afNode == null || afNode.Filled)
                return;
            afNode.Filled = true;
            node.Nodes.Clear();
            foreach (object child in AFViewItems.Children(afNode.AFObject, this))
                node.Nodes.Add(new AFTreeNode(child));
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            Fill(e.Node);
            base.OnBeforeExpand(e);
        }
    }

    public partial class AFListView
    {
        /// <summary>Lists names only, without the description and type columns.</summary>
        public bool ShowNameOnly { get; set; }
    }

    /// <summary>A list of the objects of a collection, with a path label above it.</summary>
    public class AFListPage : UserControl
    {
        private readonly Label pathLabel = new Label { Dock = DockStyle.Top, Height = 18 };

        public AFListPage()
        {
            AFListView = new AFListView { Dock = DockStyle.Fill, FullRowSelect = true, HideSelection = false };
            Controls.Add(AFListView);
            Controls.Add(pathLabel);
            AFListView.SelectedIndexChanged += (s, e) => OnItemSelected();
            AFListView.DoubleClick += (s, e) => OnItemDoubleClick();
        }

        public AFListView AFListView { get; private set; }
        public bool ReadOnly { get; set; }
        public long HelpContext { get; set; }
        public string HelpFile { get; set; }
        public string HelpTopic { get; set; }

        public bool MultiSelect
        {
            get { return AFListView.MultiSelect; }
            set { AFListView.MultiSelect = value; }
        }

        public bool DisplayPathLabel
        {
            get { return pathLabel.Visible; }
            set { pathLabel.Visible = value; }
        }

        /// <summary>The object of the selected row.</summary>
        public object AFSelection
        {
            get { return AFListView.SelectedItems.Count > 0 ? AFListView.SelectedItems[0].Tag : null; }
            set
            {
                foreach (ListViewItem item in AFListView.Items)
                    item.Selected = AFViewItems.Same(item.Tag, value);
            }
        }

        /// <summary>Lists the collection's objects; with a type, only element templates for that kind of object.</summary>
        public void SetAFCollection(IEnumerable collection, object context, string path, Type instanceType)
        {
            AFListView.BeginUpdate();
            AFListView.Items.Clear();
            AFListView.Columns.Clear();
            AFListView.Columns.Add("Name", 180);
            if (!AFListView.ShowNameOnly)
            {
                AFListView.Columns.Add("Description", 200);
                AFListView.Columns.Add("Value", 160);
            }
            pathLabel.Text = path ?? AFViewItems.Text(collection);
            if (collection != null)
                foreach (object item in collection)
                {
                    var template = item as AFElementTemplate;
                    if (instanceType != null && template != null && !instanceType.IsAssignableFrom(template.InstanceType))
                        continue;
                    var row = new ListViewItem(AFViewItems.Text(item)) { Tag = item };
                    if (!AFListView.ShowNameOnly)
                    {
                        var named = item as AFObject;
                        row.SubItems.Add(named == null ? "" : named.Description);
                        row.SubItems.Add(Value(item));
                    }
                    AFListView.Items.Add(row);
                }
            AFListView.EndUpdate();
        }

        private static string Value(object item)
        {
            if (item is AFAttribute)
                return ((AFAttribute)item).StoredValueText;
            if (item is UnitsOfMeasure.UOM)
                return ((UnitsOfMeasure.UOM)item).Abbreviation;
            if (item is AFEnumerationValue)
                return ((AFEnumerationValue)item).Value.ToString();
            return "";
        }

        protected virtual void OnItemSelected()
        {
        }

        protected virtual void OnItemDoubleClick()
        {
        }
    }

    /// <summary>Shows an object: an element's attributes, a class's units, a collection's items.</summary>
    public class AFViewControl : AFListPage
    {
        public event ItemSelectedEventHandler ItemSelected;
        public event ItemDoubleClickEventHandler ItemDoubleClick;
        public event EventHandler<DisplayPaletteEventArgs> DisplayPalette;

        private DateTime shown;
        private string path;

        public AFViewControl()
        {
            Application.Idle += RefreshWhenChanged;
        }

        /// <summary>Lists the object again once an operation has changed the model, with the path it was shown with: the copy read
        /// again in its place, or, once it is gone, what is left of its parents.</summary>
        private void RefreshWhenChanged(object sender, EventArgs e)
        {
            if (IsDisposed || AFObject == null || AFOperations.LastOperation <= shown)
                return;
            object current = AFViewItems.Current(AFObject);
            for (AFObject gone = AFObject as AFObject; current == null && gone != null; gone = gone.Parent)
                current = AFViewItems.Current(gone.Parent);
            AFSetObject(current, null, current == null ? null : path, AFSelection);
        }

        protected override void Dispose(bool disposing)
        {
            Application.Idle -= RefreshWhenChanged;
            base.Dispose(disposing);
        }

        /// <summary>The object shown.</summary>
        public object AFObject { get; private set; }

        public object AFCurrentObject { get { return AFObject; } }

        public void AFSetObject(object obj)
        {
            AFSetObject(obj, null, null, null);
        }

        public void AFSetObject(object obj, object context, string path, object selection)
        {
            AFObject = obj;
            this.path = path;
            shown = AFOperations.LastOperation;
            SetAFCollection(obj == null ? null : AFViewItems.Items(obj), context, obj is AFObject ? ((AFObject)obj).GetPath() : path, null);
            if (selection != null)
                AFSelection = selection;
            if (DisplayPalette != null)
                DisplayPalette(this, new DisplayPaletteEventArgs(obj is AFAttributeTemplates || obj is AFElementTemplate ? "DataReferences" : null, false));
        }

        /// <summary>Runs a menu command on the selected object, or on the object shown.</summary>
        public void MenuSelect(AFMenu.MenuCommand command)
        {
            Form owner = FindForm();
            object target = AFSelection ?? AFObject;
            switch (command)
            {
                case AFMenu.MenuCommand.Properties:
                    if (target != null)
                        AFOperations.ShowProperties(owner, target, null, null, null, ReadOnly);
                    break;
                case AFMenu.MenuCommand.NewUOMClass:
                    var db = AFObject as UnitsOfMeasure.UOMDatabase ?? (target is AFObject ? ((AFObject)target).Parent as UnitsOfMeasure.UOMDatabase : null);
                    if (db != null)
                        AFOperations.NewUOMClass(owner, db.UOMClasses, null);
                    break;
            }
            AFSetObject(AFObject, null, path, target);
        }

        protected override void OnItemSelected()
        {
            if (ItemSelected != null)
                ItemSelected(this, new SelectionChangeEventArgs(AFSelection));
        }

        protected override void OnItemDoubleClick()
        {
            if (ItemDoubleClick != null)
                ItemDoubleClick(this, new SelectionChangeEventArgs(AFSelection));
        }
    }
}

namespace OSIsoft.AF.UI.Controls
{
    /// <summary>Named only so that the namespace exists.</summary>
    public static class AFControls
    {
    }
}

namespace OSIsoft.AF.UI.PlugIn
{
    /// <summary>Named only so that the namespace exists.</summary>
    public static class AFPlugInNames
    {
    }
}
