#pragma warning disable 1591

namespace OSIsoft.Sql.Ui {
    
    
    public partial class WpfSchemaExplorer : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Backing field of FileName; the setter writes it only when the value differs, and that is
        /// when FileNameChanged is raised.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Holds the data source of the currently selected node, written through
        /// RelationalDataSource by tvMain_SelectedItemChanged. Connect and RefreshServers read this
        /// field rather than the node they act on, so both depend on the selection having been made
        /// first.
        /// </summary>
        private IRelationalDataSource relationalDataSource;
        private System.Data.Common.DbConnection connection;
        /// <summary>
        /// Set once a default server has been selected during a LoadDataSource call with
        /// setDefaultServer true, and never cleared. After that, data sources loaded without
        /// setDefaultServer no longer auto-select their default server.
        /// </summary>
        private bool isSelectedDefaultServer;
        public Microsoft.VisualStudio.Shell.Interop.IVsRunningDocumentTable runningDocTable;

        /// <summary>
        /// Label of the root node; other methods reach the root as tvMain.Items[0], not by this
        /// text.
        /// </summary>
        private string rootItemText = "Data Sources";
        /// <summary>
        /// Pool of server connections shared with the host; AddConnectionList replaces this list
        /// with the host's instance, so entries added later are visible to the host. Lookups build
        /// a probe ConnectionWrapper that carries only the source type, server name and data
        /// source, so finding the stored entry depends on how ConnectionWrapper compares instances.
        /// </summary>
        private System.Collections.Generic.List<ConnectionWrapper> connectionList = new System.Collections.Generic.List<ConnectionWrapper>();
        /// <summary>
        /// Per-server metadata, keyed by data source name and server name. It holds the provider's
        /// MetaDataCollections, DataTypes and Restrictions tables, plus Catalogs when that
        /// collection exists. LoadMetadata creates or replaces an entry on each successful connect,
        /// and CheckSchema and GetColumnType index it directly, so they need the server to have
        /// been connected once.
        /// </summary>
        private System.Collections.Generic.Dictionary<DataSourceKey, System.Data.DataSet> MetadataDatasets = new System.Collections.Generic.Dictionary<DataSourceKey, System.Data.DataSet>();

        // Node types whose context menu is suppressed, that can be refreshed and whose custom objects can be exported
        private const long NodeTypesWithoutContextMenu = 2877292553L;
        /// <summary>
        /// item_ContextMenuOpening tests these masks as (value &amp; mask) == value, so a node type
        /// qualifies only when every bit of its value is also set in the mask. For a node type with
        /// value 8, the test passes exactly when the mask contains the 8 bit. A node type whose
        /// value is 0 passes every mask.
        /// </summary>
        private const long RefreshableNodeTypes = 17469922274L;
        private const long ExportableNodeTypes = 82368L;

        /// <summary>
        /// Starting folder handed to the export and import wizards.
        /// </summary>
        public string DefaultFileLocation { get; set; }

        /// <summary>
        /// Bubbling routed event, so an enclosing element can listen for it. It is raised by
        /// RaiseFileNameChangedEvent whenever FileName takes a new value, which happens after the
        /// export wizard reports a SQL file name.
        /// </summary>
        public static readonly System.Windows.RoutedEvent FileNameChangedEvent = 
            System.Windows.EventManager.RegisterRoutedEvent(
            "FileNameChanged",
            System.Windows.RoutingStrategy.Bubble,
            typeof(System.Windows.RoutedEventHandler),
            typeof(WpfSchemaExplorer));

        public string FileName
        {
            get { return fileName; }
            set 
            {
                // The comparison keeps a repeated assignment of the same name from raising
                // FileNameChanged again.
                if (fileName != value)
                {
                    fileName = value;
                    RaiseFileNameChangedEvent();
                }
            }
        }

        public System.Data.Common.DbConnection Connection
        {
            get { return connection; }
            // Written from tvMain_SelectedItemChanged, so the property mirrors the selected node's
            // connection, or null when no node is selected.
            private set { connection = value; }
        }

        /// <summary>
        /// Like Connection, this is updated from the selection; the setter is private, so the host
        /// can only read it.
        /// </summary>
        public IRelationalDataSource RelationalDataSource
        {
            get { return relationalDataSource; }
            private set { relationalDataSource = value; }  
        } 

        // Provide CLR event wrapper for the routed event   
        public event System.Windows.RoutedEventHandler FileNameChanged
        {
            add { AddHandler(FileNameChangedEvent, value); }
            remove { RemoveHandler(FileNameChangedEvent, value); }
        }
        
        // This method raises the FileNameChanged event 
        private void RaiseFileNameChangedEvent()
        {
            System.Windows.RoutedEventArgs newEventArgs = new System.Windows.RoutedEventArgs(WpfSchemaExplorer.FileNameChangedEvent);
            RaiseEvent(newEventArgs);
        }

        #region SchemaExplorer

        /// <summary>
        /// Creates the single root node before any data source is added. AddDatasource,
        /// LoadDataSource, AddConnectionList and RefreshServers reach it as tvMain.Items[0], so it
        /// has to remain the first item of the tree.
        /// </summary>
        public WpfSchemaExplorer()
        {
            InitializeComponent();

            // The root has type Servers, no data source and no connection; its children are the
            // data source nodes added by LoadDataSource.
            ImageTreeViewItem rootItem = GetTreeView(rootItemText, rootItemText, string.Empty, null, "Root.png", null, null, NodeType.Servers, null);
            tvMain.Items.Add(rootItem);
        }


        /// <summary>
        /// Adds a data source node with its registered servers and returns the same data source. It
        /// returns null when a node with the same display name already exists or the duplicate
        /// check itself throws, showing the error in a message box instead of propagating it.
        /// Errors inside LoadDataSource are reported there, and the data source is still returned.
        /// </summary>
        public IRelationalDataSource AddDatasource(IRelationalDataSource relationalDataSource, string imageUrl, bool setDefaultServer)
        {
            try
            {
                if (tvMain.Items.Count > 0)
                {
                    foreach (ImageTreeViewItem item in (tvMain.Items[0] as ImageTreeViewItem).Items)
                    {
                        // Names are compared against node Text, which LoadDataSource sets from
                        // GetNames(), so the check matches what the tree shows. The comparison is
                        // case-sensitive: an existing 'Servers' node blocks another 'Servers' but
                        // not 'servers'.
                        if (item.Text == relationalDataSource.GetNames())
                        {
                            throw (new System.Exception("A datasource with the same name already exists"));
                        }
                    }
                }

                LoadDataSource(relationalDataSource, imageUrl, setDefaultServer);
                return relationalDataSource;
            }
            catch (System.Exception exception)
            {
                System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return null;
            }
        }

        /// <summary>
        /// Appends one node for the data source under the root and one DisconnectedServer node per
        /// name in its server registry, in sorted order. Each server node gets its own connection
        /// object from CreateConnection, which Connect later configures and opens. Servers added
        /// here are not registered in connectionList; AddConnectionList picks them up afterwards.
        /// Errors are shown in a message box and leave any nodes already added in place.
        /// </summary>
        private void LoadDataSource(IRelationalDataSource relationalDataSource, string imageUrl, bool setDefaultServer)
        {
            if (relationalDataSource != null)
            {
                try
                {
                    // BeginInit defers the tree's initialization work until the EndInit in
                    // finally, which also runs when a registry or connection call throws.
                    tvMain.BeginInit();
                   
                    // Text comes from GetNames() while metadata keys use GetName(); rawText is
                    // null, so RawText equals Text.
                    System.Windows.Controls.TreeViewItem dataSourceItem = GetTreeView(relationalDataSource.GetNames(), null, string.Empty, null, imageUrl, relationalDataSource, null, NodeType.ServerType, new string[0]);
                    (tvMain.Items[0] as ImageTreeViewItem).Items.Add(dataSourceItem);

                    // A data source without a server registry gets only its own node, with nothing
                    // below it.
                    IServerRegistry serverRegistry = relationalDataSource.GetServerRegistry();
                    if (serverRegistry != null)
                    {
                        string[] servers = serverRegistry.Get();
                        // Sorting the registry names fixes the order of the server nodes: registry
                        // entries srvB, srvA become nodes srvA, srvB.
                        System.Array.Sort(servers);

                        // Needs the control to be hosted in a window already. Otherwise FromVisual
                        // returns null, reading Handle throws, and the catch below shows the error
                        // with the data source node added but no servers under it.
                        System.Windows.Interop.HwndSource presentationSource = System.Windows.PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
                        System.Windows.Forms.IWin32Window win = new OldWindow(presentationSource.Handle);

                        foreach (string server in servers)
                        {
                            // Text, RawText and ServerName all take the registry name. The
                            // connection is created per server with the window handle converted to
                            // an int, and the node starts as DisconnectedServer with an empty
                            // restrictions array.
                            System.Windows.Controls.TreeViewItem serverItem = GetTreeView(server, server, server, null, "DisconnectedServer.png", relationalDataSource, relationalDataSource.CreateConnection(win.Handle.ToInt32(), server), NodeType.DisconnectedServer, new string[0]);
                            dataSourceItem.Items.Add(serverItem);
                            // Double-clicking calls Connect, which acts on the selected node
                            // rather than the sender. The event is also raised on ancestors of the
                            // clicked item, so a double-click on a node below the server reaches
                            // this handler too; Connect ignores it unless the selection is a
                            // disconnected server.
                            serverItem.PreviewMouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(serverItem_PreviewMouseDoubleClick);

                            // With setDefaultServer, the registry's default server is selected and
                            // the flag records it. Without it, the default is selected only while
                            // no earlier call has set the flag. GetDefault is called again on each
                            // loop pass.
                            if (setDefaultServer && server == serverRegistry.GetDefault())
                            {
                                serverItem.IsSelected = true;
                                isSelectedDefaultServer = true;
                            }
                            else if (!isSelectedDefaultServer && server == serverRegistry.GetDefault())
                            {
                                serverItem.IsSelected = true;
                            }
                        }



                        (tvMain.Items[0] as ImageTreeViewItem).IsExpanded = true;
                        // Expanding the root and the new data source node makes the server list
                        // visible right away.
                        dataSourceItem.IsExpanded = true;
                    }
                }
                catch (System.Exception exception)
                {
                    System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
                finally
                {
                    tvMain.EndInit();
                }
            }
        }

        /// <summary>
        /// Method creates an ImageTextItem and initialises it with the passed in values.
        /// </summary>
        private ImageTreeViewItem GetTreeView(string text, string rawText, string serverName, string catalogType, string imageUrl, IRelationalDataSource relationalDataSource, 
            System.Data.Common.DbConnection connection, NodeType nodeType, string[] restrictions)
        {
            ImageTreeViewItem serverItem = null;
            serverItem = new ImageTreeViewItem();
            serverItem.ServerName = serverName;
            serverItem.CatalogType = catalogType;
            serverItem.Text = text;
            // An empty or null rawText falls back to the display text. Callers pass a separate
            // rawText when Text carries extra decoration, such as the type suffix on column names,
            // because FindChildNode and RemoveDeletedTreeViewItems match on RawText.
            serverItem.RawText = (string.IsNullOrEmpty(rawText) ? text : rawText);
            serverItem.Connection = connection;
            serverItem.NodeType = nodeType;
            serverItem.Restrictions = restrictions;

            // imageUrl must not be null because Length is read; an empty string leaves the node
            // without an image. A non-empty name is resolved as a pack URI into the Resources
            // folder of the control's assembly, so 'Table.png' selects that resource file.
            if (imageUrl.Length > 0)
            {
                serverItem.ImageUrl = new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/" + imageUrl);
            }

            serverItem.RelationalDataSource = relationalDataSource;

            return serverItem;
        }

        /// <summary>
        /// Builds a placeholder child that is never shown. It gives a folder an expander before its
        /// contents are loaded, and treeViewItem_Expanded takes a DummyNode in first position as
        /// the sign that the folder still needs loading.
        /// </summary>
        private ImageTreeViewItem GetDummyImageTreeViewItem()
        {
            ImageTreeViewItem serverItem = null;
            serverItem = new ImageTreeViewItem();
            serverItem.NodeType = NodeType.DummyNode;
            serverItem.Visibility = System.Windows.Visibility.Collapsed;

            return serverItem;
        }

        /// <summary>
        /// Signature for dispatcher delegates that build or find a node on the UI thread and hand
        /// it back to a worker thread through the return value of Dispatcher.Invoke.
        /// </summary>
        private delegate ImageTreeViewItem UpdateTreeView();

        /// <summary>
        /// Returns the first direct child of parentItem with the given node type and RawText, or
        /// null. The scan runs synchronously on the UI thread, so worker threads can call it while
        /// the tree is being changed. Matching on RawText keeps a decorated text such as 'Id
        /// (Int32, not null)' from hiding the node named Id.
        /// </summary>
        private ImageTreeViewItem FindChildNode(ImageTreeViewItem parentItem, NodeType nodeType, string text)
        {
            return Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
            {
                foreach (ImageTreeViewItem item in parentItem.Items)
                {
                    if (item.NodeType == nodeType && item.RawText == text)
                    {
                        return item;
                    }
                }

                return null;
            }) as ImageTreeViewItem;
        }

        /// <summary>
        /// Runs on the thread-pool thread that completed OpenConnection. It replaces the server's
        /// metadata DataSet with a fresh one before filling it, so nothing carries over from an
        /// earlier connect, and then builds the catalog or schema level under the server node.
        /// </summary>
        private void LoadMetadata(ImageTreeViewItem serverItem)
        {
            System.Data.DataSet datasetMetadata = new System.Data.DataSet(); 
            // The key is built from GetName() and the node's ServerName; later lookups rebuild it
            // the same way from each node's own RelationalDataSource and ServerName, which child
            // nodes copy from their parent.
            DataSourceKey dataSourceKey = new DataSourceKey(serverItem.RelationalDataSource.GetName(), serverItem.ServerName);
      
            if (MetadataDatasets.ContainsKey(dataSourceKey))
            {
                MetadataDatasets[dataSourceKey] = datasetMetadata;
            }
            else
            {
                MetadataDatasets.Add(dataSourceKey, datasetMetadata);
            }

            // GetSchema() with no collection name returns the MetaDataCollections table listing
            // the collections the provider supports. CheckSchema queries that table by
            // CollectionName to decide which folders and loads are offered.
            datasetMetadata.Tables.Add(serverItem.Connection.GetSchema());
            datasetMetadata.Tables.Add(serverItem.Connection.GetSchema("DataTypes"));
            datasetMetadata.Tables.Add(serverItem.Connection.GetSchema("Restrictions"));

            // isRefreshing is false on this first build, so folders that already exist are left as
            // they are and the per-catalog caches are not cleared.
            RefreshCatalogFolder(serverItem, false, false);
        }
        
        /// <summary>
        /// Signature for dispatcher delegates that only change the UI and return nothing.
        /// </summary>
        private delegate void UpdateTheUI();
        
        /// <summary>
        /// Removes each child of parentItem whose RawText has no row in the named metadata table
        /// where the given column equals that text. It returns the child count taken before any
        /// removal, which the caller uses only to decide whether looking for existing children is
        /// worthwhile.
        /// </summary>
        private int RemoveDeletedTreeViewItems(ImageTreeViewItem parentItem, DataSourceKey dataSourceKey, string tableName, string condition)
        {
            int subitemCount = 0;
            
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
            { 
                // The count is read inside the same UI-thread delegate before the loop removes
                // anything, so a folder with three catalogs, two of them gone, still returns 3.
                subitemCount = parentItem.Items.Count;

                // 1) Loop through all subitems and test if they don't exists anymore -> then delete them 
                for (int i = parentItem.Items.Count - 1; i >= 0; i--)
                {
                    // The loop walks backwards so indexes stay valid while removing. Single quotes
                    // in the name are doubled for the DataTable filter: RawText Sales'Q1 gives the
                    // filter CATALOG_NAME = 'Sales''Q1'.
                    if (MetadataDatasets[dataSourceKey].Tables[tableName].Select(condition + " = '" + (parentItem.Items[i] as ImageTreeViewItem).RawText.Replace("'", "''") + "'").Length == 0)
                    {
                        parentItem.Items.Remove(parentItem.Items[i]);
                    }
                }
            });

