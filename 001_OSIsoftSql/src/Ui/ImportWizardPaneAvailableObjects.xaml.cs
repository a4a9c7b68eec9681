/*
 * Wizard pane that loads a list of database object descriptions from an XML file and shows them as
 * a checkable tree. Prepare deserializes the file into CustomDatabaseObject items and groups them
 * under one header node per object type, in the order each type first appears. Checkbox changes on
 * the nodes feed back into IsValid. Execute then gathers the checked leaf nodes into
 * ImportDataModelCollection for the next step. FileName must be set before Prepare runs, and
 * Execute reads the tree that Prepare built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Windows;
using System.Xml;
using System.ComponentModel;

namespace OSIsoft.Sql.Ui
{
    public partial class ImportWizardPaneAvailableObjects : WizardPaneBase
    {
        private String Caption = "Available Objects to Import";

        /// <summary>
        /// Path of the XML file that Prepare reads. It has to be set before Prepare is called.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Top-level header nodes, at most one per recognised object type. This list is the tree's
        /// ItemsSource.
        /// </summary>
        private List<TreeViewModel> treeViewModelCollection = new List<TreeViewModel>();
        /// <summary>
        /// Filled only by Execute, and cleared first, so calling Execute again does not duplicate
        /// entries.
        /// </summary>
        private List<TreeViewModel> importDataModelCollection = new List<TreeViewModel>();
        public List<TreeViewModel> ImportDataModelCollection
        {
            get
            {
                return importDataModelCollection;
            }
        }

        public ImportWizardPaneAvailableObjects()
        {
            InitializeComponent();
        }

        public override String GetCaption()
        {
            return Caption;
        }

        public override Boolean Prepare()
        {
            try
            {
                XDocument doc;
                // DTD declarations are skipped and no external resolver is used while the file is
                // read into memory.
                using (XmlReader xmlReader = XmlReader.Create(FileName, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    doc = XDocument.Load(xmlReader);
                }

                // Items whose ObjectType is not one of the three strings tested below are dropped
                // and never appear in the tree.
                var children = DeserializeParams<CustomDatabaseObject>(doc);
                treeViewModelCollection.Clear();
                TreeViewModel viewRoot = null;
                TreeViewModel transposeFunctionRoot = null;
                TreeViewModel transposeFunctionTableRoot = null;

                foreach (var item in children)
                {
                    if (item.ObjectType == "Views")
                    {
                        // A header is created lazily on the first item of its type. If the file
                        // has only views, the tree holds just the "View Header" node.
                        if (viewRoot == null)
                        {
                            viewRoot = new TreeViewModel("View Header", null, null, null, "Views", null);
                            viewRoot.PropertyChanged += TreeViewModel_PropertyChanged;
                            treeViewModelCollection.Add(viewRoot);
                        }

                        viewRoot.Children.Add(new TreeViewModel("Views", item.Catalog, item.Schema, item.Name, item.ObjectType, item.Parameters));
                        viewRoot.Children[viewRoot.Children.Count - 1].PropertyChanged += TreeViewModel_PropertyChanged;
                    }
                    else if (item.ObjectType == "Transpose Functions")
                    {
                        if (transposeFunctionRoot == null)
                        {
                            transposeFunctionRoot = new TreeViewModel("Transpose Function Header", null, null, null, "Transpose Functions", null);
                            transposeFunctionRoot.PropertyChanged += TreeViewModel_PropertyChanged;
                            treeViewModelCollection.Add(transposeFunctionRoot);
                        }

                        transposeFunctionRoot.Children.Add(new TreeViewModel("Transpose Functions", item.Catalog, item.Schema, item.Name, item.ObjectType, item.Parameters));
                        transposeFunctionRoot.Children[transposeFunctionRoot.Children.Count - 1].PropertyChanged += TreeViewModel_PropertyChanged;
                    }
                    else if (item.ObjectType == "Transpose Function Tables")
                    {
                        if (transposeFunctionTableRoot == null)
                        {
                            transposeFunctionTableRoot = new TreeViewModel("Transpose Function Table Header", null, null, null, "Transpose Function Tables", null);
                            transposeFunctionTableRoot.PropertyChanged += TreeViewModel_PropertyChanged;
                            treeViewModelCollection.Add(transposeFunctionTableRoot);
                        }

                        transposeFunctionTableRoot.Children.Add(new TreeViewModel("Transpose Function Tables", item.Catalog, item.Schema, item.Name, item.ObjectType, item.Parameters));
                    }
                }

                if (viewRoot != null)
                {
                    viewRoot.Initialize(true);
                }

                if (transposeFunctionRoot != null)
                {
                    transposeFunctionRoot.Initialize(true);
                }

                if (transposeFunctionTableRoot != null)
                {
                    transposeFunctionTableRoot.Initialize(true);
                }

                treeView1.ItemsSource = treeViewModelCollection;

                // The pane is valid when at least one header exists, so a file with no recognised
                // objects blocks the wizard from moving on.
                IsValid = treeView1.Items.Count > 0;

                return true;
            }
            catch (Exception e)
            {
                // Any failure, such as a missing file, malformed XML or a deserialization error,
                // is shown to the user, and false is returned instead of throwing.
                MessageBox.Show(e.Message, "Error");
                return false;
            }
        }

        public override Boolean Execute()
        {
            // Only children of each header are examined. Header nodes are never added, even when
            // they are checked.
            importDataModelCollection.Clear();
            foreach (var item in treeView1.Items)
            {
                if ((item as TreeViewModel).Children.Count > 0)
                {
                    foreach (var element in (item as TreeViewModel).Children)
                    {
                        // A null IsChecked, the indeterminate state, counts as not selected for a
                        // leaf.
                        if ((element as TreeViewModel).IsChecked != null && (element as TreeViewModel).IsChecked.Value)
                        {
                            importDataModelCollection.Add(element);
                        }
                    }
                }
            }

            return true;
        }

        public void TreeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool isEnabled = false;

            //If entering here it means that TreeViewModel have change its state, then Import Wizard should validate information...
            if (!(sender as TreeViewModel).IgnorePropertyChanged)
            {
                if (treeView1.Items.Count > 0)
                {
                    foreach (TreeViewModel tTreeView in treeView1.Items)
                    {
                        // Once any header is checked or indeterminate (null), isEnabled stays
                        // true. For example, headers in states false, null, false make the pane
                        // valid, while all false makes it invalid.
                        isEnabled = (isEnabled || tTreeView.IsChecked == null || tTreeView.IsChecked.Value) ? true : false;
                    }
                }

                this.IsValid = isEnabled;
            }
        }

        private List<T> DeserializeParams<T>(XDocument doc)
        {
            // The document's root element must match what XmlSerializer expects for List<T>.
            // Otherwise Deserialize throws, and Prepare's catch shows the message.
            XmlSerializer ser = new XmlSerializer(typeof(List<T>));

            XmlReader reader = doc.CreateReader();

            List<T> c = (List<T>)ser.Deserialize(reader);
            reader.Close();

            //ser.Deserialize(xr) will get the object graph from the xml file
            return c;
        }
    }
}
