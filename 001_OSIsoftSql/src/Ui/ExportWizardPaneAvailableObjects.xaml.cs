/*
 * Shows a wizard pane listing custom database objects under the selected node, under up to three
 * headers: views, transpose functions and transpose function tables. Prepare queries the node's
 * relational data source for tables, views and functions, as the node type allows. It keeps only
 * the rows marked as custom, builds a header/child TreeViewModel tree and binds it. Every node's
 * PropertyChanged goes to one handler, which recomputes IsValid from the headers' check state.
 * Execute gathers the checked children into TreeViewModelCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Data;

namespace OSIsoft.Sql.Ui
{
    public partial class ExportWizardPaneAvailableObjects : WizardPaneBase
    {
        /// <summary>
        /// The node the pane was opened on. It supplies the connection, data source, node type and
        /// restriction values for every schema query.
        /// </summary>
        private ImageTreeViewItem selectedNode;

        public List<TreeViewModel> TreeViewModelCollection
        {
            get { return treeViewModelCollection; }
        }

        private string Caption = "Available Objects to Export";

        /// <summary>
        /// Hold DataRow.ItemArray arrays collected by GetDatabaseObjects. SetTree reads them by
        /// column position, so the column order of the schema results matters.
        /// </summary>
        private ArrayList views = new ArrayList();
        private ArrayList transposeFunctions = new ArrayList();
        private ArrayList transposeFunctionTables = new ArrayList();

        /// <summary>
        /// Filled by Execute. It is a different list from the one SetTree returns, which becomes
        /// the tree's ItemsSource.
        /// </summary>
        private List<TreeViewModel> treeViewModelCollection = new List<TreeViewModel>();

        public ExportWizardPaneAvailableObjects(ImageTreeViewItem selectedNode)
        {
            InitializeComponent();
            this.selectedNode = selectedNode; 
        }

        public override string GetCaption()
        {
            return this.Caption;
        }

        public override bool Prepare()
        {
            try
            {
                GetDatabaseObjects(selectedNode);
                // The pane is valid only if at least one header was created, that is, if some
                // custom object was found. An exception makes Prepare return false.
                this.IsValid = treeView1.Items.Count > 0;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool Execute()
        {
            // Cleared first, so running Execute again replaces the selection instead of adding to
            // it.
            TreeViewModelCollection.Clear();

            foreach (TreeViewModel treeViewNode in treeView1.Items)
            {
                foreach (TreeViewModel treeViewChild in treeViewNode.Children)
                {
                    // Only children whose IsChecked is true are taken. Null (indeterminate) and
                    // false are skipped, and header nodes are never added.
                    if (treeViewChild.IsChecked != null)
                    {
                        if (treeViewChild.IsChecked.Value)
                        {
                            TreeViewModelCollection.Add(treeViewChild);
                        }
                    }
                }
            }
            return true;
        }

        private void GetDatabaseObjects(ImageTreeViewItem item)
        {
            DataTable customDatabaseObjects = null;
            // Each kind is queried unless the node is one of the other two kinds. For example, a
            // Tables node queries only tables, a Views node only views, and any other node type
            // queries all three.
            if (item.NodeType != NodeType.Views && item.NodeType != NodeType.Functions)
            {
                customDatabaseObjects = item.RelationalDataSource.GetSchema2(item.Connection, NodeType.Tables, item.Restrictions);
            }

            DataTable udfviews = null;
            if (item.NodeType != NodeType.Tables && item.NodeType != NodeType.Functions)
            {
                // Views and functions get at most the first two restriction values. With an empty
                // Restrictions array no query runs and the table stays null.
                if (item.Restrictions.Length == 1)
                {
                    udfviews = item.RelationalDataSource.GetSchema2(item.Connection, NodeType.Views,
                                                                      new string[] { item.Restrictions[0] });
                }

                else if (item.Restrictions.Length > 1)
                {
                    udfviews = item.RelationalDataSource.GetSchema2(item.Connection, NodeType.Views,
                                                                      new string[] { item.Restrictions[0],
                                                                                    (item.Restrictions.Length > 1) ? item.Restrictions[1] : null });
                }
            }
            
            DataTable udfs = null;
            if (item.NodeType != NodeType.Tables && item.NodeType != NodeType.Views)
            {
                if (item.Restrictions.Length == 1)
                {
                    udfs = item.RelationalDataSource.GetSchema2(item.Connection, NodeType.Functions,
                                                                      new string[] { item.Restrictions[0] });
                }

                else if (item.Restrictions.Length > 1)
                {
                    udfs = item.RelationalDataSource.GetSchema2(item.Connection, NodeType.Functions,
                                                                      new string[] { item.Restrictions[0],
                                                                                    (item.Restrictions.Length > 1) ? item.Restrictions[1] : null });
                }                
            }

            if (customDatabaseObjects != null)
            {
                foreach (DataRow customDatabaseObject in customDatabaseObjects.Rows)
                {
                    // Only tables whose DESCRIPTION starts with "Custom TVF Table" are treated as
                    // transpose function tables; all other tables are dropped.
                    if (customDatabaseObject["DESCRIPTION"].ToString().StartsWith("Custom TVF Table"))
                    {
                        transposeFunctionTables.Add(customDatabaseObject.ItemArray);
                    }
                }
            }

            if (udfviews != null)
            {
                foreach (DataRow customUDFView in udfviews.Rows)
                {
                    // Views are kept without any description filter.
                    views.Add(customUDFView.ItemArray);
                }
            }

            if (udfs != null)
            {
                foreach (DataRow customUDF in udfs.Rows)
                {
                    // Functions are kept only when DESCRIPTION equals exactly "Custom".
                    if (customUDF["DESCRIPTION"].ToString() == "Custom")
                    {
                        transposeFunctions.Add(customUDF.ItemArray);
                    }
                }
            }

            this.treeView1.ItemsSource = SetTree(views, transposeFunctions, transposeFunctionTables);
        }

        /// <summary>
        /// Creates a header only for a non-empty list, always in the order views, functions,
        /// tables, so the root list has zero to three entries. Each child passes the first three
        /// row columns as the leading arguments. Views wrap column 3 in Parameters, functions
        /// decode column 4, and tables decode column 5.
        /// </summary>
        public List<TreeViewModel> SetTree(ArrayList views, ArrayList transposeFunctions, ArrayList transposeFunctionTables)
        {
            // Add Headers
            TreeViewModel viewHeader = null;

            List<TreeViewModel> treeViewModelCollection = new List<TreeViewModel>();

            if (views.Count > 0)
            {
                viewHeader = new TreeViewModel("View Header", null, null, null, NodeType.Views.ToString(), null);
                treeViewModelCollection.Add(viewHeader);

                // Headers and children all subscribe to the same handler, so any check change
                // anywhere in the tree recomputes the pane's validity.
                viewHeader.PropertyChanged += TreeViewModel_PropertyChanged;

                for (int i = 0; i < views.Count; i++)
                {
                    viewHeader.Children.Add(new TreeViewModel(NodeType.Views.ToString(),
                                                              (views[i] as object[])[0].ToString(),
                                                              (views[i] as object[])[1].ToString(),
                                                              (views[i] as object[])[2].ToString(),
                                                              NodeType.Views.ToString(),
                                                              new Parameters((views[i] as object[])[3].ToString())));

                    viewHeader.Children[viewHeader.Children.Count - 1].PropertyChanged += TreeViewModel_PropertyChanged;
                }
            }

            TreeViewModel TransposeFunctionHeader = null;

            if (transposeFunctions.Count > 0)
            {
                TransposeFunctionHeader = new TreeViewModel("Transpose Function Header", null, null, null, "Transpose Functions", null);
                treeViewModelCollection.Add(TransposeFunctionHeader);

                TransposeFunctionHeader.PropertyChanged += TreeViewModel_PropertyChanged;

                for (int i = 0; i < transposeFunctions.Count; i++)
                {
                    // When column 4 cannot be decoded, the call returns null, and the else branch
                    // still adds the function, only without Parameters.
                    TransposeFunctionDefinition transposeFunctionDefinition = TransposeFunctionDefinition.DecodeFromStringDefinition((transposeFunctions[i] as object[])[4].ToString());
                    if (transposeFunctionDefinition != null)
                    {
                        TransposeFunctionHeader.Children.Add(new TreeViewModel("Transpose Functions",
                            (transposeFunctions[i] as object[])[0].ToString(),
                            (transposeFunctions[i] as object[])[1].ToString(),
                            (transposeFunctions[i] as object[])[2].ToString(),
                            "Transpose Functions",
                            new Parameters(transposeFunctionDefinition.TvfCatalogName, transposeFunctionDefinition.TvfSchemaName, transposeFunctionDefinition.TvfTemplateName,
                            transposeFunctionDefinition.ElementTemplateName, transposeFunctionDefinition.ElementAttributePath, transposeFunctionDefinition.IncludeElementAttributeSubtree, transposeFunctionDefinition.AllColumnsAsVariant)));
                    }
                    else
                    {
                        TransposeFunctionHeader.Children.Add(new TreeViewModel("Transpose Functions",
                            (transposeFunctions[i] as object[])[0].ToString(),
                            (transposeFunctions[i] as object[])[1].ToString(),
                            (transposeFunctions[i] as object[])[2].ToString(),
                            "Transpose Functions", null));
                    }

                    TransposeFunctionHeader.Children[TransposeFunctionHeader.Children.Count - 1].PropertyChanged += TreeViewModel_PropertyChanged;
                }
            }

            TreeViewModel TransposeFunctionTableHeader = null;

            if (transposeFunctionTables.Count > 0)
            {
                TransposeFunctionTableHeader = new TreeViewModel("Transpose Function Table Header", null, null, null, "Transpose Function Tables", null);
                treeViewModelCollection.Add(TransposeFunctionTableHeader);

                TransposeFunctionTableHeader.PropertyChanged += TreeViewModel_PropertyChanged;

                for (int i = 0; i < transposeFunctionTables.Count; i++)
                {
                    // Column 5 holds the encoded table definition. Its catalog, schema and TVF
                    // name become the child's Parameters.
                    TransposeFunctionTableDefinition transposeFunctionTableDefinition = TransposeFunctionTableDefinition.DecodeFromStringDefinition((transposeFunctionTables[i] as object[])[5].ToString());
                    TransposeFunctionTableHeader.Children.Add(new TreeViewModel("Transpose Function Tables",
                            (transposeFunctionTables[i] as object[])[0].ToString(),
                            (transposeFunctionTables[i] as object[])[1].ToString(),
                            (transposeFunctionTables[i] as object[])[2].ToString(),
                            "Transpose Function Tables",
                            new Parameters(transposeFunctionTableDefinition.TvfCatalogName, transposeFunctionTableDefinition.TvfSchemaName,
                            transposeFunctionTableDefinition.TvfName)));

                    TransposeFunctionTableHeader.Children[TransposeFunctionTableHeader.Children.Count - 1].PropertyChanged += TreeViewModel_PropertyChanged;
                }
            }

            // Headers are initialized only after all their children are added, so Initialize(true)
            // works on the complete child list.
            if (viewHeader != null) viewHeader.Initialize(true);
            if (TransposeFunctionHeader != null) TransposeFunctionHeader.Initialize(true);
            if (TransposeFunctionTableHeader != null) TransposeFunctionTableHeader.Initialize(true);

            return treeViewModelCollection;
        }

        /// <summary>
        /// Does nothing while the sender's IgnorePropertyChanged is set.
        /// </summary>
        public void TreeViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            TreeViewModel treeViewChild = sender as TreeViewModel;

            if (treeViewChild.IgnorePropertyChanged == false)
            {
                bool flag = false;

                if (treeView1.Items.Count > 0)
                {
                    foreach (TreeViewModel treeViewNode in treeView1.Items)
                    {
                        // Once flag is true it stays true. A header counts when checked or
                        // indeterminate (null is treated as true). For example, headers [false,
                        // null] give true, [false, false] give false, and an empty tree gives
                        // false.
                        flag = (flag == false) ? (treeViewNode.IsChecked.HasValue ? treeViewNode.IsChecked.Value : true) : true;
                    }
                }

                IsValid = flag;
            }
        }
    }
}