            return subitemCount;
        }

        /// <summary>
        /// Builds the level below a connected server. When the provider lists a Catalogs
        /// collection, it ensures a Catalogs folder exists and refreshes the catalogs in it.
        /// Otherwise the server node takes the catalog's role: it receives a fresh DataSet in Tag
        /// and gets schemas directly.
        /// </summary>
        private void RefreshCatalogFolder(ImageTreeViewItem parentItem, bool readLazily, bool isRefreshing)
        {
            ImageTreeViewItem catalogsItem = null;

            DataSourceKey dataSourceKey = new DataSourceKey(parentItem.RelationalDataSource.GetName(), parentItem.ServerName);

            // The filter is a fixed string, so whether a catalog level appears depends only on the
            // provider's metadata collections.
            if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Catalogs'"))
            {
                // 1) Load Catalogs folder
                if (parentItem.NodeType != NodeType.Catalogs)
                {
                    // Looks the folder up by RawText 'Catalogs', so a refresh reuses the existing
                    // folder and keeps the catalog nodes inside it.
                    catalogsItem = FindChildNode(parentItem, NodeType.Catalogs, "Catalogs");
                    if (catalogsItem == null)
                    {
                        catalogsItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                        {
                            // Add Catalog folder node
                            ImageTreeViewItem newCatalogsItem = GetTreeView("Catalogs", "Catalogs", parentItem.ServerName, null, "ClosedFolder.png", parentItem.RelationalDataSource, parentItem.Connection, NodeType.Catalogs, new string[0]);
                            // The server is collapsed before the folder is added;
                            // CallbackOpenAndAddConnection expands it again, together with its
                            // first child, once loading is done.
                            parentItem.IsExpanded = false;

                            parentItem.Items.Add(newCatalogsItem);

                            return newCatalogsItem;
                        }) as ImageTreeViewItem;
                    }
                }
                else
                {
                    // Lets the method also accept the Catalogs folder itself as parentItem.
                    catalogsItem = parentItem;
                }

                // 2) Refresh Catalogs
                RefreshCatalogs(catalogsItem, false, isRefreshing);
            }
            else
            {
                // No catalogs exists 
                catalogsItem = parentItem;
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                {
                    // Without catalogs, the server node gets the DataSet that its schema, folder
                    // and object nodes share as cache. Assigning a new one also drops anything
                    // cached before.
                    catalogsItem.Tag = new System.Data.DataSet();
                });
                // readLazily is passed through unchanged here, while the catalog branch passes
                // false.
                RefreshSchemas(catalogsItem, readLazily, isRefreshing);
            }
        }

        /// <summary>
        /// Reloads the catalog list, stores it as the Catalogs table of the server's metadata
        /// DataSet, and removes catalog nodes that no longer appear. It then inserts missing
        /// catalog nodes at their row position and refreshes schemas for each catalog row. It needs
        /// MetadataDatasets to hold an entry for the server already, which LoadMetadata creates on
        /// connect.
        /// </summary>
        private void RefreshCatalogs(ImageTreeViewItem parentItem, bool readLazily, bool isRefreshing)
        {
            DataSourceKey dataSourceKey = new DataSourceKey(parentItem.RelationalDataSource.GetName(), parentItem.ServerName);
            
            // The catalog list is fetched on every call, with no cache, so each refresh sees the
            // current catalogs.
            System.Data.DataTable dataTable = parentItem.Connection.GetSchema("Catalogs");
            
            // The CATALOG_TYPE column is added only when the provider does not supply it, so the
            // code below can read the column unconditionally. For sources other than AfDatasource
            // it stays DBNull, which becomes a null CatalogType.
            if (!dataTable.Columns.Contains("CATALOG_TYPE"))
            {
                // Add CATALOG_TYPE column 
                System.Data.DataColumn dataColumn = new System.Data.DataColumn("CATALOG_TYPE", typeof(string));
                dataTable.Columns.Add(dataColumn);

                foreach (System.Data.DataRow row in dataTable.Rows)
                {
                    // On AfDatasource sources, every catalog except UnitOfMeasure and System is
                    // given the catalog type written below. That value becomes the catalog node's
                    // CatalogType and is copied to the nodes created beneath it.
                    if (parentItem.RelationalDataSource is AfDatasource && System.Convert.ToString(row["CATALOG_NAME"]) != "UnitOfMeasure" && System.Convert.ToString(row["CATALOG_NAME"]) != "System")
                    {
                        row["CATALOG_TYPE"] = "AFDatabase";
                    }
                }
            }


            // The previous Catalogs table is removed first because a DataSet rejects a second
            // table with the same name.
            if (MetadataDatasets.ContainsKey(dataSourceKey) && MetadataDatasets[dataSourceKey].Tables.Contains("Catalogs"))
            {
                MetadataDatasets[dataSourceKey].Tables.Remove("Catalogs");
            }

            // Throws KeyNotFoundException when the server has no metadata entry, that is, when
            // LoadMetadata has not run for this data source name and server.
            MetadataDatasets[dataSourceKey].Tables.Add(dataTable);

            // 1) Remove deleted catalogs from tree -> result can be empty
            int subitemCount = RemoveDeletedTreeViewItems(parentItem, dataSourceKey, "Catalogs", "CATALOG_NAME");

            // 2) Find or add new catalogs
            int rowIndex = 0;
            // rowIndex counts rows from 1 and, minus one, gives the insertion position, so missing
            // catalogs keep the provider's row order among the existing ones. With rows A, B, C
            // and existing nodes A, C, B is not found on the second row and is inserted at index
            // 1, between A and C.
            foreach (System.Data.DataRow row in MetadataDatasets[dataSourceKey].Tables["Catalogs"].Rows)
            {
                rowIndex++;

                ImageTreeViewItem catalogItem = null;
                
                // Find and update subitem
                if (subitemCount != 0)
                {
                    // The search is skipped when the folder had no children before cleanup, since
                    // nothing could match.
                    catalogItem = FindChildNode(parentItem, NodeType.Catalog, row["CATALOG_NAME"].ToString());
                }
                
                // If no item was found add a new catalog subitem 
                if (subitemCount == 0 || catalogItem == null)
                {
                    catalogItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                    {
                        // Restrictions hold only the catalog name. RefreshSchemas passes it to
                        // GetSchema2, and the export wizard reads it as Restrictions[0] with no
                        // schema.
                        ImageTreeViewItem catalog = GetTreeView(row["CATALOG_NAME"].ToString(), row["CATALOG_NAME"].ToString(), parentItem.ServerName, (row["CATALOG_TYPE"] == System.DBNull.Value ? null : System.Convert.ToString(row["CATALOG_TYPE"])), "DisconnectedServer.png",
                            parentItem.RelationalDataSource, parentItem.Connection, NodeType.Catalog, new string[] { row["CATALOG_NAME"].ToString() });
                        parentItem.Items.Insert(rowIndex - 1, catalog);

                        // Each catalog gets its own empty DataSet. Schema, folder, object and
                        // column nodes below it copy this reference into their Tag, so they share
                        // one cache and one lock object.
                        catalog.Tag = new System.Data.DataSet();
                        
                        return catalog;
                    }) as ImageTreeViewItem;
                }

                // Load subitem
                RefreshSchemas(catalogItem, readLazily, isRefreshing);
            }
        }

        /// <summary>
        /// Asks the data source for the schemas of parentItem, restricted by its Restrictions, and
        /// for each non-empty SCHEMA_NAME in name order finds or adds a Schemata node and builds
        /// its object folders. A row with an empty schema name, or an empty result, puts the
        /// folders directly under parentItem with a null schema. An error for one row is shown in a
        /// message box, and the loop continues with the next row.
        /// </summary>
        private void RefreshSchemas(ImageTreeViewItem parentItem, bool readLazily, bool isRefreshing)
        {
            ImageTreeViewItem schemaItem = null;

            // GetSchema2 is a data-source method that takes the node type; for a catalog node the
            // restrictions array is the catalog name alone.
            System.Data.DataTable dataTable = parentItem.RelationalDataSource.GetSchema2(parentItem.Connection, NodeType.Schemata, parentItem.Restrictions);
            if (dataTable.Rows.Count > 0)
            {
                System.Data.DataView dataView = dataTable.DefaultView;
                // Sorting through the DefaultView and copying with ToTable gives rows in ascending
                // schema order, so Sales, Asset becomes Asset, Sales. This fixes the order in
                // which new schema nodes are appended.
                dataView.Sort = "SCHEMA_NAME ASC";
                foreach (System.Data.DataRow row in dataView.ToTable().Rows)
                {
                    try
                    {
                        // Convert.ToString turns DBNull into an empty string, so a null schema
                        // name also takes the else branch.
                        if (!string.IsNullOrEmpty(System.Convert.ToString(row["SCHEMA_NAME"])))
                        {
                            schemaItem = FindChildNode(parentItem, NodeType.Schemata, row["SCHEMA_NAME"].ToString());
                            if (schemaItem == null)
                            {
                                // 1) Find and add missing schema items to the tree
                                schemaItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                                {
                                    // Restrictions become the catalog and schema, and Tag is the
                                    // catalog's DataSet, so object loads below filter the
                                    // catalog-wide tables by this schema name.
                                    ImageTreeViewItem schema = GetTreeView(row["SCHEMA_NAME"].ToString(), row["SCHEMA_NAME"].ToString(), parentItem.ServerName, parentItem.CatalogType, "ClosedFolder.png",
                                        parentItem.RelationalDataSource, parentItem.Connection, NodeType.Schemata, new string[] { row["CATALOG_NAME"].ToString(), row["SCHEMA_NAME"].ToString() });
                                    parentItem.Items.Add(schema);
                                    schema.Tag = parentItem.Tag;
                                    
                                    return schema;
                                }) as ImageTreeViewItem;
                            }

                            // Existing schema nodes are reused, so a refresh keeps their folders
                            // and resets them only when isRefreshing is true.
                            RefreshDatabaseObjectFolders(schemaItem, row["SCHEMA_NAME"].ToString(), readLazily, isRefreshing);
                        }
                        else
                        {
                            // A schema-less row puts Tables, Views and Functions directly under
                            // parentItem. Their restrictions then carry a null schema, which the
                            // later filters turn into TABLE_SCHEMA IS NULL.
                            RefreshDatabaseObjectFolders(parentItem, null, readLazily, isRefreshing);
                        }
                    }
                    catch (System.Exception exception)
                    {
                        System.Windows.MessageBox.Show(exception.Message);
                    }
                }
            }
            else
            {
                RefreshDatabaseObjectFolders(parentItem, null, readLazily, isRefreshing);
            }
        }

        /// <summary>
        /// Ensures parentItem has Tables and Views folders, plus a Functions folder when the
        /// provider lists Procedures, each holding a dummy child so loading waits for expansion.
        /// With isRefreshing, it also empties the shared per-catalog DataSet and resets existing
        /// folders to collapsed with only a dummy child, so the next expansion reloads from the
        /// server.
        /// </summary>
        private void RefreshDatabaseObjectFolders(ImageTreeViewItem parentItem, string schemaName, bool readLazily, bool isRefreshing)
        {
            // Load Table & Views folder 
            {
                // Clearing every table in the Tag DataSet affects all schemas of the catalog,
                // because they share it; their next loads fetch Tables, Views, Procedures and
                // columns again.
                if (isRefreshing)
                {
                    // Clear resultsets
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                    {
                        (parentItem.Tag as System.Data.DataSet).Tables.Clear();
                    }); 
                }
             
                // Load Tables folders
                ImageTreeViewItem tablesItem = null;
                // FindChildNode matches the RawText 'Tables', so a changed label such as 'Tables
                // (expanding...)' does not prevent reuse.
                tablesItem = FindChildNode(parentItem, NodeType.Tables, "Tables");
                if (tablesItem == null)
                {
                    tablesItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                    {
                        // Restrictions hold the catalog (taken from the parent's first
                        // restriction), the schema, an empty third slot and the type word; the
                        // loaders read slots 0 and 1.
                        ImageTreeViewItem tablesItem1 = GetTreeView("Tables", "Tables", parentItem.ServerName, parentItem.CatalogType, "ClosedFolder.png",
                            parentItem.RelationalDataSource, parentItem.Connection, NodeType.Tables, 
                            new string[4] { parentItem.Restrictions[0], schemaName, null, "TABLE" });
                        // Sharing the parent's Tag gives the folder the catalog's DataSet, which
                        // the loader receives as its cache and lock.
                        tablesItem1.Tag = parentItem.Tag;
                        
                        // Add Dummy
                        tablesItem1.Items.Add(GetDummyImageTreeViewItem());
                        // The Expanded handler is attached only when the folder is created; a
                        // refresh reuses the folder together with its handler.
                        tablesItem1.Expanded += new System.Windows.RoutedEventHandler(treeViewItem_Expanded);

                        parentItem.Items.Add(tablesItem1);
                        return tablesItem1;
                    }) as ImageTreeViewItem;
                }

                else if (isRefreshing)
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                    {
                        // Refreshing collapses the folder and replaces its children with a single
                        // dummy, so its contents reload on the next expansion rather than
                        // immediately.
                        tablesItem.IsExpanded = false;
                        tablesItem.Items.Clear();

                        // Add Dummy
                        tablesItem.Items.Add(GetDummyImageTreeViewItem());
                    });
                }
                         
                // Load Views folder
                ImageTreeViewItem viewsItem = null;
                viewsItem = FindChildNode(parentItem, NodeType.Views, "Views");
                if (viewsItem == null)
                {
                    viewsItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                    {
                        ImageTreeViewItem viewsItem1 = GetTreeView("Views", "Views", parentItem.ServerName, parentItem.CatalogType, "ClosedFolder.png",
                            parentItem.RelationalDataSource, parentItem.Connection, NodeType.Views, 
                            new string[4] { parentItem.Restrictions[0], schemaName, null, "VIEW" });
                        viewsItem1.Tag = parentItem.Tag;
                        
                        // Add Dummy
                        viewsItem1.Items.Add(GetDummyImageTreeViewItem());

                        viewsItem1.Expanded += new System.Windows.RoutedEventHandler(treeViewItem_Expanded);
                        
                        parentItem.Items.Add(viewsItem1);
                        
                        return viewsItem1;
                    }) as ImageTreeViewItem;
                }
                else if (isRefreshing)
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                    {
                        viewsItem.IsExpanded = false;
                        viewsItem.Items.Clear();

                        // Add Dummy
                        viewsItem.Items.Add(GetDummyImageTreeViewItem());
                    });
                }
            }

            DataSourceKey dataSourceKey = new DataSourceKey(parentItem.RelationalDataSource.GetName(), parentItem.ServerName);
            // The Functions folder depends on the Procedures collection. The Tables and Views
            // folders above are created whatever the provider lists, and their loads check their
            // collections on expansion.
            if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Procedures'"))
            {
                // Load Functions folder
                ImageTreeViewItem proceduresItem = null;
                proceduresItem = FindChildNode(parentItem, NodeType.Functions, "Functions");
                if (proceduresItem == null)
                {
                    proceduresItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                    {
                        ImageTreeViewItem functionsItem = GetTreeView("Functions", "Functions", parentItem.ServerName, parentItem.CatalogType, "ClosedFolder.png",
                            parentItem.RelationalDataSource, parentItem.Connection, NodeType.Functions, 
                            new string[4] { parentItem.Restrictions[0], schemaName, null, "VIEW" });
                        functionsItem.Tag = parentItem.Tag;
                        
                        // Add Dummy
                        functionsItem.Items.Add(GetDummyImageTreeViewItem());

                        functionsItem.Expanded += new System.Windows.RoutedEventHandler(treeViewItem_Expanded);
                        
                        parentItem.Items.Add(functionsItem);
                        
                        return functionsItem;
                    }) as ImageTreeViewItem;
                }
                else if (isRefreshing)
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                    {
                        proceduresItem.IsExpanded = false;
                        proceduresItem.Items.Clear();

                        // Add Dummy
                        proceduresItem.Items.Add(GetDummyImageTreeViewItem());
                    }); 
                }
            }
        }

        /// <summary>
        /// Starts the background load for a Tables, Views or Functions folder the first time it is
        /// expanded. Only a folder whose first child is the dummy qualifies, and the loaders remove
        /// the dummy at once, so later expansions do nothing until a refresh puts a dummy back.
        /// Expanded bubbles, so expanding a table inside the folder also lands here with the folder
        /// as sender; the dummy check makes such calls do nothing.
        /// </summary>
        private void treeViewItem_Expanded(object sender, System.Windows.RoutedEventArgs e)
        {
            ImageTreeViewItem item;

            if ((item = sender as ImageTreeViewItem) != null)
            {
                if (item.Items.Count > 0 && (item.Items[0] as ImageTreeViewItem).NodeType == NodeType.DummyNode)
                {
                    DataSourceKey dataSourceKey = new DataSourceKey(item.RelationalDataSource.GetName(), item.ServerName);

                    switch (item.NodeType)
                    {
                        case NodeType.Tables:

                            if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Tables'"))
                            {
                                DelegateLoadMetadata delegateLoadMetadata = new DelegateLoadMetadata(RefreshTables);
                                // BeginInvoke runs RefreshTables on a thread-pool thread. The
                                // delegate itself is passed as async state so that
                                // CallbackLoadTables can call EndInvoke on it and surface any
                                // exception.
                                delegateLoadMetadata.BeginInvoke(item.Tag as System.Data.DataSet, item.Connection, item.Restrictions, item, new System.AsyncCallback(CallbackLoadTables), delegateLoadMetadata);
                            }
                            break;

                        case NodeType.Views:
                            if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Views'"))
                            {
                                DelegateLoadMetadata delegateLoadMetadata = new DelegateLoadMetadata(RefreshViews);
                                delegateLoadMetadata.BeginInvoke(item.Tag as System.Data.DataSet, item.Connection, item.Restrictions, item, new System.AsyncCallback(CallbackLoadViews), delegateLoadMetadata);
                            }
                            break;

                        case NodeType.Functions:
                            if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Procedures'"))
                            {
                                DelegateLoadMetadata delegateLoadMetadata = new DelegateLoadMetadata(RefreshFunctions);
                                delegateLoadMetadata.BeginInvoke(item.Tag as System.Data.DataSet, item.Connection, item.Restrictions, item, new System.AsyncCallback(CallbackLoadFunctions), delegateLoadMetadata);
                            }
                            break;

                        default:
                            break;
                    }
                } 
            }
        }

        /// <summary>
        /// Returns true when the server's MetaDataCollections table has a row matching the filter;
        /// for example, "CollectionName = 'Views'" succeeds only if the provider lists a Views
        /// collection. The server's entry must exist in MetadataDatasets, so callers need a server
        /// that has been connected.
        /// </summary>
        private bool CheckSchema(DataSourceKey dataSourceKey, string tableName, string condition)
        {
            return (MetadataDatasets[dataSourceKey].Tables[tableName].Select(condition).Length > 0 || MetadataDatasets[dataSourceKey].Tables[tableName].Select(condition).Length > 0);
        }

        /// <summary>
        /// Starts connecting the selected server when it is disconnected. It asks the data source
        /// for a connection string through a dialog owned by win, marks the node ConnectingServer,
        /// and stores the string in the node's connection and its pool entry. It then opens the
        /// connection on a thread-pool thread. A null or empty string from the dialog leaves
        /// everything unchanged.
        /// </summary>
        private void Connect()
        {
            ImageTreeViewItem imageTreeViewItem = (tvMain.SelectedItem as ImageTreeViewItem);
            if (imageTreeViewItem.NodeType == NodeType.DisconnectedServer)
            {
                System.Exception exception = null;
                // Uses the relationalDataSource field, which tvMain_SelectedItemChanged keeps
                // equal to the selected node's data source, and passes the DataSource of the
                // node's current connection as the server.
                string connectionString = relationalDataSource.CreateConnectionString(win, imageTreeViewItem.Connection.DataSource);
                if (!string.IsNullOrEmpty(connectionString))
                {
                    // Create connection
                    imageTreeViewItem.NodeType = NodeType.ConnectingServer;
                    imageTreeViewItem.Connection.ConnectionString = connectionString;

                    // Update connection pool
                    connectionList[connectionList.IndexOf(new ConnectionWrapper(ConnectionSourceType.cstObjectExplorer,
                        imageTreeViewItem.ServerName, imageTreeViewItem.RelationalDataSource, "", null))].ConnectionString = connectionString;

                    // Setting ConnectingServer before SetControls disables Refresh, Connect and
                    // Remove while the connection opens.
                    SetControls(imageTreeViewItem);

                    try
                    {
                        // OpenConnection receives the selected node. Its out parameter is only
                        // delivered when EndInvoke runs in CallbackOpenAndAddConnection, so the
                        // local exception variable here stays null, and the catch covers only
                        // failures to queue the call.
                        DelegateOpenConnection delegateOpenConnection = new DelegateOpenConnection(OpenConnection);
                        delegateOpenConnection.BeginInvoke(tvMain.SelectedItem as ImageTreeViewItem, out exception, new System.AsyncCallback(CallbackOpenAndAddConnection),
                            delegateOpenConnection);
                    }
                    catch (System.Exception connectException)
                    {
                        System.Windows.Forms.MessageBox.Show(win, connectException.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Refresh the tables of the treeview item
        /// </summary>
        private ImageTreeViewItem RefreshTables(System.Data.DataSet dataset, System.Data.Common.DbConnection connection, string[] restrictions, ImageTreeViewItem imageTreeViewItem)
        {
            // Runs on a worker thread started from treeViewItem_Expanded or Refresh. It loads the
            // catalog's Tables schema table into the shared DataSet once, then adds nodes for the
            // folder's schema: plain tables first, then tables with a description, each group
            // sorted by name. It returns the folder for EndInvoke.
            DataSourceKey dataSourceKey = new DataSourceKey(imageTreeViewItem.RelationalDataSource.GetName(),
                imageTreeViewItem.ServerName);
            {
                // Removing the children on the UI thread also removes the dummy, so further
                // expansions do not start another load.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                {
                    imageTreeViewItem.Text = "Tables (expanding...)";
                    imageTreeViewItem.Items.Clear();
                });
                    
                // The lock on the shared DataSet serialises loads from folders of the same
                // catalog: whichever runs first fetches Tables, and the others find it cached.
                lock (dataset)
                {
                    try
                    {
                        if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Tables'"))
                        {
                            // The fetch is restricted by catalog only, so one Tables table serves
                            // every schema of the catalog; a failure is only traced.
                            if (!dataset.Tables.Contains("Tables"))
                            {
                                dataset.Tables.Add(connection.GetSchema("Tables", new[] { restrictions[0] }));
                            }
                        }
                    }
                    catch (System.Exception exception)
                    {
                        System.Diagnostics.Trace.WriteLine(exception.Message);
                    }
                }

                if (imageTreeViewItem.NodeType == NodeType.Tables)
                {
                    // With schema Asset the filter reads TABLE_SCHEMA = 'Asset' AND (DESCRIPTION
                    // IS NULL OR DESCRIPTION = '') AND TABLE_TYPE = 'TABLE'. An empty schema gives
                    // TABLE_SCHEMA IS NULL instead, and the second argument sorts the rows by
                    // TABLE_NAME.
                    System.Data.DataRow[] rows = dataset.Tables["Tables"].Select("TABLE_SCHEMA " + (string.IsNullOrEmpty(imageTreeViewItem.Restrictions[1]) ? "IS NULL" : "= '" + imageTreeViewItem.Restrictions[1] + "'")
                        + " AND (DESCRIPTION IS NULL OR DESCRIPTION = '') AND TABLE_TYPE = 'TABLE'", "TABLE_NAME");

                    AddTables(dataset, rows, imageTreeViewItem, dataSourceKey);

                    // The complementary filter picks tables whose description is set, so they are
                    // listed after all plain tables rather than interleaved with them by name.
                    rows = dataset.Tables["Tables"].Select("TABLE_SCHEMA " + (string.IsNullOrEmpty(imageTreeViewItem.Restrictions[1]) ? "IS NULL" : "= '" + imageTreeViewItem.Restrictions[1] + "'") 
                        + " AND DESCRIPTION IS NOT NULL AND DESCRIPTION <> '' AND TABLE_TYPE = 'TABLE'", "TABLE_NAME");
                    
                    AddTables(dataset, rows, imageTreeViewItem, dataSourceKey);

                    // The label is restored only after both groups are attached.
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                    {
                            imageTreeViewItem.Text = "Tables";
                    });
                }
            }
       
            return imageTreeViewItem;
        }

        /// <summary>
        /// Builds one node per row on the UI thread, collects the nodes, and attaches them all to
        /// the folder in one final dispatcher call. DESCRIPTION decides the node type and icon: an
        /// empty value gives Table, exactly 'TVF Table' gives TVFTable, a 'Custom TVF Table' prefix
        /// gives CustomTVFTable, and an 'Invalid TVF Table' prefix gives InvalidTVFTable. Rows with
        /// any other description are skipped.
        /// </summary>
        private void AddTables(System.Data.DataSet dataset, System.Data.DataRow[] rows, ImageTreeViewItem tablesItem, DataSourceKey dataSourceKey)
        {
            // Add items to TreeView on the UI thread
            System.Collections.Generic.List<ImageTreeViewItem> imageTreeViewItems = new System.Collections.Generic.List<ImageTreeViewItem>();
            foreach (System.Data.DataRow row in rows)
            {
                    // DBNull and an empty description are treated alike.
                    if (row["DESCRIPTION"] == System.DBNull.Value || string.IsNullOrEmpty(System.Convert.ToString(row["DESCRIPTION"])))
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                        { 
                            ImageTreeViewItem table = GetTreeView(row["TABLE_NAME"].ToString(), row["TABLE_NAME"].ToString(), tablesItem.ServerName, tablesItem.CatalogType, "Table.png",
                                tablesItem.RelationalDataSource, tablesItem.Connection, NodeType.Table,
                                new string[3] { row["TABLE_CATALOG"].ToString(), row["TABLE_SCHEMA"].ToString(), row["TABLE_NAME"].ToString() });
                            table.Tag = tablesItem.Tag;
                            imageTreeViewItems.Add(table);
                            // RefreshColumns runs inside the UI-thread delegate, so the table's
                            // Columns folder is filled before the table node joins the tree. The
                            // first such call per catalog also fetches the Columns and key tables
                            // into the shared DataSet under its lock.
                            RefreshColumns(table, dataset, dataSourceKey);
                        });
                    }
                    else
                    {
                        // An exact match is required here, while the custom and invalid cases
                        // below match on a prefix.
                        if (row["DESCRIPTION"].ToString() == "TVF Table")
                        {
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                            {
                                ImageTreeViewItem table = GetTreeView(row["TABLE_NAME"].ToString(), row["TABLE_NAME"].ToString(), tablesItem.ServerName, tablesItem.CatalogType, "TVFTable.png",
                                    tablesItem.RelationalDataSource, tablesItem.Connection, NodeType.TVFTable,
                                    new string[3] { row["TABLE_CATALOG"].ToString(), row["TABLE_SCHEMA"].ToString(), row["TABLE_NAME"].ToString() });
                                table.Tag = tablesItem.Tag;
                                imageTreeViewItems.Add(table);
                                RefreshColumns(table, dataset, dataSourceKey);
                            });
                        }
                        else
                        {
                            if (row["DESCRIPTION"].ToString().StartsWith("Custom TVF Table"))
                            {
                                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                                {
                                    ImageTreeViewItem table = GetTreeView(row["TABLE_NAME"].ToString(), row["TABLE_NAME"].ToString(), tablesItem.ServerName, tablesItem.CatalogType, "TVFTable.png",
                                        tablesItem.RelationalDataSource, tablesItem.Connection, NodeType.CustomTVFTable,
                                        new string[3] { row["TABLE_CATALOG"].ToString(), row["TABLE_SCHEMA"].ToString(), row["TABLE_NAME"].ToString() });
                                    table.ToolTip = TransposeFunctionTableDefinition.DecodeFromStringDefinition(row["DESCRIPTION"].ToString());
                                    table.Tag = tablesItem.Tag;
                                    imageTreeViewItems.Add(table);
                                    RefreshColumns(table, dataset, dataSourceKey);
                                });
                            }
                            else
                            {
                                if (row["DESCRIPTION"].ToString().StartsWith("Invalid TVF Table"))
                                {
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                                    {
                                        ImageTreeViewItem table = GetTreeView(row["TABLE_NAME"].ToString(), row["TABLE_NAME"].ToString(), tablesItem.ServerName, tablesItem.CatalogType, "TVF Invalid.png",
                                            tablesItem.RelationalDataSource, tablesItem.Connection, NodeType.InvalidTVFTable,
                                            new string[3] { row["TABLE_CATALOG"].ToString(), row["TABLE_SCHEMA"].ToString(), row["TABLE_NAME"].ToString() });
                                        // The tooltip is the text after the first '(' without the
                                        // final character, so 'Invalid TVF Table (x)' shows 'x';
                                        // without any '(' the whole description minus its last
                                        // character is shown. Invalid tables get no Columns
                                        // folder.
                                        table.ToolTip = row["DESCRIPTION"].ToString().Substring(row["DESCRIPTION"].ToString().IndexOf('(') + 1, row["DESCRIPTION"].ToString().Length - row["DESCRIPTION"].ToString().IndexOf('(') - 2);
                                        table.Tag = tablesItem.Tag;
                                        imageTreeViewItems.Add(table);
                                    });
                                }
                            }
                        }
                    }
            }

            // Attaching everything in one call after the loop means the folder stays empty until
            // all rows are processed, rather than filling row by row.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
            {
                foreach (ImageTreeViewItem item in imageTreeViewItems)
                {
                    tablesItem.Items.Add(item);
                }
            });
        }

        /// <summary>
        /// Worker-thread loader for a Views folder, shaped like RefreshTables. It fetches the
        /// catalog's Views table once under the shared lock, builds one View node per row of the
        /// folder's schema in name order with VIEW_DEFINITION as tooltip and its columns filled,
        /// and attaches them in one step. Errors are traced and the folder is returned either way,
        /// so CallbackLoadViews never receives an exception from it.
        /// </summary>
        private ImageTreeViewItem RefreshViews(System.Data.DataSet dataset, System.Data.Common.DbConnection connection, string[] restrictions, ImageTreeViewItem viewsItem)
        {
            try
            {
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                    {
                        viewsItem.Text = "Views (expanding...)";
                        viewsItem.Items.Clear();
                    }); 

                    System.Collections.Generic.List<ImageTreeViewItem> imageTreeViewItems = new System.Collections.Generic.List<ImageTreeViewItem>();
                    DataSourceKey dataSourceKey = new DataSourceKey(viewsItem.RelationalDataSource.GetName(), viewsItem.ServerName);

                    lock (dataset)
                    {
                        try
                        { 
                            if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Views'"))
                            {
                                if (!dataset.Tables.Contains("Views"))
                                {
                                    dataset.Tables.Add(connection.GetSchema("Views", new[] { restrictions[0] }));
                                }
                            }
                        }
                        catch (System.Exception exception)
                        {
                            System.Diagnostics.Trace.WriteLine(exception.Message);
                        }
                    }

                    if (viewsItem.NodeType == NodeType.Views)
                    {
                        try
                        {
                            System.Data.DataRow[] rows = dataset.Tables["Views"].Select("TABLE_SCHEMA " + (string.IsNullOrEmpty(viewsItem.Restrictions[1]) ? "IS NULL" : "= '" + viewsItem.Restrictions[1] + "'"), "TABLE_NAME");
                            foreach (System.Data.DataRow row in rows)
                            {
                                    // Fill columns
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                                    {
                                        ImageTreeViewItem viewDefinition = GetTreeView(row["TABLE_NAME"].ToString(), row["TABLE_NAME"].ToString(), viewsItem.ServerName, viewsItem.CatalogType, "View.png",
                                            viewsItem.RelationalDataSource, viewsItem.Connection, NodeType.View, new string[3] { row["TABLE_CATALOG"].ToString(), row["TABLE_SCHEMA"].ToString(), row["TABLE_NAME"].ToString() });
                                        // For a view with no column rows, RefreshColumns turns the
                                        // node into an InvalidView with its own icon.
                                        viewDefinition.ToolTip = row["VIEW_DEFINITION"].ToString();
                                        viewDefinition.Tag = viewsItem.Tag;
                                        imageTreeViewItems.Add(viewDefinition);
                                        RefreshColumns(viewDefinition, dataset, dataSourceKey);
                                    });
                            }

                            // Add items to TreeView on the UI thread
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                            {
                                foreach (ImageTreeViewItem item in imageTreeViewItems)
                                {
                                    viewsItem.Items.Add(item);
                                }
                                viewsItem.Text = "Views";
                            });
                        }
                        catch (System.Exception exception)
                        {
                            System.Diagnostics.Trace.WriteLine(exception.Message);
                        }
                    }
                }

                return viewsItem;
            }
            catch (System.Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
                return viewsItem;
            }
        }

        /// <summary>
        /// Worker-thread loader for a Functions folder. It fetches the catalog's Procedures table
        /// once under the shared lock, builds nodes for the folder's schema sorted by
        /// PROCEDURE_NAME, and attaches them, resetting the label, in one final UI call. Outside
        /// the fetch it has no catch of its own, so an exception reaches CallbackLoadFunctions
        /// through EndInvoke and is shown there.
        /// </summary>
        private ImageTreeViewItem RefreshFunctions(System.Data.DataSet dataset, System.Data.Common.DbConnection connection, string[] restrictions, ImageTreeViewItem imageTreeViewItem)
        {
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                {
                    imageTreeViewItem.Text = "Functions (expanding...)";
                    imageTreeViewItem.Items.Clear();
                });

                System.Collections.Generic.List<ImageTreeViewItem> imageTreeViewItems = new System.Collections.Generic.List<ImageTreeViewItem>();
                DataSourceKey dataSourceKey = new DataSourceKey(imageTreeViewItem.RelationalDataSource.GetName(), imageTreeViewItem.ServerName);

                lock (dataset)
                {
                    try
                    {
                        if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Procedures'"))
                        {
                            if (!dataset.Tables.Contains("Procedures"))
                            {
                                dataset.Tables.Add(connection.GetSchema("Procedures", new[] { restrictions[0] }));
                            }
                        }
                    }
                    catch (System.Exception exception)
                    {
                        System.Diagnostics.Trace.WriteLine(exception.Message);
                    }
                }
                
                if (imageTreeViewItem.NodeType == NodeType.Functions)
                {
                    // PROCEDURE_SCHEMA IS NULL is used when the folder has no schema, as in the
                    // table and view loaders.
                    System.Data.DataRow[] rows = dataset.Tables["Procedures"].Select("PROCEDURE_SCHEMA " + (string.IsNullOrEmpty(imageTreeViewItem.Restrictions[1]) ? "IS NULL" : "= '" + imageTreeViewItem.Restrictions[1] + "'"), "PROCEDURE_NAME");
                    foreach (System.Data.DataRow row in rows)
                    {
                        // DESCRIPTION picks the kind. An empty value gives BuiltInFunction;
                        // exactly 'Custom' gives CustomFunction with a tooltip decoded from
                        // PROCEDURE_DEFINITION; an 'Invalid' prefix gives InvalidFunction; any
                        // other description is skipped. Only the first two kinds get parameter and
                        // column folders.
                        if (row["DESCRIPTION"] == System.DBNull.Value || string.IsNullOrEmpty(System.Convert.ToString(row["DESCRIPTION"])))
                        {
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                            {
                                ImageTreeViewItem table = GetTreeView(row["PROCEDURE_NAME"].ToString(), row["PROCEDURE_NAME"].ToString(), imageTreeViewItem.ServerName, imageTreeViewItem.CatalogType, "TVF.png",
                                    imageTreeViewItem.RelationalDataSource, imageTreeViewItem.Connection, NodeType.BuiltInFunction,
                                    new string[3] { row["PROCEDURE_CATALOG"].ToString(), row["PROCEDURE_SCHEMA"].ToString(), row["PROCEDURE_NAME"].ToString() });
                                table.Tag = imageTreeViewItem.Tag;
                                imageTreeViewItems.Add(table);
                                RefreshTVFColumns(table, dataset, dataSourceKey);
                            });
                        }
                        else
                        {
                            if (row["DESCRIPTION"].ToString() == "Custom")
                            {
                                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                                {
                                    ImageTreeViewItem table = GetTreeView(row["PROCEDURE_NAME"].ToString(), row["PROCEDURE_NAME"].ToString(), imageTreeViewItem.ServerName, imageTreeViewItem.CatalogType, "TVF.png",
                                        imageTreeViewItem.RelationalDataSource, imageTreeViewItem.Connection, NodeType.CustomFunction,
                                        new string[3] { row["PROCEDURE_CATALOG"].ToString(), row["PROCEDURE_SCHEMA"].ToString(), row["PROCEDURE_NAME"].ToString() });
                                    table.ToolTip = TransposeFunctionDefinition.DecodeFromStringDefinition(row["PROCEDURE_DEFINITION"].ToString());
                                    table.Tag = imageTreeViewItem.Tag;
                                    imageTreeViewItems.Add(table);
                                    RefreshTVFColumns(table, dataset, dataSourceKey);
                                });
                            }
                            else
                            {
                                if (row["DESCRIPTION"].ToString().StartsWith("Invalid"))
                                {
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                                    {
                                        ImageTreeViewItem table = GetTreeView(row["PROCEDURE_NAME"].ToString(), row["PROCEDURE_NAME"].ToString(), imageTreeViewItem.ServerName, imageTreeViewItem.CatalogType, "InvalidFunction.png",
                                            imageTreeViewItem.RelationalDataSource, imageTreeViewItem.Connection, NodeType.InvalidFunction,
                                            new string[3] { row["PROCEDURE_CATALOG"].ToString(), row["PROCEDURE_SCHEMA"].ToString(), row["PROCEDURE_NAME"].ToString() });
                                        // Uses the same tooltip rule as invalid tables: the text
                                        // after the first '(' minus the last character.
                                        table.ToolTip = row["DESCRIPTION"].ToString().Substring(row["DESCRIPTION"].ToString().IndexOf('(') + 1, row["DESCRIPTION"].ToString().Length - row["DESCRIPTION"].ToString().IndexOf('(') - 2);
                                        table.Tag = imageTreeViewItem.Tag;
                                        imageTreeViewItems.Add(table);
                                    });
                                }
                            }
                        }
                    }

                    // Add items to TreeView on the UI thread
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                    {
                        foreach (ImageTreeViewItem item in imageTreeViewItems)
                        {
                            imageTreeViewItem.Items.Add(item);
                        }

                        imageTreeViewItem.Text = "Functions";
                    });
                }
            }

            return imageTreeViewItem;
        }

        /// <summary>
        /// Fills the Columns folder of a table, view or TVF table node, or refreshes it when item
        /// is that folder. Under the DataSet lock it fetches the Columns table and the key table
        /// from GetSchema2, once per catalog. It then selects the item's columns by schema and
        /// table name in ordinal order and rebuilds the folder's children, giving key columns and
        /// TVF arguments their own node types. Failures are traced, not shown.
        /// </summary>
        private void RefreshColumns(ImageTreeViewItem item, System.Data.DataSet dataset, DataSourceKey dataSourceKey)
        {
            System.Data.DataRow[] rows = null;
            System.Data.DataRow[] rowsPrimaryKeys = null;

            lock (dataset)
            {
                try
                {
                    if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Columns'"))
                    {
                        if (!dataset.Tables.Contains("Columns"))
                        {
                            dataset.Tables.Add(item.Connection.GetSchema("Columns", new[] { item.Restrictions[0] }));
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    System.Diagnostics.Trace.WriteLine(exception.Message);
                }

                try
                {
                    if (!dataset.Tables.Contains("Primary_Keys"))
                    {
                        // The Contains check looks for a table named Primary_Keys, so the cache is
                        // reused only when GetSchema2 returns its table under that name.
                        System.Data.DataTable dataTable = item.RelationalDataSource.GetSchema2( item.Connection, NodeType.Keys, new[] { item.Restrictions[0] });
                        dataset.Tables.Add(dataTable);
                    }
                }
                catch (System.Exception exception)
                {
                    System.Diagnostics.Trace.WriteLine(exception.Message);
                }
            }
            
            try
            {
                if (dataset.Tables.Contains("Columns"))
                {
                    // The object node's Restrictions are catalog, schema and name, so schema Asset
                    // and table Tank give TABLE_SCHEMA = 'Asset' AND TABLE_NAME = 'Tank', sorted
                    // by ORDINAL_POSITION. A Columns folder refreshed directly carries the same
                    // restrictions, copied from its object.
                    rows = dataset.Tables["Columns"].Select("TABLE_SCHEMA " + (string.IsNullOrEmpty(item.Restrictions[1]) ? "IS NULL" : "= '" + item.Restrictions[1] + "'")
                        + " AND TABLE_NAME = '" + item.Restrictions[2] + "'", "ORDINAL_POSITION");
                }

                if (rows.Length > 0)
                {
                    ImageTreeViewItem columnsItem = null;
                    
                    // When Refresh targets the Columns folder itself, that folder is reused;
                    // otherwise the folder is found or created under the object.
                    if (item.NodeType == NodeType.Columns)
                    {
                        columnsItem = item;
                    }
                    else 
                    {
                        columnsItem = FindChildNode(item, NodeType.Columns, "Columns");
                        if (columnsItem == null)
                        {
                            columnsItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                            {
                                ImageTreeViewItem columns = GetTreeView("Columns", "Columns", item.ServerName, item.CatalogType, "ClosedFolder.png",
                                                                item.RelationalDataSource, item.Connection, NodeType.Columns, item.Restrictions);
                                // The folder gets a collapsed ToolTip of its own, so hovering it
                                // shows nothing instead of falling back to a tooltip set on the
                                // enclosing object, such as a view definition.
                                System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip();
                                toolTip.Visibility = System.Windows.Visibility.Collapsed;
                                columns.ToolTip = toolTip;

                                item.Items.Add(columns);
                                columns.Tag = item.Tag;

                                return columns;
                            }) as ImageTreeViewItem;
                        }
                    }

                    // Existing column nodes are removed before rebuilding, so the FindChildNode
                    // checks below only drop repeated column names within the selected rows,
                    // keeping the first occurrence.
                    if (columnsItem.Items.Count > 0)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                        {
                            columnsItem.Items.Clear();
                        });
                    }

                    foreach (System.Data.DataRow row in rows)
                    {
                        if (dataset.Tables.Contains("Primary_Keys"))
                        {
                            // A column counts as a key when the key table has a row for the same
                            // schema and table whose ORDINAL equals the column's ORDINAL_POSITION;
                            // a column at position 1 matches a key row with ORDINAL = 1. When no
                            // key table was loaded, rowsPrimaryKeys stays null and every column is
                            // treated as a non-key.
                            rowsPrimaryKeys = dataset.Tables["Primary_Keys"].Select("TABLE_SCHEMA " + (string.IsNullOrEmpty(item.Restrictions[1]) ? "IS NULL" : "= '" + item.Restrictions[1] + "'")
                                            + " AND TABLE_NAME = '" + item.Restrictions[2] + "' AND ORDINAL = " + row["ORDINAL_POSITION"].ToString());
                        }
                        if (rowsPrimaryKeys != null && rowsPrimaryKeys.Length > 0)
                        {
                            // A DESCRIPTION of exactly 'TVF argument' marks an argument of a TVF
                            // table, which gets an ArgumentKey or Argument node instead of a Key
                            // or Column node.
                            if (row["DESCRIPTION"].ToString() == "TVF argument")
                            {
                                if (FindChildNode(columnsItem, NodeType.TVFTableArgumentKey, row["COLUMN_NAME"].ToString()) == null)
                                {
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                                    {
                                        // Text appends the type suffix from GetColumnType while
                                        // RawText keeps the bare name, giving for example Text 'Id
                                        // (Int32, not null)' with RawText 'Id'.
                                        ImageTreeViewItem argument = GetTreeView(row["COLUMN_NAME"].ToString() + GetColumnType(row, dataSourceKey), row["COLUMN_NAME"].ToString(), item.ServerName, item.CatalogType, "ArgumentKey.png", item.RelationalDataSource,
                                                                item.Connection, NodeType.TVFTableArgumentKey, new string[0]);
                                        argument.ToolTip = null;
                                        columnsItem.Items.Add(argument);
                                        argument.Tag = columnsItem.Tag;
                                        return argument;
                                    });
                                }
                            }
                            else
                            {
                                if (FindChildNode(columnsItem, NodeType.Key, row["COLUMN_NAME"].ToString()) == null)
                                {
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                                    {
                                        ImageTreeViewItem key = GetTreeView(row["COLUMN_NAME"].ToString() + GetColumnType(row, dataSourceKey), row["COLUMN_NAME"].ToString(), item.ServerName, item.CatalogType, "Key.png", item.RelationalDataSource,
                                                                item.Connection, NodeType.Key, new string[0]);
                                        key.ToolTip = null;
                                        columnsItem.Items.Add(key);
                                        key.Tag = columnsItem.Tag;
                                        return key;
                                    });
                                }
                            }
                        }
                        else
                        {
                            if (row["DESCRIPTION"].ToString() == "TVF argument")
                            {
                                if (FindChildNode(columnsItem, NodeType.TVFTableArgument, row["COLUMN_NAME"].ToString()) == null)
                                {
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                                    {
                                        ImageTreeViewItem argument = GetTreeView(row["COLUMN_NAME"].ToString() + GetColumnType(row, dataSourceKey), row["COLUMN_NAME"].ToString(), item.ServerName, item.CatalogType, "Argument.png", item.RelationalDataSource,
                                                                item.Connection, NodeType.TVFTableArgument, new string[0]);
                                        argument.ToolTip = null;
                                        columnsItem.Items.Add(argument);
                                        argument.Tag = columnsItem.Tag;
                                        return argument;
                                    });
                                }
                            }
                            else
                            {
                                if (FindChildNode(columnsItem, NodeType.Column, row["COLUMN_NAME"].ToString()) == null)
                                {
                                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                                    {
                                        ImageTreeViewItem column = GetTreeView(row["COLUMN_NAME"].ToString() + GetColumnType(row, dataSourceKey), row["COLUMN_NAME"].ToString(), item.ServerName, item.CatalogType, "Column.png", item.RelationalDataSource,
                                                                item.Connection, NodeType.Column, new string[0]);
                                        column.ToolTip = null;
                                        column.IsExpanded = true;
                                        columnsItem.Items.Add(column);
                                        column.Tag = columnsItem.Tag;
                                        return column;
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A view with no column rows is marked invalid on the UI thread. As an
                    // InvalidView it can still be dropped through the context menu, but the Delete
                    // key handler only acts on View.
                    if (item.NodeType == NodeType.View)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                        {
                            item.NodeType = NodeType.InvalidView;
                            item.ImageUrl = new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/InvalidView.png");
                        });
                    }
                }
            }
            catch (System.Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// Fills Parameters and Columns folders under a function node. Under the shared lock it
        /// fetches the ProcedureParameters and ProcedureColumns collections once each, when the
        /// provider lists them. It builds a Parameters folder from a Procedure_Parameters table and
        /// a Columns folder from a Procedure_Columns table when the DataSet holds them and rows
        /// match. Each folder's old children are cleared and one node per row is added with its
        /// type suffix.
        /// </summary>
        private void RefreshTVFColumns(ImageTreeViewItem TVFItem, System.Data.DataSet dataset, DataSourceKey dataSourceKey)
        {
            System.Data.DataRow[] rows = null;

            lock (dataset)
            {
                try
                {
                    if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'ProcedureParameters'"))
                    {
                        if (!dataset.Tables.Contains("ProcedureParameters"))
                        {
                            dataset.Tables.Add(TVFItem.Connection.GetSchema("ProcedureParameters", new[] { TVFItem.Restrictions[0] }));
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    System.Diagnostics.Trace.WriteLine(exception.Message);
                }

                try
                {
                    if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'ProcedureColumns'"))
                    {
                        if (!dataset.Tables.Contains("ProcedureColumns"))
                        {
                            dataset.Tables.Add(TVFItem.Connection.GetSchema("ProcedureColumns", new[] { TVFItem.Restrictions[0] }));
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    System.Diagnostics.Trace.WriteLine(exception.Message);
                }
            }

            // Get parameters
            if (dataset.Tables.Contains("Procedure_Parameters"))
            {
                // Parameters are matched on PROCEDURE_NAME = Text; function nodes are created with
                // equal Text and RawText, so this is the bare name. Rows come back in
                // ORDINAL_POSITION order.
                rows = dataset.Tables["Procedure_Parameters"].Select("PROCEDURE_SCHEMA " + (string.IsNullOrEmpty(TVFItem.Restrictions[1]) ? "IS NULL" : "= '" + TVFItem.Restrictions[1] + "'") 
                    + " AND PROCEDURE_NAME = '" + TVFItem.Text + "'", "ORDINAL_POSITION");
                if (rows.Length > 0)
                {
                    ImageTreeViewItem parametersItem = null;
                    parametersItem = FindChildNode(TVFItem, NodeType.Parameters, "Parameters");
                    if (parametersItem == null)
                    {
                        parametersItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                        {
                            // The folder starts with a '(loading...)' label that is replaced once
                            // all parameter nodes are added, while RawText stays 'Parameters' so
                            // later lookups find it.
                            ImageTreeViewItem parameters = GetTreeView("Parameters (loading...)", "Parameters", TVFItem.ServerName, TVFItem.CatalogType, "ClosedFolder.png",
                                                                TVFItem.RelationalDataSource, TVFItem.Connection, NodeType.Parameters, TVFItem.Restrictions);
                            System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip();
                            toolTip.Visibility = System.Windows.Visibility.Collapsed;
                            parameters.ToolTip = toolTip;

                            TVFItem.Items.Add(parameters);
                            parameters.Tag = TVFItem.Tag;

                            return parameters;
                        }) as ImageTreeViewItem;
                    }
                    
                    if (parametersItem.Items.Count > 0)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                        {
                            parametersItem.Items.Clear();
                        }); 
                    }

                    foreach (System.Data.DataRow row in rows)
                    {
                        // Because the folder was just cleared, this check only drops repeated
                        // parameter names.
                        if (FindChildNode(parametersItem, NodeType.Parameter, row["PARAMETER_NAME"].ToString()) == null)
                        {
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                            {
                                ImageTreeViewItem parameter = GetTreeView(row["PARAMETER_NAME"].ToString() + GetColumnType(row, dataSourceKey), row["PARAMETER_NAME"].ToString(), TVFItem.ServerName, TVFItem.CatalogType, "Argument.png", TVFItem.RelationalDataSource,
                                                        TVFItem.Connection, NodeType.Parameter, new string[0]);
                                parameter.ToolTip = null;
                                parametersItem.Items.Add(parameter);
                                parameter.Tag = TVFItem.Tag;
                                return parameter;
                            });
                        }
                    }

                    Dispatcher.Invoke((UpdateTheUI)delegate
                    {
                        parametersItem.Text = "Parameters";
                    });
                }
            }

            // Get columns
            if (dataset.Tables.Contains("Procedure_Columns"))
            {
                // The column filter compares PROCEDURE_SCHEMA with a quoted value in every case,
                // so an empty schema gives PROCEDURE_SCHEMA = '' rather than IS NULL.
                rows = dataset.Tables["Procedure_Columns"].Select("PROCEDURE_SCHEMA = '" + TVFItem.Restrictions[1] + "' AND PROCEDURE_NAME = '" + TVFItem.Text + "'", "ORDINAL_POSITION");
                if (rows.Length > 0)
                {
                    ImageTreeViewItem procedureColumnsItem = null;
                    procedureColumnsItem = FindChildNode(TVFItem, NodeType.ProcedureColumns, "Columns");
                    if (procedureColumnsItem == null)
                    {
                        procedureColumnsItem = Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                        {
                            ImageTreeViewItem columns = GetTreeView("Columns (loading...)", "Columns", TVFItem.ServerName, TVFItem.CatalogType, "ClosedFolder.png",
                                                                TVFItem.RelationalDataSource, TVFItem.Connection, NodeType.ProcedureColumns, TVFItem.Restrictions);
                            System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip();
                            toolTip.Visibility = System.Windows.Visibility.Collapsed;
                            columns.ToolTip = toolTip;

                            TVFItem.Items.Add(columns);
                            columns.Tag = TVFItem.Tag;
                            return columns;
                        }) as ImageTreeViewItem;
                    }

                    if (procedureColumnsItem.Items.Count > 0)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                        {
                            procedureColumnsItem.Items.Clear();
                        });
                    }

                    foreach (System.Data.DataRow row in rows)
                    {
                        if (FindChildNode(procedureColumnsItem, NodeType.ProcedureColumn, row["COLUMN_NAME"].ToString()) == null)
                        {
                            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTreeView)delegate
                            {
                                ImageTreeViewItem column = GetTreeView(row["COLUMN_NAME"].ToString() + GetColumnType(row, dataSourceKey), row["COLUMN_NAME"].ToString(), TVFItem.ServerName, TVFItem.CatalogType, "Column.png", TVFItem.RelationalDataSource,
                                                        TVFItem.Connection, NodeType.ProcedureColumn, new string[0]);
                                column.ToolTip = null;
                                procedureColumnsItem.Items.Add(column);
                                column.Tag = TVFItem.Tag;
                                return column;
                            });
                        }
                    }

                    Dispatcher.Invoke((UpdateTheUI)delegate
                    {
                        procedureColumnsItem.Text = "Columns";
                    });
                }
            }
        }

        /// <summary>
        /// Returns the suffix shown after a column or parameter name: the type name from the
        /// server's DataTypes table, an optional length, and either the parameter default or the
        /// nullability. For a row whose DATA_TYPE matches a DataTypes row with TypeName String,
        /// CHARACTER_MAXIMUM_LENGTH 50 and IS_NULLABLE false, the result is ' (String(50), not
        /// null)'. Any failure, such as a missing column, yields an empty string, so the node shows
        /// the bare name.
        /// </summary>
        private string GetColumnType(System.Data.DataRow row, DataSourceKey dataSourceKey)
        {
            string returnString = "";

            try
            {
                // The first DataTypes row whose NativeDataType equals the row's DATA_TYPE supplies
                // the type name; with no match the suffix stays empty.
                System.Data.DataRow[] rows = MetadataDatasets[dataSourceKey].Tables["DataTypes"].Select("NativeDataType = " + row["DATA_TYPE"]);
                if (rows.Length > 0)
                {
                    // Rows that carry PARAMETER_HASDEFAULT are parameters: a true flag shows
                    // PARAMETER_DEFAULT, and a false one shows 'no default'. Other rows show
                    // 'null' or 'not null' from IS_NULLABLE. A DBNull length leaves out the
                    // parenthesised length.
                    returnString = string.Format(" ({0}{1}, {2})", rows[0]["TypeName"].ToString(), (row["CHARACTER_MAXIMUM_LENGTH"] == System.DBNull.Value ? "" : ("(" + row["CHARACTER_MAXIMUM_LENGTH"].ToString() + ")")),
                        (row.Table.Columns.Contains("PARAMETER_HASDEFAULT") ? (System.Convert.ToBoolean(row["PARAMETER_HASDEFAULT"]) ? row["PARAMETER_DEFAULT"].ToString() : "no default") : (System.Convert.ToBoolean(row["IS_NULLABLE"]) ? "null" : "not null")));
                }
            }
            catch (System.Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
            }

            return returnString;
        }

        /// <summary>
        /// Completion callback for RefreshTables, running on the thread-pool thread. EndInvoke
        /// rethrows any exception the loader let escape, and it is shown in a message box owned by
        /// win.
        /// </summary>
        private void CallbackLoadTables(System.IAsyncResult result)
        {
            try
            {
                DelegateLoadMetadata delegateLoadMetadata = (DelegateLoadMetadata)result.AsyncState;
                delegateLoadMetadata.EndInvoke(result);
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(win, exception.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same as CallbackLoadTables, for RefreshViews.
        /// </summary>
        private void CallbackLoadViews(System.IAsyncResult result)
        {
            try
            {
                DelegateLoadMetadata delegateLoadMetadata = (DelegateLoadMetadata)result.AsyncState;
                delegateLoadMetadata.EndInvoke(result);
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(win, exception.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void CallbackLoadFunctions(System.IAsyncResult result)
        {
            try
            {
                DelegateLoadMetadata delegateLoadMetadata = (DelegateLoadMetadata)result.AsyncState;
                delegateLoadMetadata.EndInvoke(result);
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show(win, exception.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Completion callback of the asynchronous OpenConnection, running on a thread-pool thread.
        /// With no exception and an open connection, it loads metadata and builds the tree from
        /// this thread, then queues the UI switch to ConnectedServer. A connection that is not
        /// open, or a returned exception, puts the node back to DisconnectedServer, and an
        /// exception is also shown. An exception thrown while loading metadata is shown by the
        /// outer catch, and the node keeps its ConnectingServer type.
        /// </summary>
        private void CallbackOpenAndAddConnection(System.IAsyncResult result)
        {
            System.Exception exception;
            DelegateOpenConnection delegateOpenConnection = (DelegateOpenConnection)result.AsyncState;
            // EndInvoke returns the node passed to OpenConnection and fills exception with what
            // the data source reported.
            ImageTreeViewItem serverItem = delegateOpenConnection.EndInvoke(out exception, result);

            try
            {
                if (exception == null)
                {
                    // Both conditions are checked: a null exception with a connection that is not
                    // Open takes the else branch and resets the node.
                    if (serverItem.Connection.State == System.Data.ConnectionState.Open)
                    {
                        // LoadMetadata reaches the UI only through synchronous Dispatcher.Invoke
                        // calls, so all catalog and schema nodes exist before the update queued
                        // below runs.
                        LoadMetadata(serverItem);

                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                        {
                            serverItem.NodeType = NodeType.ConnectedServer;
                            serverItem.ImageUrl = new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/ConnectedServer.png");

                            // If no EndInit, then error "Cannot begin initialization of an element when its parent element is already initializing" when more than...
                            // ...one data sources are added. However, there is an exception => "NotifyCollectionChangedAction.Reset property on 'System.Windows.Controls.ItemCollection'" when Endint is called below.
                            tvMain.Focus();
                            tvMain.EndInit();

                            // Select/expand added connection server
                            serverItem.IsExpanded = true;
                            // Expanding the first child opens the Catalogs folder or, without
                            // catalogs, the first child created under the server.
                            if (serverItem.Items.Count > 0)
                            {
                                (serverItem.Items[0] as ImageTreeViewItem).IsExpanded = true;
                            }

                            SetControls(serverItem);
                        });
                    }
                    else
                    {
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                        {
                            // The icon is left as it is, because Connect changed only the node
                            // type.
                            serverItem.NodeType = NodeType.DisconnectedServer;

                            // If no EndInit, then error "Cannot begin initialization of an element when its parent element is already initializing" when more than...
                            // ...one data sources are added. However, there is an exception => "NotifyCollectionChangedAction.Reset property on 'System.Windows.Controls.ItemCollection'" when Endint is called below.
                            tvMain.Focus();
                            tvMain.EndInit();

                            SetControls(serverItem);
                        });
                    }
                    
                }
                else
                {
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (UpdateTheUI)delegate
                    {
                        serverItem.NodeType = NodeType.DisconnectedServer;

                        // If no EndInit, then error "Cannot begin initialization of an element when its parent element is already initializing" when more than...
                        // ...one data sources are added. However, there is an exception => "NotifyCollectionChangedAction.Reset property on 'System.Windows.Controls.ItemCollection'" when Endint is called below.
                        tvMain.Focus();
                        tvMain.EndInit();

                        SetControls(serverItem);
                    });

                    // The message box is shown from the thread-pool thread, owned by win, while
                    // the UI reset is queued separately.
                    System.Windows.Forms.MessageBox.Show(win, exception.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(win, e.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Adapts the data source's OpenConnection to DelegateOpenConnection, returning the same
        /// node so the callback knows which server finished.
        /// </summary>
        private ImageTreeViewItem OpenConnection(ImageTreeViewItem serverItem, out System.Exception exception)
        {
            serverItem.RelationalDataSource.OpenConnection(win, serverItem.Connection, out exception);

            return serverItem;
        }
        
        /// <summary>
        /// Closes the selected server's connection and drops all nodes below it, acting only on a
        /// ConnectedServer selection. The per-catalog DataSets go away with their nodes, while the
        /// server's entry in MetadataDatasets stays until the next connect replaces it.
        /// </summary>
        private void Disconnect()
        {
            ImageTreeViewItem selectedItem = (tvMain.SelectedItem as ImageTreeViewItem);
            if (selectedItem.NodeType == NodeType.ConnectedServer)
            {
                selectedItem.Connection.Close();
                selectedItem.Items.Clear();
                selectedItem.NodeType = NodeType.DisconnectedServer;
                selectedItem.ImageUrl = new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/DisconnectedServer.png");
                SetControls(selectedItem);
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Signature of RefreshColumns and RefreshTVFColumns, which Refresh starts asynchronously
        /// without a completion callback.
        /// </summary>
        private delegate void DelegateLoadDbObjectMetadata(ImageTreeViewItem imageTreeViewItem, System.Data.DataSet dataset, DataSourceKey dataSourceKey);
        /// <summary>
        /// Signature of RefreshTables, RefreshViews and RefreshFunctions; the returned folder is
        /// what EndInvoke hands back.
        /// </summary>
        private delegate ImageTreeViewItem DelegateLoadMetadata(System.Data.DataSet dataset, System.Data.Common.DbConnection connection, string[] restrictions, ImageTreeViewItem imageTreeViewItem);
        /// <summary>
        /// Signature of OpenConnection; its out parameter is read through EndInvoke in
        /// CallbackOpenAndAddConnection.
        /// </summary>
        private delegate ImageTreeViewItem DelegateOpenConnection(ImageTreeViewItem serverItem, out System.Exception exception);
        private delegate System.Data.DataSet GetDataSet(ImageTreeViewItem item);
        private delegate System.Collections.Generic.IEnumerable<ImageTreeViewItem> GetImageTreeViewItems();

        #endregion

        private void serverItem_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Connect();
        }

        private void btnRefresh_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Refresh works on whatever node is selected; SetControls disables the button only
            // while a server is connecting.
            if (tvMain.SelectedItem != null)
            {
                Refresh(tvMain.SelectedItem as ImageTreeViewItem);
            }
        }

        private void btnConnect_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Connect();
        }

        private void btnDisconnect_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// Runs for a selected data source node, since SetControls enables the button only for
        /// ServerType. After the dialog it creates a DisconnectedServer node with its own
        /// connection, registers it in the pool, inserts it among its siblings in case-insensitive
        /// name order, and selects it.
        /// </summary>
        private void btnAddServer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ImageTreeViewItem parent = (tvMain.SelectedItem as ImageTreeViewItem);
 
            WpfAddServerDlg WpfAddServerDlg = new WpfAddServerDlg(parent.RelationalDataSource.GetServerRegistry());
            WpfAddServerDlg.ShowInTaskbar = false;
            WpfAddServerDlg.lblNewSystem.Content = string.Format("{0} name:", parent.RelationalDataSource.GetName());
            WpfAddServerDlg.Title = string.Format("New {0}", parent.RelationalDataSource.GetName());

            System.Uri iconPath = null;
            // The dialog icon depends on whether the data source is a PiDatasource or an
            // AfDatasource.
            if (parent.RelationalDataSource is PiDatasource)
            {
                iconPath = new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/PI.ico");
            }
            else if (parent.RelationalDataSource is AfDatasource)
            {
                iconPath = new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/AF.ico");
            }

            System.Windows.Media.ImageSource iconSource = System.Windows.Media.Imaging.BitmapFrame.Create(iconPath);
            WpfAddServerDlg.Icon = iconSource;

            if (WpfAddServerDlg.ShowDialog() ?? true)
            {
                // Restrictions are null for servers added here, while LoadDataSource and
                // RefreshServers give their server nodes empty arrays.
                ImageTreeViewItem item = GetTreeView(WpfAddServerDlg.ServerName, WpfAddServerDlg.ServerName, WpfAddServerDlg.ServerName, null, "DisconnectedServer.png", parent.RelationalDataSource, parent.RelationalDataSource.CreateConnection(win.Handle.ToInt32(), WpfAddServerDlg.ServerName), NodeType.DisconnectedServer, null);

                // Add to connection pool
                connectionList.Add(new ConnectionWrapper(ConnectionSourceType.cstObjectExplorer, item.ServerName, item.RelationalDataSource, item.Connection.ConnectionString, item.Connection));

                item.PreviewMouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(serverItem_PreviewMouseDoubleClick);

                for (int i = 0; i < parent.Items.Count; i++)
                {
                    // The node is inserted before the first sibling whose server name sorts after
                    // the new one, ignoring case: with siblings alpha and delta, Charlie goes in
                    // at index 1. If no sibling sorts after it, the node is appended.
                    if (string.Compare((parent.Items[i] as ImageTreeViewItem).ServerName, WpfAddServerDlg.ServerName, true) > 0)
                    {
                        parent.Items.Insert(i, item);
                        item.IsSelected = true;
                        return;
                    }
                }

                parent.Items.Add(item);
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Removes a disconnected server after a Yes answer: it closes the connection if not
        /// already closed, drops the pool entry, and removes the server from the registry and from
        /// the tree.
        /// </summary>
        private void btnRemoveServer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ImageTreeViewItem parent = (tvMain.SelectedItem as ImageTreeViewItem);
            if (parent.NodeType == NodeType.DisconnectedServer)
            {
                if (System.Windows.Forms.MessageBox.Show(string.Format("Are you sure you want to remove server '{0}'?", parent.ServerName), "Delete", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)
                    == System.Windows.Forms.DialogResult.Yes)
                {
                    // Probe wrapper with an empty connection string and a null connection, used
                    // only to find and remove the matching pool entry.
                    ConnectionWrapper cw = new ConnectionWrapper(ConnectionSourceType.cstObjectExplorer, parent.ServerName,
                                    parent.RelationalDataSource, "", null);
                    
                    // Close connections
                    if (parent.Connection != null && parent.Connection.State != System.Data.ConnectionState.Closed)
                    {
                        parent.Connection.Close();
                    }

                    // Remove from connection pool
                    if (connectionList.IndexOf(cw) > -1)
                    {
                        connectionList.Remove(cw);
                    }

                    // Remove from server registry
                    if (parent.RelationalDataSource.GetServerRegistry() != null)
                    {
                        parent.RelationalDataSource.GetServerRegistry().Remove(parent.ServerName);
                    }

                    // Remove from UI
                    ((tvMain.SelectedItem as ImageTreeViewItem).Parent as ImageTreeViewItem).Items.Remove(parent);
                }
            }
        }

        /// <summary>
        /// Swaps folder icons so only the selected folder shows the open icon, and updates the
        /// buttons for the new selection. It also publishes the selection's data source and
        /// connection through the public properties, which become null when the selection is
        /// cleared.
        /// </summary>
        private void tvMain_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // Change icon since TreeViewItems are virtual items and don't have icons, which results in their parents...
            // ...to have to change their icons.
            if (e.NewValue != null)
            {
                if (System.IO.Path.GetFileName((e.NewValue as ImageTreeViewItem).ImageUrl.AbsolutePath) == "ClosedFolder.png")
                {
                    (e.NewValue as ImageTreeViewItem).ImageUrl = new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/OpenedFolder.png");
                }
            } 
            
            if (e.OldValue != null)
            {
                if (System.IO.Path.GetFileName((e.OldValue as ImageTreeViewItem).ImageUrl.AbsolutePath) == "OpenedFolder.png")
                {
                    (e.OldValue as ImageTreeViewItem).ImageUrl = new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component/Resources/ClosedFolder.png");
                }
            } 
            
            if (e.NewValue != null)
            {
                SetControls(e.NewValue as ImageTreeViewItem);
            }

            RelationalDataSource = (tvMain.SelectedItem as ImageTreeViewItem)?.RelationalDataSource;
            Connection = (tvMain.SelectedItem as ImageTreeViewItem)?.Connection;
        }

        /// <summary>
        /// Enables buttons by the type of the selected node: Refresh except while connecting, Add
        /// Server on a data source node, Remove and Connect on a disconnected server, and
        /// Disconnect on a connected one. The parameter is replaced by tvMain.SelectedItem at once,
        /// so a caller passing another node still gets the buttons for the selection.
        /// </summary>
        private void SetControls(ImageTreeViewItem imageTreeViewItem)
        {
            imageTreeViewItem = (tvMain.SelectedItem as ImageTreeViewItem);

            btnRefresh.IsEnabled = (imageTreeViewItem.NodeType != NodeType.ConnectingServer) ? true : false;
            btnAddServer.IsEnabled = (imageTreeViewItem.NodeType == NodeType.ServerType);
            btnRemoveServer.IsEnabled = (imageTreeViewItem.NodeType == NodeType.DisconnectedServer);
            btnConnect.IsEnabled = (imageTreeViewItem.NodeType == NodeType.DisconnectedServer);
            btnDisconnect.IsEnabled = (imageTreeViewItem.NodeType == NodeType.ConnectedServer);
        }

        /// <summary>
        /// Adopts the host's list as the shared pool and appends a wrapper for each server node
        /// already in the tree, that is, each child of each data source node. It has to run after
        /// the data sources are added, because LoadDataSource does not register its servers; each
        /// further call appends the existing servers again.
        /// </summary>
        public void AddConnectionList(System.Collections.Generic.List<ConnectionWrapper> connectionList)
        {
            this.connectionList = connectionList;

            // Add from already created connections to our connection pool
            ImageTreeViewItem dataSourceRootItem = tvMain.Items[0] as ImageTreeViewItem;
            foreach (ImageTreeViewItem item in dataSourceRootItem.Items)
            {
                foreach (ImageTreeViewItem subitem in item.Items)
                {
                    this.connectionList.Add(new ConnectionWrapper(ConnectionSourceType.cstObjectExplorer, subitem.ServerName, subitem.RelationalDataSource,
                        subitem.Connection.ConnectionString, subitem.Connection));
                }
            }
        }

        /// <summary>
        /// A right click focuses the TreeViewItem under the mouse, which in WPF also selects it, so
        /// the context menu handlers that read tvMain.SelectedItem act on the clicked node. Marking
        /// the event handled stops the default handling of the press.
        /// </summary>
        private void tvMain_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.TreeViewItem treeViewItem = VisualUpwardSearch(e.OriginalSource as System.Windows.DependencyObject);

            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element until it reaches a TreeViewItem or the
        /// top, returning null when the click was not inside an item.
        /// </summary>
        static System.Windows.Controls.TreeViewItem VisualUpwardSearch(System.Windows.DependencyObject source)
        {
            while (source != null && !(source is System.Windows.Controls.TreeViewItem))
                source = System.Windows.Media.VisualTreeHelper.GetParent(source);

            return source as System.Windows.Controls.TreeViewItem;
        }



        /// <summary>
        /// Creates win from the hosting window's handle once the connect button has loaded.
        /// Dialogs, wizards and message boxes use it as their owner, so they need this handler to
        /// have run first.
        /// </summary>
        private void btnConnect_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Interop.HwndSource presentationSource = System.Windows.PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            win = new OldWindow(presentationSource.Handle);
        }

        /// <summary>
        /// Owner for WinForms message boxes and wizard windows; it stays null until
        /// btnConnect_Loaded runs.
        /// </summary>
        private System.Windows.Forms.IWin32Window win;

        /// <summary>
        /// Configures the context menu for the selected node before it opens. Node types covered by
        /// NodeTypesWithoutContextMenu cancel the menu by marking the event handled. Otherwise each
        /// entry and separator is shown or hidden by node type, by data source type and, for some
        /// entries, by the node's text or its parent's.
        /// </summary>
        private void item_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            if (tvMain.SelectedItem is ImageTreeViewItem)
            {
                ImageTreeViewItem item = tvMain.SelectedItem as ImageTreeViewItem;
                e.Handled = (((long)item.NodeType & NodeTypesWithoutContextMenu) == (long)item.NodeType);

                if (e.Handled)
                {
                    return;
                }

                // Refresh appears for node types covered by RefreshableNodeTypes, using the same
                // all-bits test.
                miRefresh.Visibility = (((long)item.NodeType & RefreshableNodeTypes) == (long)item.NodeType ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                miAddServer.Visibility = (item.NodeType == NodeType.ServerType ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                if (miAddServer.Visibility == System.Windows.Visibility.Visible)
                {
                    miAddServer.Header = string.Format("New {0}...", item.RelationalDataSource.GetName());
                }
                miRemoveServer.Visibility = (item.NodeType == NodeType.DisconnectedServer ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                sAddServer.Visibility = miAddServer.Visibility;

                miConnect.Visibility = (item.NodeType == NodeType.DisconnectedServer || item.NodeType == NodeType.ConnectedServer ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                // Connect and Disconnect are both shown on any server node, but only the one
                // matching its state is enabled.
                miConnect.IsEnabled = item.NodeType == NodeType.DisconnectedServer;
                miDisconnect.Visibility = (item.NodeType == NodeType.DisconnectedServer || item.NodeType == NodeType.ConnectedServer ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                miDisconnect.IsEnabled = item.NodeType == NodeType.ConnectedServer;
                sConnection.Visibility = (item.NodeType == NodeType.DisconnectedServer || item.NodeType == NodeType.ConnectedServer ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);

                // Export is offered for node types in ExportableNodeTypes on AfDatasource sources,
                // and the export/import separator follows the export entry only.
                miExportCustomDatabaseObjects.Visibility = (((long)item.NodeType & ExportableNodeTypes) == (long)item.NodeType) && (item.RelationalDataSource is AfDatasource) ?
                    System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                miImportCustomDatabaseObjects.Visibility = (item.NodeType == NodeType.Catalog) && (item.RelationalDataSource is AfDatasource) ?
                    System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                sExportImport.Visibility = (miExportCustomDatabaseObjects.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);

                miCreateTransposeFunction.Visibility = (item.NodeType == NodeType.Schemata && item.Text == "DataT") 
                    || (item.NodeType == NodeType.Functions && (((((tvMain.SelectedItem as ImageTreeViewItem).Parent as ImageTreeViewItem).Text) == "DataT")) 
                    && (item.RelationalDataSource is AfDatasource)) ?
                    System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                sCreateTransposeFunction.Visibility = miCreateTransposeFunction.Visibility;
                
                miCreateTransposeFunctionTable.Visibility = (item.NodeType == NodeType.CustomFunction) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                sCreateTransposeFunctionTable.Visibility = miCreateTransposeFunctionTable.Visibility;

                // The drop entries appear for custom and invalid objects alike, but their
                // separators appear only for CustomFunction, CustomTVFTable and View.
                miDropTransposeFunction.Visibility = (item.NodeType == NodeType.CustomFunction || item.NodeType == NodeType.InvalidFunction) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                sDropTransposeFunction.Visibility = (item.NodeType == NodeType.CustomFunction) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                miDropTransposeFunctionTable.Visibility = (item.NodeType == NodeType.CustomTVFTable || item.NodeType == NodeType.InvalidTVFTable) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                sDropTransposeFunctionTable.Visibility = (item.NodeType == NodeType.CustomTVFTable) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                miDropView.Visibility = (item.NodeType == NodeType.View || item.NodeType == NodeType.InvalidView) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                sDropView.Visibility = (item.NodeType == NodeType.View) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // The three host-supplied entries carry their own node-type mask in Tag and are
                // tested with the same all-bits rule. Each Tag must hold a NodeType, and the Add
                // methods must have run before the menu first opens.
                miExecutePredefinedQuery.Visibility = ((item.NodeType & (NodeType)miExecutePredefinedQuery.Tag) == item.NodeType ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                sExecutePredefinedQuery.Visibility = (miExecutePredefinedQuery.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                miCreateView.Visibility = ((item.NodeType & (NodeType)miCreateView.Tag) == item.NodeType ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                sCreateView.Visibility = (miCreateView.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                miAlterView.Visibility = ((item.NodeType & (NodeType)miAlterView.Tag) == item.NodeType ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
                sAlterView.Visibility = (miAlterView.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);

                // The event frame sample generator is offered only on AfDatasource sources. It
                // appears on an EventFrame schema directly under a catalog with the given name, or
                // on that catalog itself when it has such a schema child.
                miEventFrameSampleGenerator.Visibility = ((item.NodeType == NodeType.Schemata && item.Text == "EventFrame" && (((tvMain.SelectedItem as ImageTreeViewItem).Parent as ImageTreeViewItem).NodeType == NodeType.Catalog) 
                    && ((tvMain.SelectedItem as ImageTreeViewItem).Parent as ImageTreeViewItem).Text == "NuGreen") || (item.NodeType == NodeType.Catalog && item.Text == "NuGreen" && FindChildNode(item, NodeType.Schemata, "EventFrame") != null))
                    && (item.RelationalDataSource is AfDatasource) ?  System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                sEventFrameSampleGenerator.Visibility = miEventFrameSampleGenerator.Visibility;
            }
        }

        // Add delegate from external code to handle execution of predefined query
        public void AddExecutePredefinedQueryMenuItem(System.Windows.Controls.MenuItem miExecutePredefinedQuery)
        {
            // Inserts the item at the top of the context menu, followed by a separator. The
            // positions used by AddCreateViewMenuItem and AddAlterViewMenuItem count these two
            // entries when they are present, so the call order changes where those items land.
            this.miExecutePredefinedQuery = miExecutePredefinedQuery;
            miExecutePredefinedQuery.Icon = new System.Windows.Controls.Image()
            {
                Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/tsmExecute.png"))
            };
            this.TreeViewContextMenu.Items.Insert(0, miExecutePredefinedQuery);
            this.TreeViewContextMenu.Items.Insert(1, sExecutePredefinedQuery = new System.Windows.Controls.Separator());
        }

        // Add handler from external code to handle -> Create View
        public void AddCreateViewMenuItem(System.Windows.Controls.MenuItem miCreateView)
        {
            this.miCreateView = miCreateView;
            // Inserts at positions 4 and 5 of the current menu. AddAlterViewMenuItem uses the same
            // positions, so whichever of the two runs later sits above the other.
            this.TreeViewContextMenu.Items.Insert(4, miCreateView);
            this.TreeViewContextMenu.Items.Insert(5, sCreateView = new System.Windows.Controls.Separator());
        }

        // Add handler from external code to handle -> Alter View
        public void AddAlterViewMenuItem(System.Windows.Controls.MenuItem miAlterView)
        {
            this.miAlterView = miAlterView;
            this.TreeViewContextMenu.Items.Insert(4, miAlterView);
            this.TreeViewContextMenu.Items.Insert(5, sAlterView = new System.Windows.Controls.Separator());
        }    

        /// <summary>
        /// Host-supplied menu items and the separators created for them. item_ContextMenuOpening
        /// reads all six, so all three Add methods have to be called before the menu opens.
        /// </summary>
        private System.Windows.Controls.MenuItem miExecutePredefinedQuery;
        private System.Windows.Controls.Separator sExecutePredefinedQuery;
        private System.Windows.Controls.MenuItem miCreateView;
        private System.Windows.Controls.Separator sCreateView;
        private System.Windows.Controls.MenuItem miAlterView;
        private System.Windows.Controls.Separator sAlterView;

        /// <summary>
        /// Finds the tree through the menu's PlacementTarget and refreshes its selected node; the
        /// menu item must be a direct child of the context menu for the Parent chain to resolve.
        /// </summary>
        private void miRefresh_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu = source.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

            Refresh(selectedItem);
        }

        /// <summary>
        /// Reloads the part of the tree under a node. With an open connection it first sends
        /// REFRESH METADATA and ignores any failure. Then, by node type, it either rebuilds
        /// servers, catalogs, schemas or object folders synchronously, or drops the cached schema
        /// tables and reloads them on a worker thread. The cache is shared by the whole catalog, so
        /// dropping Tables or Columns here also makes other nodes of that catalog fetch them again
        /// on their next load. Other node types get only the command.
        /// </summary>
        private void Refresh(ImageTreeViewItem imageTreeViewItem)
        {
            if (imageTreeViewItem.Connection != null && imageTreeViewItem.Connection.State == System.Data.ConnectionState.Open)
            {
                try
                {
                    System.Data.Common.DbCommand dbCommand = imageTreeViewItem.Connection.CreateCommand();
                    dbCommand.CommandText = "REFRESH METADATA";
                    dbCommand.ExecuteNonQuery();
                }
                catch
                {
                }
            }
            
            DataSourceKey dataSourceKey = new DataSourceKey(imageTreeViewItem.RelationalDataSource.GetName(), imageTreeViewItem.ServerName);

            switch (imageTreeViewItem.NodeType)
            {
                case NodeType.ServerType:
                    // RefreshServers reads the relationalDataSource field, which equals this
                    // node's data source when the node is the selection.
                    RefreshServers(imageTreeViewItem);
                    break;

                // Load catalogs in parent catalog folder
                case NodeType.Catalogs:
                    RefreshCatalogs(imageTreeViewItem, false, true);
                    break;

                case NodeType.ConnectedServer: 
                    RefreshCatalogFolder(imageTreeViewItem, false, true);
                    break;

                case NodeType.Catalog:
                    RefreshSchemas(imageTreeViewItem, false, true);
                    break;

                case NodeType.Schemata:
                    // RawText is passed as the schema name, and isRefreshing true empties the
                    // catalog cache and resets the folders.
                    RefreshDatabaseObjectFolders(imageTreeViewItem, imageTreeViewItem.RawText, false, true);
                    break;

                case NodeType.Tables:
                    if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Tables'"))
                    {
                        // Tables, Columns and Primary_Keys are dropped together, so the reloaded
                        // tables also get fresh column lists.
                        System.Data.DataSet datasetMetadata = (imageTreeViewItem.Tag as System.Data.DataSet);
                        lock (datasetMetadata)
                        {
                            if (datasetMetadata.Tables.Contains("Tables"))
                            {
                                datasetMetadata.Tables.Remove("Tables");
                            }
                            if (datasetMetadata.Tables.Contains("Columns"))
                            {
                                datasetMetadata.Tables.Remove("Columns");
                            }
                            if (datasetMetadata.Tables.Contains("Primary_Keys"))
                            {
                                datasetMetadata.Tables.Remove("Primary_Keys");
                            }
                        }

                        DelegateLoadMetadata delegateLoadMetadata = new DelegateLoadMetadata(RefreshTables);
                        delegateLoadMetadata.BeginInvoke(imageTreeViewItem.Tag as System.Data.DataSet, imageTreeViewItem.Connection, imageTreeViewItem.Restrictions, imageTreeViewItem, new System.AsyncCallback(CallbackLoadTables), delegateLoadMetadata);
                    }
                    break;

                case NodeType.Views:
                    if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Views'"))
                    {
                        System.Data.DataSet datasetMetadata = (imageTreeViewItem.Tag as System.Data.DataSet);
                        lock (datasetMetadata)
                        {
                            if (datasetMetadata.Tables.Contains("Views"))
                            {
                                datasetMetadata.Tables.Remove("Views");
                            }
                            if (datasetMetadata.Tables.Contains("Columns"))
                            {
                                datasetMetadata.Tables.Remove("Columns");
                            }
                            if (datasetMetadata.Tables.Contains("Primary_Keys"))
                            {
                                datasetMetadata.Tables.Remove("Primary_Keys");
                            }
                        }

                        DelegateLoadMetadata delegateLoadMetadata = new DelegateLoadMetadata(RefreshViews);
                        delegateLoadMetadata.BeginInvoke(imageTreeViewItem.Tag as System.Data.DataSet, imageTreeViewItem.Connection, imageTreeViewItem.Restrictions, imageTreeViewItem, new System.AsyncCallback(CallbackLoadViews), delegateLoadMetadata);
                    }
                    break;

                case NodeType.Functions:
                    if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Procedures'"))
                    {
                        System.Data.DataSet datasetMetadata = (imageTreeViewItem.Tag as System.Data.DataSet);
                        lock (datasetMetadata)
                        {
                            if (datasetMetadata.Tables.Contains("Procedures"))
                            {
                                datasetMetadata.Tables.Remove("Procedures");
                            }
                            if (datasetMetadata.Tables.Contains("Procedure_Columns"))
                            {
                                datasetMetadata.Tables.Remove("Procedure_Columns");
                            }
                            if (datasetMetadata.Tables.Contains("Procedure_Parameters"))
                            {
                                datasetMetadata.Tables.Remove("Procedure_Parameters");
                            }
                        }

                        DelegateLoadMetadata delegateLoadMetadata = new DelegateLoadMetadata(RefreshFunctions);
                        delegateLoadMetadata.BeginInvoke(imageTreeViewItem.Tag as System.Data.DataSet, imageTreeViewItem.Connection, imageTreeViewItem.Restrictions, imageTreeViewItem, new System.AsyncCallback(CallbackLoadFunctions), delegateLoadMetadata);
                    }
                    break;

                case NodeType.Columns:
                    if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Columns'"))
                    {
                        System.Data.DataSet datasetMetadata = (imageTreeViewItem.Tag as System.Data.DataSet);
                        lock (datasetMetadata)
                        {
                            if (datasetMetadata.Tables.Contains("Columns"))
                            {
                                datasetMetadata.Tables.Remove("Columns");
                            }
                            if (datasetMetadata.Tables.Contains("Primary_Keys"))
                            {
                                datasetMetadata.Tables.Remove("Primary_Keys");
                            }
                        }

                        DelegateLoadDbObjectMetadata delegateLoadDbObjectMetadata = new DelegateLoadDbObjectMetadata(RefreshColumns);
                        // RefreshColumns runs on a worker thread with no callback, so nothing
                        // observes its completion; it traps and traces its own errors.
                        delegateLoadDbObjectMetadata.BeginInvoke(imageTreeViewItem, imageTreeViewItem.Tag as System.Data.DataSet, dataSourceKey, null, null);
                    }
                    break;

                case NodeType.View:
                case NodeType.Table:
                case NodeType.TVFTable:
                case NodeType.CustomTVFTable:
                    if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'Columns'"))
                    {
                        System.Data.DataSet datasetMetadata = (imageTreeViewItem.Tag as System.Data.DataSet);
                        lock (datasetMetadata)
                        {
                            if (datasetMetadata.Tables.Contains("Columns"))
                            {
                                datasetMetadata.Tables.Remove("Columns");
                            }
                            if (datasetMetadata.Tables.Contains("Primary_Keys"))
                            {
                                datasetMetadata.Tables.Remove("Primary_Keys");
                            }
                        }

                        DelegateLoadDbObjectMetadata delegateLoadDbObjectMetadata = new DelegateLoadDbObjectMetadata(RefreshColumns);
                        delegateLoadDbObjectMetadata.BeginInvoke(imageTreeViewItem, imageTreeViewItem.Tag as System.Data.DataSet, dataSourceKey, null, null);
                    }
                    break;

                case NodeType.Parameters:
                case NodeType.BuiltInFunction:
                case NodeType.CustomFunction:
                case NodeType.ProcedureColumns:
                    {
                        // For function-level nodes the three procedure tables are dropped
                        // regardless, but the reload starts only when the provider lists both
                        // ProcedureColumns and ProcedureParameters.
                        System.Data.DataSet datasetMetadata = (imageTreeViewItem.Tag as System.Data.DataSet);
                        lock (datasetMetadata)
                        {
                            if (datasetMetadata.Tables.Contains("Procedures"))
                            {
                                datasetMetadata.Tables.Remove("Procedures");
                            }
                            if (datasetMetadata.Tables.Contains("Procedure_Columns"))
                            {
                                datasetMetadata.Tables.Remove("Procedure_Columns");
                            }
                            if (datasetMetadata.Tables.Contains("Procedure_Parameters"))
                            {
                                datasetMetadata.Tables.Remove("Procedure_Parameters");
                            }
                        }

                        if (CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'ProcedureColumns'")
                            && CheckSchema(dataSourceKey, "MetaDataCollections", "CollectionName = 'ProcedureParameters'"))
                        {
                            DelegateLoadDbObjectMetadata delegateLoadDbObjectMetadata = new DelegateLoadDbObjectMetadata(RefreshTVFColumns);
                            delegateLoadDbObjectMetadata.BeginInvoke(imageTreeViewItem, imageTreeViewItem.Tag as System.Data.DataSet, dataSourceKey, null, null);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Brings a data source node's server list in line with its registry. Servers no longer
        /// registered are closed, removed from the pool and removed from the tree. Newly registered
        /// ones get DisconnectedServer nodes with fresh connections and pool entries, appended
        /// after the existing children rather than placed in sorted position. It uses the
        /// relationalDataSource field, that is, the selected node's data source.
        /// </summary>
        private void RefreshServers(ImageTreeViewItem imageTreeViewItem)
        {
            if (relationalDataSource != null)
            {
                try
                {
                    tvMain.BeginInit();

                    IServerRegistry serverRegistry = relationalDataSource.GetServerRegistry();
                    if (serverRegistry != null)
                    {
                        string[] servers = serverRegistry.Get();
                        System.Array.Sort(servers);

                        System.Windows.Interop.HwndSource presentationSource = System.Windows.PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
                        System.Windows.Forms.IWin32Window win = new OldWindow(presentationSource.Handle);

                        // Walks backwards so removing a child does not shift the children still to
                        // visit.
                        for (int i = (imageTreeViewItem.Items.Count - 1); i >= 0; i--)
                        {
                            ImageTreeViewItem childItem = imageTreeViewItem.Items[i] as ImageTreeViewItem;
                            
                            // Remove deleted servers from node
                            if (System.Linq.Enumerable.Any(servers, s => childItem.ServerName == s) == false)
                            {
                                // Close connection
                                if (childItem.Connection.State == System.Data.ConnectionState.Open)
                                {
                                    childItem.Connection.Close();
                                }

                                // Remove connection from pool
                                connectionList.Remove(new ConnectionWrapper(ConnectionSourceType.cstObjectExplorer, childItem.ServerName,
                                        childItem.RelationalDataSource, "", null));
                                
                                // Remove from tree node
                                imageTreeViewItem.Items.Remove(childItem);
                            }
                        }

                        // A server counts as present if a child in any of the four server states
                        // has that RawText, so a connected srvA is kept and not added a second
                        // time.
                        foreach (string server in servers)
                        {
                            // Add new servers to node
                            if (FindChildNode(imageTreeViewItem, NodeType.ConnectedServer, server) == null
                                && FindChildNode(imageTreeViewItem, NodeType.ConnectingServer, server) == null
                                && FindChildNode(imageTreeViewItem, NodeType.DisconnectedServer, server) == null
                                && FindChildNode(imageTreeViewItem, NodeType.DisconnectingServer, server) == null)
                            {
                                ImageTreeViewItem serverItem = GetTreeView(server, server, server, null, "DisconnectedServer.png", relationalDataSource, relationalDataSource.CreateConnection(win.Handle.ToInt32(), server),
                                    NodeType.DisconnectedServer, new string[0]);
                                connectionList.Add(new ConnectionWrapper(ConnectionSourceType.cstObjectExplorer, serverItem.ServerName, 
                                    serverItem.RelationalDataSource, serverItem.Connection.ConnectionString, serverItem.Connection));
                                imageTreeViewItem.Items.Add(serverItem);
                                serverItem.PreviewMouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(serverItem_PreviewMouseDoubleClick);
                            }
                        }

                        (tvMain.Items[0] as ImageTreeViewItem).IsExpanded = true;
                    }
                }
                catch (System.Exception exception)
                {
                    System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
                finally
                {
                    tvMain.EndInit();
                }
            }
        }

        /// <summary>
        /// Opens the element-based wizard for the selected schema or its Functions folder; the menu
        /// item sits in a submenu, so reaching the ContextMenu takes an extra Parent hop. After a
        /// confirmed run it refreshes the schema's Tables and Functions folders so new objects
        /// appear.
        /// </summary>
        private void miCreateElementBasedTransposeFunction_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.MenuItem menu = source.Parent as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu2 = menu.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu2.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

            ElementTVFWizard wiz = new ElementTVFWizard();
            // The panes receive the selected node's connection, its catalog from Restrictions[0]
            // and, for the path pane, its schema from Restrictions[1]. A Functions folder carries
            // the same two values in its restrictions.
            wiz.AddWizardPane(new ElementTemplates(selectedItem.Connection, selectedItem.Restrictions[0]));
            wiz.AddWizardPane(new ElementPathes(selectedItem.Connection, selectedItem.Restrictions[0], selectedItem.Restrictions[1]));
            wiz.AddWizardPane(new ElementTransposeFunctions());
            wiz.AddWizardPane(new ElementAdditionalOptions());
            wiz.AddWizardPane(new ElementSummary());
            wiz.AddWizardPane(new CreateElementTransposeFunctions(selectedItem.Connection, selectedItem.Restrictions[0]));
            wiz.ShowInTaskbar = false;
            // Makes the wizard owned by the hosting window through win, which btnConnect_Loaded
            // must already have set.
            new System.Windows.Interop.WindowInteropHelper(wiz).Owner = this.win.Handle;

            if (wiz.ShowDialog() == true)
            {
                tvMain.BeginInit();
                
                ImageTreeViewItem functionItem = null;
                // From a Functions folder the code climbs to the schema, so both sibling folders
                // get refreshed.
                if (selectedItem.NodeType == NodeType.Functions)
                {
                    functionItem = selectedItem.Parent as ImageTreeViewItem;
                }
                else
                {
                    functionItem = selectedItem;
                }

                foreach (ImageTreeViewItem item in functionItem.Items)
                {
                    if (item.NodeType == NodeType.Tables || item.NodeType == NodeType.Functions)
                    {
                        Refresh(item);
                    }
                }

                tvMain.EndInit();
            }
        }

        /// <summary>
        /// Same flow as the element-based wizard, using the event frame panes.
        /// </summary>
        private void miCreateEventFrameBasedTransposeFunction_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.MenuItem menu = source.Parent as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu2 = menu.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu2.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

            EventFramesTVFWizard wiz = new EventFramesTVFWizard();
            wiz.AddWizardPane(new EventFrameTemplates(selectedItem.Connection, selectedItem.Restrictions[0]));
            wiz.AddWizardPane(new EventFramePathes(selectedItem.Connection, selectedItem.Restrictions[0], selectedItem.Restrictions[1]));
            wiz.AddWizardPane(new EventFrameTransposeFunctions());
            wiz.AddWizardPane(new EventFrameAdditionalOptions());
            wiz.AddWizardPane(new EventFrameSummary());
            wiz.AddWizardPane(new CreateEventFrameTransposeFunctions(selectedItem.Connection, selectedItem.Restrictions[0]));
            wiz.ShowInTaskbar = false;
            new System.Windows.Interop.WindowInteropHelper(wiz).Owner = this.win.Handle;

            if (wiz.ShowDialog() == true)
            {
                tvMain.BeginInit();

                ImageTreeViewItem functionItem = null;
                if (selectedItem.NodeType == NodeType.Functions)
                {
                    functionItem = selectedItem.Parent as ImageTreeViewItem;
                }
                else
                {
                    functionItem = selectedItem;
                }

                foreach (ImageTreeViewItem item in functionItem.Items)
                {
                    if (item.NodeType == NodeType.Tables || item.NodeType == NodeType.Functions)
                    {
                        Refresh(item);
                    }
                }

                tvMain.EndInit();
            }
        }

        // Escapes a closing bracket inside a bracket-quoted identifier
        private static string QuoteIdentifier(string name)
        {
            // Doubles each ']' so a name stays inside one bracket-quoted identifier: 'a]b' becomes
            // 'a]]b' and is written as [a]]b]. Null passes through as null, and string.Format then
            // writes nothing for it.
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Creates a table over the selected custom function and refreshes the Tables folders of
        /// its schema. The wait cursor and BeginInit are undone in finally, also when the command
        /// fails.
        /// </summary>
        private void miCreateTransposeFunctionTable_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                tvMain.BeginInit();

                System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
                System.Windows.Controls.ContextMenu menu = source.Parent as System.Windows.Controls.ContextMenu;
                System.Windows.Controls.TreeView tree = menu.PlacementTarget as System.Windows.Controls.TreeView;
                ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

                System.Data.Common.DbCommand dbCommand = selectedItem.Connection.CreateCommand();
                dbCommand.CommandType = System.Data.CommandType.Text;
                // With catalog Db1, schema DataT and function MyFn, the command is CREATE TABLE
                // [Db1].[DataT].[ft_MyFn] AS [Db1].[DataT].[MyFn]. An empty or null schema leaves
                // out the middle part, giving [Db1]..[ft_MyFn].
                dbCommand.CommandText = string.Format("CREATE TABLE [{0}].{1}.[ft_{2}] AS [{0}].{1}.[{2}]", QuoteIdentifier(selectedItem.Restrictions[0]), 
                    (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + QuoteIdentifier(selectedItem.Restrictions[1]) + "]"), QuoteIdentifier(selectedItem.RawText));
                dbCommand.ExecuteNonQuery();
                
                // The path goes from the function node to the Functions folder and then to the
                // schema, whose Tables folders are refreshed.
                ImageTreeViewItem imageTreeViewItem = ((selectedItem.Parent as ImageTreeViewItem).Parent as ImageTreeViewItem);
                foreach (ImageTreeViewItem item in imageTreeViewItem.Items)
                {
                    if (item.NodeType == NodeType.Tables)
                    {
                        Refresh(item);
                    }
                }
            }
            catch (System.Exception exception)
            {
                System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            finally
            {
                tvMain.EndInit();
                this.Cursor = null;
            }
        }

        /// <summary>
        /// Drops the selected custom or invalid function after a Yes answer and removes its node;
        /// on failure the node stays and the error is shown.
        /// </summary>
        private void miDropTransposeFunction_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu = source.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

                // The prompt shows the names unescaped, while the command uses QuoteIdentifier; No
                // and Cancel both leave the function in place.
                if (System.Windows.MessageBox.Show(string.Format("Do you want to delete table-valued function '[{0}].{1}.[{2}]'?", selectedItem.Restrictions[0], (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + selectedItem.Restrictions[1] + "]"),
                    selectedItem.RawText), "Error", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                {
                    try
                    {
                        this.Cursor = System.Windows.Input.Cursors.Wait;

                        System.Data.Common.DbCommand dbCommand = selectedItem.Connection.CreateCommand();
                        dbCommand.CommandType = System.Data.CommandType.Text;
                        dbCommand.CommandText = string.Format("DROP FUNCTION [{0}].{1}.[{2}]", QuoteIdentifier(selectedItem.Restrictions[0]), (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + QuoteIdentifier(selectedItem.Restrictions[1]) + "]"),
                            QuoteIdentifier(selectedItem.RawText));
                        dbCommand.ExecuteNonQuery();

                        (selectedItem.Parent as ImageTreeViewItem).Items.Remove(selectedItem);
                    }
                    catch (System.Exception exception)
                    {
                        System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    finally
                    {
                        this.Cursor = null;
                    }
                }
        }

        /// <summary>
        /// Same flow as dropping a function, using DROP TABLE for custom or invalid TVF tables.
        /// </summary>
        private void miDropTransposeFunctionTable_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu = source.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

                if (System.Windows.MessageBox.Show(string.Format("Do you want to delete table '[{0}].{1}.[{2}]'?", selectedItem.Restrictions[0], (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + selectedItem.Restrictions[1] + "]"),
                    selectedItem.RawText), "Error", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                {
                    try
                    {
                        this.Cursor = System.Windows.Input.Cursors.Wait;

                        System.Data.Common.DbCommand dbCommand = selectedItem.Connection.CreateCommand();
                        dbCommand.CommandType = System.Data.CommandType.Text;
                        dbCommand.CommandText = string.Format("DROP TABLE [{0}].{1}.[{2}]", QuoteIdentifier(selectedItem.Restrictions[0]), (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + QuoteIdentifier(selectedItem.Restrictions[1]) + "]"),
                            QuoteIdentifier(selectedItem.RawText));
                        dbCommand.ExecuteNonQuery();

                        (selectedItem.Parent as ImageTreeViewItem).Items.Remove(selectedItem);
                    }
                    catch (System.Exception exception)
                    {
                        System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    finally
                    {
                        this.Cursor = null;
                    }
                }
        }

        /// <summary>
        /// Same flow using DROP VIEW, reachable for View and InvalidView nodes through the context
        /// menu.
        /// </summary>
        private void miDropView_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu = source.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);
  
            if (System.Windows.MessageBox.Show(string.Format("Do you want to delete view '[{0}].{1}.[{2}]'?", selectedItem.Restrictions[0], (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + selectedItem.Restrictions[1] + "]"),
                selectedItem.RawText), "Error", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {
                try
                {
                    this.Cursor = System.Windows.Input.Cursors.Wait;

                    System.Data.Common.DbCommand dbCommand = selectedItem.Connection.CreateCommand();
                    dbCommand.CommandType = System.Data.CommandType.Text;
                    dbCommand.CommandText = string.Format("DROP VIEW [{0}].{1}.[{2}]", QuoteIdentifier(selectedItem.Restrictions[0]), (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + QuoteIdentifier(selectedItem.Restrictions[1]) + "]"),
                        QuoteIdentifier(selectedItem.RawText));
                    dbCommand.ExecuteNonQuery();

                    (selectedItem.Parent as ImageTreeViewItem).Items.Remove(selectedItem);
                }
                catch (System.Exception exception)
                {
                    System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
                finally
                {
                    this.Cursor = null;
                }
            }
        }

        /// <summary>
        /// Opens the export wizard for the selected node. On success, a returned SQL file name is
        /// assigned to FileName, which raises FileNameChanged for the host.
        /// </summary>
        private void miExportCustomDatabaseObjects_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu = source.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

            ExportWizard wiz = new ExportWizard();
            wiz.AddWizardPane(new ExportWizardPaneAvailableObjects(selectedItem));
            // A node whose Restrictions hold only the catalog name, such as a catalog, passes a
            // null schema.
            wiz.AddWizardPane(new ExportWizardPaneOutputLocation(DefaultFileLocation, selectedItem.Restrictions[0], selectedItem.Restrictions.Length == 1 ? null : selectedItem.Restrictions[1]));
            wiz.AddWizardPane(new ExportWizardPaneExport(false));
            wiz.ShowInTaskbar = false;
            new System.Windows.Interop.WindowInteropHelper(wiz).Owner = this.win.Handle;

            if (wiz.ShowDialog() == true)
            {
                if (!string.IsNullOrEmpty(wiz.SqlFileName))
                {
                    FileName = wiz.SqlFileName;    
                }
            }
        }

        /// <summary>
        /// Opens the import wizard for the selected catalog. After a confirmed import it refreshes
        /// the catalog's children: each child of a schema node, and any other child directly.
        /// </summary>
        private void miImportCustomDatabaseObjects_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu = source.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

            ImportWizard wiz = new ImportWizard();
            wiz.AddWizardPane(new ImportWizardPaneInputFile(DefaultFileLocation, selectedItem.Restrictions[0]));
            wiz.AddWizardPane(new ImportWizardPaneAvailableObjects());
            wiz.AddWizardPane(new ImportWizardPaneImport(selectedItem.Connection, selectedItem.Restrictions[0]));
            wiz.ShowInTaskbar = false;
            new System.Windows.Interop.WindowInteropHelper(wiz).Owner = this.win.Handle;
            
            if (wiz.ShowDialog() == true)
            {
                tvMain.BeginInit();
                
                if (selectedItem.Items.Count > 0)
                {
                    foreach (ImageTreeViewItem imageTreeViewItem in selectedItem.Items)
                    {
                        if (imageTreeViewItem.NodeType == NodeType.Schemata)
                        {
                            if (imageTreeViewItem.Items.Count > 0)
                            {
                                foreach (ImageTreeViewItem item in imageTreeViewItem.Items)
                                {
                                    Refresh(item);
                                }
                            }
                        }
                        else
                        {
                            Refresh(imageTreeViewItem);
                        }
                    } 
                }
                
                tvMain.EndInit();
            }
        }

        /// <summary>
        /// Handles the Delete key for the selected node. Custom or invalid functions, custom or
        /// invalid TVF tables, and View nodes are dropped after confirmation, and the selection
        /// moves to a neighbouring sibling. Other node types, InvalidView included, are ignored
        /// here.
        /// </summary>
        private void tvMain_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                if ((tvMain.SelectedItem as ImageTreeViewItem).NodeType == NodeType.CustomFunction || (tvMain.SelectedItem as ImageTreeViewItem).NodeType == NodeType.InvalidFunction)
                {
                    ImageTreeViewItem selectedItem = (tvMain.SelectedItem as ImageTreeViewItem);

                    if (System.Windows.MessageBox.Show(string.Format("Do you want to delete table-valued function '[{0}].{1}.[{2}]'?", 
                        selectedItem.Restrictions[0], (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? 
                        "" : "[" + selectedItem.Restrictions[1] + "]"), selectedItem.RawText),
                        "Error", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                    {
                        try
                        {
                            this.Cursor = System.Windows.Input.Cursors.Wait;

                            System.Data.Common.DbCommand dbCommand = selectedItem.Connection.CreateCommand();
                            dbCommand.CommandType = System.Data.CommandType.Text;
                            dbCommand.CommandText = string.Format("DROP FUNCTION [{0}].{1}.[{2}]", QuoteIdentifier(selectedItem.Restrictions[0]), (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + QuoteIdentifier(selectedItem.Restrictions[1]) + "]"),
                                QuoteIdentifier(selectedItem.RawText));
                            dbCommand.ExecuteNonQuery();

                            ImageTreeViewItem parent = (selectedItem.Parent as ImageTreeViewItem);
                            // After the removal, the item that took the deleted one's index is
                            // selected, or the new last item if the deleted one was last; if no
                            // siblings remain, the parent gets focus. Deleting B from A, B, C
                            // selects C, and deleting C selects B.
                            int index = parent.Items.IndexOf(selectedItem);
                            parent.Items.Remove(selectedItem);
                            if (parent.Items.Count > 0)
                            {
                                if (parent.Items.Count > index)
                                {
                                    (parent.Items[index] as ImageTreeViewItem).IsSelected = true;
                                    (parent.Items[index] as ImageTreeViewItem).Focus();
                                }
                                else
                                {
                                    (parent.Items[parent.Items.Count - 1] as ImageTreeViewItem).IsSelected = true;
                                    (parent.Items[parent.Items.Count - 1] as ImageTreeViewItem).Focus();
                                }

                            }
                            else
                            {
                                parent.Focus();
                            }
                        }
                        catch (System.Exception exception)
                        {
                            System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        }
                        finally
                        {
                            this.Cursor = null;
                        }
                    }
                }
                else
                {
                    if ((tvMain.SelectedItem as ImageTreeViewItem).NodeType == NodeType.CustomTVFTable || (tvMain.SelectedItem as ImageTreeViewItem).NodeType == NodeType.InvalidTVFTable)
                    {
                        ImageTreeViewItem selectedItem = (tvMain.SelectedItem as ImageTreeViewItem);

                        if (System.Windows.MessageBox.Show(string.Format("Do you want to delete table '[{0}].{1}.[{2}]'?", selectedItem.Restrictions[0], (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + selectedItem.Restrictions[1] + "]"),
                            selectedItem.RawText), "Error", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                        {
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;

                                System.Data.Common.DbCommand dbCommand = selectedItem.Connection.CreateCommand();
                                dbCommand.CommandType = System.Data.CommandType.Text;
                                dbCommand.CommandText = string.Format("DROP TABLE [{0}].{1}.[{2}]", QuoteIdentifier(selectedItem.Restrictions[0]), (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + QuoteIdentifier(selectedItem.Restrictions[1]) + "]"),
                                    QuoteIdentifier(selectedItem.RawText));
                                dbCommand.ExecuteNonQuery();

                                ImageTreeViewItem parent = (selectedItem.Parent as ImageTreeViewItem);
                                int index = parent.Items.IndexOf(selectedItem);
                                parent.Items.Remove(selectedItem);
                                if (parent.Items.Count > 0)
                                {
                                    if (parent.Items.Count > index)
                                    {
                                        (parent.Items[index] as ImageTreeViewItem).IsSelected = true;
                                        (parent.Items[index] as ImageTreeViewItem).Focus();
                                    }
                                    else
                                    {
                                        (parent.Items[parent.Items.Count - 1] as ImageTreeViewItem).IsSelected = true;
                                        (parent.Items[parent.Items.Count - 1] as ImageTreeViewItem).Focus();
                                    }

                                }
                                else
                                {
                                    parent.Focus();
                                }
                            }
                            catch (System.Exception exception)
                            {
                                System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }
                            finally
                            {
                                this.Cursor = null;
                            }
                        }
                    }
                    else
                    {
                        if ((tvMain.SelectedItem as ImageTreeViewItem).NodeType == NodeType.View)
                        {
                            ImageTreeViewItem selectedItem = (tvMain.SelectedItem as ImageTreeViewItem);

                            if (System.Windows.MessageBox.Show(string.Format("Do you want to delete view '[{0}].{1}.[{2}]'?", selectedItem.Restrictions[0], (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + selectedItem.Restrictions[1] + "]"),
                                selectedItem.RawText), "Error", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                            {
                                try
                                {
                                    this.Cursor = System.Windows.Input.Cursors.Wait;

                                    System.Data.Common.DbCommand dbCommand = selectedItem.Connection.CreateCommand();
                                    dbCommand.CommandType = System.Data.CommandType.Text;
                                    dbCommand.CommandText = string.Format("DROP VIEW [{0}].{1}.[{2}]", QuoteIdentifier(selectedItem.Restrictions[0]), (selectedItem.Restrictions[1] == "" || selectedItem.Restrictions[1] == null ? "" : "[" + QuoteIdentifier(selectedItem.Restrictions[1]) + "]"),
                                        QuoteIdentifier(selectedItem.RawText));
                                    dbCommand.ExecuteNonQuery();

                                    ImageTreeViewItem parent = (selectedItem.Parent as ImageTreeViewItem);
                                    int index = parent.Items.IndexOf(selectedItem);
                                    parent.Items.Remove(selectedItem);
                                    if (parent.Items.Count > 0)
                                    {
                                        if (parent.Items.Count > index)
                                        {
                                            (parent.Items[index] as ImageTreeViewItem).IsSelected = true;
                                            (parent.Items[index] as ImageTreeViewItem).Focus();
                                        }
                                        else
                                        {
                                            (parent.Items[parent.Items.Count - 1] as ImageTreeViewItem).IsSelected = true;
                                            (parent.Items[parent.Items.Count - 1] as ImageTreeViewItem).Focus();
                                        }
                                    }
                                    else
                                    {
                                        parent.Focus();
                                    }
                                }
                                catch (System.Exception exception)
                                {
                                    System.Windows.MessageBox.Show(exception.Message, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                                }
                                finally
                                {
                                    this.Cursor = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the font family by name and scales the size by 1.333333, so a size of 9 becomes
        /// about 12 (11.999997).
        /// </summary>
        public void SetFontOption(System.Drawing.Font font)
        {
            this.FontFamily = new System.Windows.Media.FontFamily(font.Name);
            this.FontSize = (font.Size * 1.333333);
        }

        /// <summary>
        /// Opens the event frame generator for the selected node's server; the dialog result is not
        /// checked and nothing is refreshed afterwards.
        /// </summary>
        private void miEventFrameSampleGenerator_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem source = e.Source as System.Windows.Controls.MenuItem;
            System.Windows.Controls.ContextMenu menu = source.Parent as System.Windows.Controls.ContextMenu;
            System.Windows.Controls.TreeView tree = menu.PlacementTarget as System.Windows.Controls.TreeView;
            ImageTreeViewItem selectedItem = (tree.SelectedItem as ImageTreeViewItem);

            EventFrameGeneratorWizard wiz = new EventFrameGeneratorWizard();
            wiz.AddWizardPane(new GenerateEventFrames(selectedItem.ServerName));
            wiz.ShowInTaskbar = false;
            new System.Windows.Interop.WindowInteropHelper(wiz).Owner = this.win.Handle;

            wiz.ShowDialog();
        }
    }
}

#pragma warning restore 1591
