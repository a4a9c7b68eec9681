/*
 * Puts a WPF schema explorer inside a Visual Studio tool window and turns the explorer's tree
 * context-menu commands into SQL scripts placed in a query editor. The shell calls
 * OnToolWindowCreated, which stores the owning package. Only after that can the explorer's first
 * Loaded event read the package's AF and PI data sources and its connection list. Each menu click
 * goes from the clicked item to the tree's selected node, builds a Query, hands it to an editor
 * pane from the package and binds the matching connection from the package's list. GetParameters
 * and GetFunctionQuery together turn a function or table node's child names into a sample
 * statement.
 */
using EnvDTE;
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using OSIsoft.Sql;
using OSIsoft.Sql.Ui;

namespace OSIsoft.PISQLPackage
{
    /// <summary>
    /// The shell identifies this tool window type by this GUID, so changing it makes the shell
    /// treat the window as a different one.
    /// </summary>
    [Guid(GuidList.guidToolWindowPersistanceString)]
    public class SchemaExplorerToolWindow : ToolWindowPane
    {
        /// <summary>
        /// The WPF control shown as the window's content. The menu handlers reach it again through
        /// package.schemaExplorerToolWindows to read its current Connection and
        /// RelationalDataSource, so the package-side reference has to point at this same instance.
        /// </summary>
        internal WpfSchemaExplorer wpfSchemaExplorer;
        /// <summary>
        /// The owning package, null until OnToolWindowCreated assigns it. The Loaded handler and
        /// all three menu handlers read it, so none of them can work before that assignment.
        /// </summary>
        internal PISQLPackagePackage package;
        /// <summary>
        /// WPF raises Loaded again whenever the control re-enters the visual tree, for example
        /// after the window is hidden and shown again. This flag keeps the data sources and
        /// connection list from being added a second time.
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// The constructor creates the control and wires its events but touches nothing on the
        /// package, because the pane has not been given one yet; that work waits for
        /// OnToolWindowCreated.
        /// </summary>
        public SchemaExplorerToolWindow() : base(null)
        {
            Caption = Resources.ToolWindowTitle;

            // BitmapResourceID names the bitmap strip resource that holds the window's icon, and
            // BitmapIndex picks which image in that strip is shown.
            this.BitmapResourceID = 301;
            this.BitmapIndex = 1;

            this.wpfSchemaExplorer = new WpfSchemaExplorer();
            this.Content = wpfSchemaExplorer;
            // Loaded fills the tree from the package; FileNameChanged opens the explorer's chosen
            // file in the IDE.
            this.wpfSchemaExplorer.Loaded += new RoutedEventHandler(wpfSchemaExplorer_Loaded);
            this.wpfSchemaExplorer.FileNameChanged += new RoutedEventHandler(wpfSchemaExplorer_FileNameChanged);
        }

        /// <summary>
        /// Runs on every Loaded event, but only the first one does any work. Because it reads
        /// this.package, it depends on OnToolWindowCreated having run first; a null package here
        /// would throw inside a WPF event handler that has no catch.
        /// </summary>
        private void wpfSchemaExplorer_Loaded(object sender, RoutedEventArgs e)
        {
            if (isFirstLoad)
            {
                // AF is added before PI, each with an icon file name and a flag whose meaning lies
                // with AddDatasource. The connection list attached next is the package's own list,
                // the same one the menu handlers search for a matching connection.
                this.wpfSchemaExplorer.AddDatasource(this.package.afDatasource, "AF.ico", true);
                this.wpfSchemaExplorer.AddDatasource(this.package.piDatasource, "PI.ico", false);
                this.wpfSchemaExplorer.AddConnectionList(this.package.ConnectionList);
                // The flag is cleared only after all three calls return. If one of them throws,
                // the next Loaded event runs the whole sequence again, including any data source
                // that was already added.
                this.isFirstLoad = false;
            }
        }
               
        private void schemaExplorer_NodeTagChanged(object sender, NodeTagEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("private void schemaExplorer_NodeTagChanged(object sender, NodeTagEventArgs e)");
        }

        private void Connection_StateChange(object sender, System.Data.StateChangeEventArgs e)
        {
            ConnectionState state = e.CurrentState;
        } 

        public override System.Windows.Forms.IWin32Window Window
        {
            get
            {
                return base.Window;
            }
        }

        /// <summary>
        /// The shell calls this after the pane is sited, which is the first point where
        /// this.Package is available. It links window and package in both directions, passes on the
        /// default file location and registers the three context-menu items.
        /// </summary>
        public override void OnToolWindowCreated() 
        {
            base.OnToolWindowCreated();
            try
            {
                // The cast assumes the pane was created by PISQLPackagePackage. Any other package
                // type throws InvalidCastException, which the catch below reports in a message
                // box, and then no menu items are registered.
                this.package = (PISQLPackagePackage)this.Package;
                // Storing the window on the package lets the menu handlers below reach
                // wpfSchemaExplorer through package.schemaExplorerToolWindows.
                this.package.schemaExplorerToolWindows = this;
                // Copied once here, so the explorer holds the value the query options had when the
                // window was created.
                this.wpfSchemaExplorer.DefaultFileLocation = package.QueryOptions.DefaultLocation;

                MenuItem menuItem;

                menuItem = new MenuItem();
                menuItem.Header = "Execute Predefined Query...";
                // The Tag holds the node types this item belongs to, combined with OR as flags:
                // tables, table-valued function tables, custom TVF tables, views and custom
                // functions.
                menuItem.Tag = NodeType.Table | NodeType.TVFTable | NodeType.CustomTVFTable | NodeType.View | NodeType.CustomFunction;
                menuItem.Click += new RoutedEventHandler(mnExecutePredefinedQuery_Click);
                this.wpfSchemaExplorer.AddExecutePredefinedQueryMenuItem(menuItem);

                // Create View is tagged with the Views folder type. Its handler only prepares a
                // template and never executes it.
                MenuItem menuItemCreateView = new MenuItem();
                menuItemCreateView.Header = "Create View...";
                menuItemCreateView.Tag = NodeType.Views;
                menuItemCreateView.Click += new RoutedEventHandler(mnCreateView_Click);
                this.wpfSchemaExplorer.AddCreateViewMenuItem(menuItemCreateView);

                // Alter View is tagged with the single View node type. Like Create View, it opens
                // the script for editing without running it.
                MenuItem menuItemAlterView = new MenuItem();
                menuItemAlterView.Header = "Alter View...";
                menuItemAlterView.Tag = NodeType.View;
                menuItemAlterView.Click += new RoutedEventHandler(mnAlterView_Click);
                this.wpfSchemaExplorer.AddAlterViewMenuItem(menuItemAlterView);

            }
            catch (System.Exception ex)
            {
                // Any failure in the steps above, such as the package cast, is shown in an error
                // box instead of escaping the shell callback. Menu items after the failing step
                // are not registered.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds and runs the predefined query for the node under the context menu. The clicked
        /// MenuItem's Parent is the ContextMenu, and its PlacementTarget is the tree, whose
        /// SelectedItem is the node; this chain assumes the item sits directly in a ContextMenu
        /// attached to a TreeView. Custom functions and custom TVF tables get a sample from
        /// GetFunctionQuery, and other nodes keep the predefined text with a header. The result is
        /// executed at once.
        /// </summary>
        private void mnExecutePredefinedQuery_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mnu = e.Source as MenuItem;
            ContextMenu ctxmnu = mnu.Parent as ContextMenu;
            TreeView tv = ctxmnu.PlacementTarget as TreeView;
            ImageTreeViewItem item = tv.SelectedItem as ImageTreeViewItem;

            try
            {
                // The predefined query set is chosen by which of the package's two data sources
                // the node belongs to: PI nodes use piPredefinedQueries and AF nodes use
                // afPredefinedQueries.
                PredefinedQueries pq = null;
                if (item.RelationalDataSource == this.package.piDatasource)
                {
                    pq = this.package.piPredefinedQueries;
                }
                else if (item.RelationalDataSource == this.package.afDatasource)
                {
                    pq = this.package.afPredefinedQueries;
                }
                // Restrictions[0] and [1] are the node's catalog and schema (the Alter View
                // handler names them so), and item.Text is its displayed name. Together with the
                // catalog type and server name, they select the stored query.
                Query query = pq.GetQuery(item.CatalogType, item.ServerName, item.Restrictions[0], item.Restrictions[1], item.Text);

                // A null editor means none could be obtained, and the click then ends quietly
                // without a message.
                PkgQueryEditorPane queryEditor = package.GetQueryEditor(true, true, false);
                if (queryEditor == null)
                {
                    return;
                }

                // Both flags are set before the text is replaced. loading is cleared in the
                // finally block below, so it is restored even when SetQuery or Execute throws.
                queryEditor.loading = true;
                queryEditor.isPredefinedQuery = true;

                if (item.NodeType == NodeType.CustomFunction)
                {
                    // For a custom function, the tooltip object is a TransposeFunctionDefinition,
                    // whose ElementTemplateName fills the event-frame template filter in the
                    // generated script. The parameter names come from the node's Parameters
                    // folder.
                    query = GetFunctionQuery(query, GetParameters(item), NodeType.CustomFunction, (item.ToolTip as TransposeFunctionDefinition).ElementTemplateName);

                }
                else if (item.NodeType == NodeType.CustomTVFTable)
                {
                    // A custom TVF table's tooltip only gives the name of its underlying function,
                    // so that function's definition is fetched with a Procedures schema query
                    // restricted to the catalog, the schema and that name. The first row's
                    // PROCEDURE_DEFINITION text is decoded to get the element template name. An
                    // empty result makes Rows[0] throw, which the outer catch reports.
                    DataTable tvf = item.Connection.GetSchema("Procedures", new string[] { item.Restrictions[0], item.Restrictions[1], (item.ToolTip as TransposeFunctionTableDefinition).TvfName });
                    TransposeFunctionDefinition definition = TransposeFunctionDefinition.DecodeFromStringDefinition(tvf.Rows[0]["PROCEDURE_DEFINITION"].ToString());

                    query = GetFunctionQuery(query, GetParameters(item), NodeType.CustomTVFTable, definition.ElementTemplateName);
                }
                else
                {
                    // Other node types keep the predefined statement and get a header line in
                    // front of it. For a Table node on object Pump, the header reads "--******
                    // Object: Table Pump Script Date: <now> ******" followed by a blank line. The
                    // date is formatted with the current culture's default DateTime format.
                    query.Stmt = string.Format("--****** Object: {0} {1} Script Date: {2} ******\r\n\r\n", item.NodeType, query.DbObject, DateTime.Now) + query.Stmt;
                }

                
                try
                {
                    // The script runs only when SetQuery reports success. The connection is built
                    // from the explorer's current connection, not from the clicked node's, and it
                    // is matched against the package's list by ConnectionWrapper equality through
                    // Contains and IndexOf.
                    if (queryEditor.queryEditor.SetQuery(query))
                    {
                        ConnectionWrapper connectionWrapper = ConnectionWrapper.Get(ConnectionSourceType.cstObjectExplorer, package.schemaExplorerToolWindows.wpfSchemaExplorer.Connection.DataSource, package.schemaExplorerToolWindows.wpfSchemaExplorer.RelationalDataSource);
                        if (package.ConnectionList.Contains(connectionWrapper))
                        {
                            // IndexOf and the indexer hand Execute the instance stored in the list
                            // rather than the one just built for comparison.
                            queryEditor.queryEditor.Execute(package.ConnectionList[package.ConnectionList.IndexOf(connectionWrapper)]);
                        }
                        else
                        {
                            // With no matching entry in the package's list, the parameterless
                            // Execute overload is called.
                            queryEditor.queryEditor.Execute();
                        }
                    }
                }
                finally
                {
                    // isDirty is forced to false after the generated text is loaded, whether or
                    // not the run succeeded.
                    queryEditor.isDirty = false;
                    queryEditor.loading = false;
                }
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens an editor with a CREATE VIEW template for the catalog and schema of the selected
        /// Views folder. Unlike the predefined-query handler, it never executes anything; it only
        /// places the text and binds a connection, so the placeholders can be filled in by hand
        /// before running.
        /// </summary>
        private void mnCreateView_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItemClicked = e.Source as MenuItem;
            ContextMenu senderContextMenu = menuItemClicked.Parent as ContextMenu;
            TreeView queryTextBox = senderContextMenu.PlacementTarget as TreeView;
            ImageTreeViewItem item = queryTextBox.SelectedItem as ImageTreeViewItem;

            try
            {
                string nodeText = item.RawText;
                // Example: catalog Cat with schema dbo gives "CREATE VIEW [Cat].[dbo].[ <view
                // name> ]", followed by "AS" and "<query>" on the next lines. An empty or null
                // schema drops the brackets and leaves "[Cat]..[ <view name> ]", with nothing
                // between the two dots. Restrictions[2] goes into the Query as its object name.
                Query query = new Query(item.Restrictions[0], item.Restrictions[1], item.Restrictions[2], string.Format("CREATE VIEW [{0}].{1}.[ <view name> ]\r\nAS\r\n<query>", item.Restrictions[0], item.Restrictions[1] == "" || item.Restrictions[1] == null ? "" : "[" + item.Restrictions[1] + "]"));

                // This is a different flag combination from the one the execute handler passes;
                // Alter View passes the same one as here.
                PkgQueryEditorPane queryEditor = package.GetQueryEditor(true, false, true);
                if (queryEditor == null)
                {
                    return;
                }
                // loading is cleared in the finally block even if SetQuery throws. Unlike the
                // execute handler, this handler does not touch isDirty.
                queryEditor.loading = true;

                try
                {
                    // When SetQuery succeeds, only the connection is attached; the statement is
                    // not run.
                    if (queryEditor.queryEditor.SetQuery(query))
                    {
                        ConnectionWrapper connectionWrapper = ConnectionWrapper.Get(ConnectionSourceType.cstObjectExplorer, package.schemaExplorerToolWindows.wpfSchemaExplorer.Connection.DataSource, package.schemaExplorerToolWindows.wpfSchemaExplorer.RelationalDataSource);
                        if (package.ConnectionList.Contains(connectionWrapper))
                        {
                            queryEditor.queryEditor.SetConnectionWrapper(package.ConnectionList[package.ConnectionList.IndexOf(connectionWrapper)]);
                        }
                    }
                }
                finally
                {
                    queryEditor.loading = false;
                }
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens an editor with an ALTER VIEW script rebuilt from the selected view node. It uses
        /// the node's name, the columns read from its Columns folder and the body taken from its
        /// tooltip. Like Create View, it binds the matching connection but does not execute.
        /// </summary>
        private void mnAlterView_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItemClicked = e.Source as MenuItem;
            ContextMenu senderContextMenu = menuItemClicked.Parent as ContextMenu;
            TreeView queryTextBox = senderContextMenu.PlacementTarget as TreeView;
            ImageTreeViewItem item = queryTextBox.SelectedItem as ImageTreeViewItem;

            try
            {
                var dataSource = item.RelationalDataSource;
                string serverName = item.Connection.DataSource;
                string catalog = item.Restrictions[0];
                string schema = item.Restrictions[1];
                string view = item.RawText;
                // Example: catalog Cat, schema dbo and view V, with columns A and B and tooltip
                // text "SELECT A, B FROM T". This gives "ALTER VIEW [Cat].[dbo].[V]", then the
                // column block "(\n\t[A],\r\n\t[B]\r\n)\r\n", then "AS" and the tooltip text after
                // a tab. string.Format calls ToString on the tooltip, so the tooltip has to hold
                // the view's body text. A view with no Columns folder gets no column block at all.
                Query query = new Query(catalog, schema, view, string.Format("ALTER VIEW [{0}].{1}.[{2}]\r\n{3}AS\r\n\t{4}", item.Restrictions[0], item.Restrictions[1] == "" || item.Restrictions[1] == null ? "" : "[" + item.Restrictions[1] + "]", item.RawText, GetColumnsInBrackets(GetParameters(item)), item.ToolTip));

                PkgQueryEditorPane queryEditor = package.GetQueryEditor(true, false, true);
                if (queryEditor == null)
                {
                    return;
                }
                // loading is cleared in the finally block, so the editor is not left in loading
                // state if SetQuery or the connection lookup throws.
                queryEditor.loading = true;
                try
                {
                    if (queryEditor.queryEditor.SetQuery(query))
                    {
                        // As in the other handlers, the wrapper is built from the explorer's
                        // current connection and data source, and only an entry already in the
                        // package's list is attached. Otherwise the editor keeps whatever
                        // connection it had.
                        ConnectionWrapper connectionWrapper = ConnectionWrapper.Get(ConnectionSourceType.cstObjectExplorer, package.schemaExplorerToolWindows.wpfSchemaExplorer.Connection.DataSource, package.schemaExplorerToolWindows.wpfSchemaExplorer.RelationalDataSource);
                        if (package.ConnectionList.Contains(connectionWrapper))
                        {
                            queryEditor.queryEditor.SetConnectionWrapper(package.ConnectionList[package.ConnectionList.IndexOf(connectionWrapper)]);
                        }
                    }
                }
                finally
                {
                    queryEditor.loading = false;
                }
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Replaces query.Stmt with a sample statement that calls a custom function or reads a
        /// custom TVF table. The shape depends on the node type, the parameter count (1 to 4) and
        /// the name suffixes: the first name ends in ElementID, ElementVersionID or EventFrameID,
        /// then come Time, or StartTime and EndTime, then TimeStep. Functions are called through
        /// CROSS APPLY. TVF tables use INNER JOIN, with the arguments as equality conditions. Any
        /// other count or naming leaves Stmt as the predefined text, without a header.
        /// </summary>
        private Query GetFunctionQuery(Query query, string[] parameters, NodeType nodetype, string templateName)
        {
            // The template name is written inside a single-quoted literal (WHERE Name = '...'), so
            // each quote in it is doubled; for example, Pump's becomes Pump''s. A null name stays
            // null, and string.Format prints it as empty text.
            templateName = templateName == null ? null : templateName.Replace("'", "''");

            if (nodetype == NodeType.CustomFunction)
            {
                // The count of parameter names selects the case. Element rows come from
                // Asset.ElementHierarchy filtered to Path N'\', version rows come from
                // Asset.vElementHierarchy with their version columns, and event frames are the
                // first 100 of the template named by templateName. A null parameters array throws
                // here at Length, and the calling handler's catch reports it.
                switch (parameters.Length)
                {
                    case 1:
                            // EndsWith lets any name ending in the suffix match, such as ElementID
                            // or ParentElementID. ElementVersionID does not end in ElementID, so
                            // the three tests never overlap and their order does not change the
                            // result.
                            if (parameters[0].EndsWith("ElementID"))
                            {
                                // Example: catalog Cat, schema S and function F give "CROSS APPLY
                                // [Cat].[S].[F](eh.ElementID) tc". Each element whose Path is N'\'
                                // is passed to F and labeled with Path + Name. An empty schema
                                // yields "[Cat]..[F]".
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT eh.Path + eh.Name Element, tc.*\r\n" +
                                                           string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "ElementHierarchy") +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](eh.ElementID) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                           "WHERE eh.Path = N'\\'\r\n" +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                            }
                            else if (parameters[0].EndsWith("ElementVersionID"))
                            {
                                // Same shape as the ElementID case, but it reads
                                // vElementHierarchy, passes eh.ElementVersionID and also lists
                                // each row's version ID and effective time.
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT eh.Path + eh.Name Element, eh.ElementVersionID, eh.ElementVersionEffective, tc.*\r\n" +
                                                           string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "vElementHierarchy") +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](eh.ElementVersionID) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject, parameters[0]) +
                                                           "WHERE eh.Path = N'\\'\r\n" +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                            }
                            else if (parameters[0].EndsWith("EventFrameID"))
                            {
                                // For event frames, a derived table ef holds the TOP 100 rows of
                                // EventFrame whose template ID is among the IDs of templates named
                                // templateName, and each ef.ID is passed to the function. The
                                // template name also appears in a SQL comment line inside the
                                // script.
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT ef.Name EventFrame, tc.*\r\n" +
                                                           "FROM\r\n" +
                                                           "(\r\n" +
                                                           string.Format("\t-- Get first 100 event frames derived from {0} template\r\n", templateName) +
                                                           "\tSELECT TOP 100 *\r\n" +
                                                           string.Format("\tFROM [{0}].[EventFrame].[EventFrame]\r\n", query.Catalog) +
                                                           "\tWHERE EventFrameTemplateID IN \r\n" +
                                                           "\t(\r\n" +
                                                           "\t\tSELECT ID\r\n" +
                                                           string.Format("\t\tFROM [{0}].[EventFrame].[EventFrameTemplate]\r\n", query.Catalog) +
                                                           string.Format("\t\tWHERE Name = '{0}'\r\n", templateName) +
                                                           "\t)\r\n" +
                                                           ") ef\r\n" +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](ef.ID) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)\r\n";
                            }
                            break;
                    // Two names, the second ending in Time. The element cases cross-join a two-row
                    // time table built from DATE('*') and DATE('*-1h'), so each element appears
                    // once per time. The event-frame case passes each frame's own StartTime.
                    case 2:
                            if (parameters[0].EndsWith("ElementID") && parameters[1].EndsWith("Time"))
                            {
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT eh.Path + eh.Name Element, tc.*\r\n" +
                                                           string.Format("FROM (SELECT DATE('*') Time UNION SELECT DATE('*-1h')) t, [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "ElementHierarchy") +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](eh.ElementID, t.Time) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject, parameters[0]) +
                                                           "WHERE eh.Path = N'\\'\r\n" +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                            }
                            else if (parameters[0].EndsWith("ElementVersionID") && parameters[1].EndsWith("Time"))
                            {
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT eh.Path + eh.Name Element, eh.ElementVersionID, eh.ElementVersionEffective, tc.*\r\n" +
                                                           string.Format("FROM (SELECT DATE('*') Time UNION SELECT DATE('*-1h')) t, [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "vElementHierarchy") +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](eh.ElementVersionID, t.Time) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject, parameters[0]) +
                                                           "WHERE eh.Path = N'\\'\r\n" +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                            }
                            else if (parameters[0].EndsWith("EventFrameID") && parameters[1].EndsWith("Time"))
                            {
                                // Each event frame is evaluated at its own StartTime, so there is
                                // one call per frame rather than one per fixed time.
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT ef.Name EventFrame, tc.*\r\n" +
                                                           "FROM\r\n" +
                                                           "(\r\n" +
                                                           string.Format("\t-- Get first 100 event frames derived from {0} template\r\n", templateName) +
                                                           "\tSELECT TOP 100 *\r\n" +
                                                           string.Format("\tFROM [{0}].[EventFrame].[EventFrame]\r\n", query.Catalog) +
                                                           "\tWHERE EventFrameTemplateID IN \r\n" +
                                                           "\t(\r\n" +
                                                           "\t\tSELECT ID\r\n" +
                                                           string.Format("\t\tFROM [{0}].[EventFrame].[EventFrameTemplate]\r\n", query.Catalog) +
                                                           string.Format("\t\tWHERE Name = '{0}'\r\n", templateName) +
                                                           "\t)\r\n" +
                                                           ") ef\r\n" +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](ef.ID, ef.StartTime) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)\r\n";
                            }
                            break;
                    // Three names ending in an ID, StartTime and EndTime. The element cases pass
                    // the fixed window DATE('*-1h') to DATE('*') as literal arguments, and the
                    // event-frame case passes each frame's own StartTime and EndTime.
                    case 3:
                            if (parameters[0].EndsWith("ElementID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime"))
                            {
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT eh.Path + eh.Name Element, tc.*\r\n" +
                                                           string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "ElementHierarchy") +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](eh.ElementID, DATE('*-1h'), DATE('*')) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject, parameters[0]) +
                                                           "WHERE eh.Path = N'\\'\r\n" +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                            }
                            else if (parameters[0].EndsWith("ElementVersionID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime"))
                            {
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT eh.Path + eh.Name Element, eh.ElementVersionID, eh.ElementVersionEffective, tc.*\r\n" +
                                                           string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "vElementHierarchy") +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](eh.ElementVersionID, DATE('*-1h'), DATE('*')) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject, parameters[0]) +
                                                           "WHERE eh.Path = N'\\'\r\n" +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                            }
                            else if (parameters[0].EndsWith("EventFrameID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime"))
                            {
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT ef.Name EventFrame, tc.*\r\n" +
                                                           "FROM\r\n" +
                                                           "(\r\n" +
                                                           string.Format("\t-- Get first 100 event frames derived from {0} template\r\n", templateName) +
                                                           "\tSELECT TOP 100 *\r\n" +
                                                           string.Format("\tFROM [{0}].[EventFrame].[EventFrame]\r\n", query.Catalog) +
                                                           "\tWHERE EventFrameTemplateID IN \r\n" +
                                                           "\t(\r\n" +
                                                           "\t\tSELECT ID\r\n" +
                                                           string.Format("\t\tFROM [{0}].[EventFrame].[EventFrameTemplate]\r\n", query.Catalog) +
                                                           string.Format("\t\tWHERE Name = '{0}'\r\n", templateName) +
                                                           "\t)\r\n" +
                                                           ") ef\r\n" +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](ef.ID, ef.StartTime, ef.EndTime) tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)\r\n";
                            }
                            break;
                    // Four names, the last ending in TimeStep. These cases pass the same windows
                    // plus a step literal: '30m' for elements and '1h' for event frames.
                    case 4:
                            if (parameters[0].EndsWith("ElementID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime") && parameters[3].EndsWith("TimeStep"))
                            {
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT eh.Path + eh.Name Element, tc.*\r\n" +
                                                           string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "ElementHierarchy") +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](eh.ElementID, DATE('*-1h'), DATE('*'), '30m') tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject, parameters[0]) +
                                                           "WHERE eh.Path = N'\\'\r\n" +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                            }
                            else if (parameters[0].EndsWith("ElementVersionID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime") && parameters[3].EndsWith("TimeStep"))
                            {
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT eh.Path + eh.Name Element, eh.ElementVersionID, eh.ElementVersionEffective, tc.*\r\n" +
                                                           string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "vElementHierarchy") +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](eh.ElementVersionID, DATE('*-1h'), DATE('*'), '30m') tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject, parameters[0]) +
                                                           "WHERE eh.Path = N'\\'\r\n" +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                            }
                            else if (parameters[0].EndsWith("EventFrameID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime") && parameters[3].EndsWith("TimeStep"))
                            {
                                query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                           "SELECT ef.Name EventFrame, tc.*\r\n" +
                                                           "FROM\r\n" +
                                                           "(\r\n" +
                                                           string.Format("\t-- Get first 100 event frames derived from {0} template\r\n", templateName) +
                                                           "\tSELECT TOP 100 *\r\n" +
                                                           string.Format("\tFROM [{0}].[EventFrame].[EventFrame]\r\n", query.Catalog) +
                                                           "\tWHERE EventFrameTemplateID IN \r\n" +
                                                           "\t(\r\n" +
                                                           "\t\tSELECT ID\r\n" +
                                                           string.Format("\t\tFROM [{0}].[EventFrame].[EventFrameTemplate]\r\n", query.Catalog) +
                                                           string.Format("\t\tWHERE Name = '{0}'\r\n", templateName) +
                                                           "\t)\r\n" +
                                                           ") ef\r\n" +
                                                           string.Format("CROSS APPLY [{0}].{1}.[{2}](ef.ID, ef.StartTime, ef.EndTime, '1h') tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                           "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)\r\n";
                            }
                         
                            break;
                }
            }
            else if (nodetype == NodeType.CustomTVFTable)
            {
                switch (parameters.Length)
                {
                    case 1:
                        if (parameters[0].EndsWith("ElementID"))
                        {
                            // Example: catalog Cat, schema S, table T and first parameter
                            // ElementID give "INNER JOIN [Cat].[S].[T] tc" and "\tON tc.ElementID
                            // = eh.ElementID". Parameter names go into the text unbracketed,
                            // exactly as read from the tree.
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT eh.Path + eh.Name Element, tc.*\r\n" +
                                                       string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "ElementHierarchy") +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\tON tc.{0} = eh.ElementID\r\n", parameters[0]) +
                                                       "WHERE eh.Path = N'\\'\r\n" +
                                                       "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                        }
                        else if (parameters[0].EndsWith("ElementVersionID"))
                        {
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT eh.Path + eh.Name Element, eh.ElementVersionID, eh.ElementVersionEffective, tc.*" +
                                                       string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "vElementHierarchy") +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\tON tc.{0} = eh.ElementVersionID\r\n", parameters[0]) +
                                                       "WHERE eh.Path = N'\\'\r\n" +
                                                       "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                        }
                        else if (parameters[0].EndsWith("EventFrameID"))
                        {
                            // The event-frame subquery is the same as in the function cases. The
                            // join places the ID column condition on its own line after ON.
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT ef.Name EventFrame, tc.*\r\n" +
                                                       "FROM\r\n" +
                                                       "(\r\n" +
                                                       string.Format("\t-- Get first 100 event frames derived from {0} template\r\n", templateName) +
                                                       "\tSELECT TOP 100 *\r\n" +
                                                       string.Format("\tFROM [{0}].[EventFrame].[EventFrame]\r\n", query.Catalog) +
                                                       "\tWHERE EventFrameTemplateID IN \r\n" +
                                                       "\t(\r\n" +
                                                       "\t\tSELECT ID\r\n" +
                                                       string.Format("\t\tFROM [{0}].[EventFrame].[EventFrameTemplate]\r\n", query.Catalog) +
                                                       string.Format("\t\tWHERE Name = '{0}'\r\n", templateName) +
                                                       "\t)\r\n" +
                                                       ") ef\r\n" +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc ON\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\ttc.{0} = ef.ID\r\n", parameters[0]) +
                                                        "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)\r\n";
                        }
                        break;
                    case 2:
                        // The time column is restricted with IN to the two literals '*' and
                        // '*-1h', written as plain strings rather than through DATE().
                        if (parameters[0].EndsWith("ElementID") && parameters[1].EndsWith("Time"))
                        {
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT eh.Path + eh.Name Element, tc.*\r\n" +
                                                       string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "ElementHierarchy") +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\tON tc.{0} = eh.ElementID\r\n", parameters[0]) +
                                                       string.Format("WHERE eh.Path = N'\\' AND tc.{0} IN ('*', '*-1h')\r\n", parameters[1]) +
                                                       "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                        }
                        else if (parameters[0].EndsWith("ElementVersionID") && parameters[1].EndsWith("Time"))
                        {
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT eh.Path + eh.Name Element, eh.ElementVersionID, eh.ElementVersionEffective, tc.*\r\n" +
                                                       string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "vElementHierarchy") +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\t ON tc.{0} = eh.ElementVersionID\r\n", parameters[0]) +
                                                       string.Format("WHERE eh.Path = N'\\' AND tc.{0} IN ('*', '*-1h')\r\n", parameters[1]) +
                                                       "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                        }
                        else if (parameters[0].EndsWith("EventFrameID") && parameters[1].EndsWith("Time"))
                        {
                            // Event frames are matched on both ID and StartTime, so tc rows are
                            // kept only where the time column equals the frame's start.
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT ef.Name EventFrame, tc.*\r\n" +
                                                       "FROM\r\n" +
                                                       "(\r\n" +
                                                       string.Format("\t-- Get first 100 event frames derived from {0} template\r\n", templateName) +
                                                       "\tSELECT TOP 100 *\r\n" +
                                                       string.Format("\tFROM [{0}].[EventFrame].[EventFrame]\r\n", query.Catalog) +
                                                       "\tWHERE EventFrameTemplateID IN \r\n" +
                                                       "\t(\r\n" +
                                                       "\t\tSELECT ID\r\n" +
                                                       string.Format("\t\tFROM [{0}].[EventFrame].[EventFrameTemplate]\r\n", query.Catalog) +
                                                       string.Format("\t\tWHERE Name = '{0}'\r\n", templateName) +
                                                       "\t)\r\n" +
                                                       ") ef\r\n" +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc ON\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\ttc.{0} = ef.ID AND tc.{1} = ef.StartTime\r\n", parameters[0], parameters[1]) +
                                                        "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)\r\n";
                        }
                        break;
                    case 3:
                        // The start and end columns are set to DATE('*-1h') and DATE('*'), giving
                        // the same one-hour window that the function case passes as arguments.
                        if (parameters[0].EndsWith("ElementID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime"))
                        {
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT eh.Path + eh.Name Element, tc.*\r\n" +
                                                       string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "ElementHierarchy") +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\tON tc.{0} = eh.ElementID\r\n", parameters[0]) +
                                                       string.Format("WHERE eh.Path = N'\\' AND tc.{0} = DATE('*-1h') AND tc.{1} = DATE('*')", parameters[1], parameters[2]) +
                                                       "\r\nOPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                        }
                        else if (parameters[0].EndsWith("ElementVersionID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime"))
                        {
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT eh.Path + eh.Name Element, eh.ElementVersionID, eh.ElementVersionEffective, tc.*\r\n" +
                                                       string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "vElementHierarchy") +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\t ON tc.{0} = eh.ElementVersionID\r\n", parameters[0]) +
                                                       string.Format("WHERE eh.Path = N'\\' AND tc.{0} = DATE('*-1h') AND tc.{1} = DATE('*')", parameters[1], parameters[2]) +
                                                       "\r\nOPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                        }
                        else if (parameters[0].EndsWith("EventFrameID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime"))
                        {
                            // Event frames are joined on three columns at once, so only tc rows
                            // whose argument columns equal an event frame's ID, StartTime and
                            // EndTime are returned.
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT ef.Name EventFrame, tc.*\r\n" +
                                                       "FROM\r\n" +
                                                       "(\r\n" +
                                                       string.Format("\t-- Get first 100 event frames derived from {0} template\r\n", templateName) +
                                                       "\tSELECT TOP 100 *\r\n" +
                                                       string.Format("\tFROM [{0}].[EventFrame].[EventFrame]\r\n", query.Catalog) +
                                                       "\tWHERE EventFrameTemplateID IN \r\n" +
                                                       "\t(\r\n" +
                                                       "\t\tSELECT ID\r\n" +
                                                       string.Format("\t\tFROM [{0}].[EventFrame].[EventFrameTemplate]\r\n", query.Catalog) +
                                                       string.Format("\t\tWHERE Name = '{0}'\r\n", templateName) +
                                                       "\t)\r\n" +
                                                       ") ef\r\n" +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc ON\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\ttc.{0} = ef.ID AND \r\n", parameters[0]) +
                                                       string.Format("\ttc.{0} = ef.StartTime AND\r\n", parameters[1]) +
                                                       string.Format("\ttc.{0} = ef.EndTime\r\n", parameters[2]) +
                                                        "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)\r\n";
                        }
                        break;
                    case 4:
                        // Adds the step column condition: '30m' for elements and, in the
                        // event-frame case below, '1h', matching the function cases.
                        if (parameters[0].EndsWith("ElementID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime") && parameters[3].EndsWith("TimeStep"))
                        {
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT eh.Path + eh.Name Element, tc.*\r\n" +
                                                       string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "ElementHierarchy") +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\tON tc.{0} = eh.ElementID\r\n", parameters[0]) +
                                                       string.Format("WHERE eh.Path = N'\\' AND tc.{0} = DATE('*-1h') AND tc.{1} = DATE('*') AND tc.{2} = '30m'", parameters[1], parameters[2], parameters[3]) +
                                                       "\r\nOPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                        }
                        else if (parameters[0].EndsWith("ElementVersionID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime") && parameters[3].EndsWith("TimeStep"))
                        {
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT eh.Path + eh.Name Element, eh.ElementVersionID, eh.ElementVersionEffective, tc.*\r\n" +
                                                       string.Format("FROM [{0}].[{1}].[{2}] eh\r\n", query.Catalog, "Asset", "vElementHierarchy") +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\t ON tc.{0} = eh.ElementVersionID\r\n", parameters[0]) +
                                                       string.Format("WHERE eh.Path = N'\\' AND tc.{0} = DATE('*-1h') AND tc.{1} = DATE('*') AND tc.{2} = '30m'", parameters[1], parameters[2], parameters[3]) +
                                                       "\r\nOPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)";
                        }
                        else if (parameters[0].EndsWith("EventFrameID") && parameters[1].EndsWith("StartTime") && parameters[2].EndsWith("EndTime") && parameters[3].EndsWith("TimeStep"))
                        {
                            query.Stmt = string.Format("--****** Object: Custom Function {0} Script Date: {1} ******\r\n\r\n", query.DbObject, DateTime.Now) +
                                                       "SELECT ef.Name EventFrame, tc.*\r\n" +
                                                       "FROM\r\n" +
                                                       "(\r\n" +
                                                       string.Format("\t-- Get first 100 event frames derived from {0} template\r\n", templateName) +
                                                       "\tSELECT TOP 100 *\r\n" +
                                                       string.Format("\tFROM [{0}].[EventFrame].[EventFrame]\r\n", query.Catalog) +
                                                       "\tWHERE EventFrameTemplateID IN \r\n" +
                                                       "\t(\r\n" +
                                                       "\t\tSELECT ID\r\n" +
                                                       string.Format("\t\tFROM [{0}].[EventFrame].[EventFrameTemplate]\r\n", query.Catalog) +
                                                       string.Format("\t\tWHERE Name = '{0}'\r\n", templateName) +
                                                       "\t)\r\n" +
                                                       ") ef\r\n" +
                                                       string.Format("INNER JOIN [{0}].{1}.[{2}] tc ON\r\n", query.Catalog, query.Schema == "" || query.Schema == null ? "" : "[" + query.Schema + "]", query.DbObject) +
                                                       string.Format("\ttc.{0} = ef.ID AND \r\n", parameters[0]) +
                                                       string.Format("\ttc.{0} = ef.StartTime AND\r\n", parameters[1]) +
                                                       string.Format("\ttc.{0} = ef.EndTime AND\r\n", parameters[2]) +
                                                       string.Format("\ttc.{0} = '1h'\r\n", parameters[3]) +
                                                        "OPTION (FORCE ORDER, IGNORE ERRORS, EMBED ERRORS)\r\n";
                        }
                        break;
                }
            }
            

            // Returns the same Query instance that was passed in, with Stmt changed in place.
            // Callers assign it back, but any other reference to that object sees the change too.
            return query;
        }

        /// <summary>
        /// Collects child names from the node's first matching folder, in tree order, reading
        /// whatever children item.Items holds at the time of the call. For a custom TVF table, it
        /// keeps only the Parameter, TVFTableArgumentKey and TVFTableArgument entries of the
        /// Columns folder, or returns an empty array if that folder is missing. For a custom
        /// function or view, it takes every child of Parameters or Columns, or returns null if the
        /// folder is missing. Any other node type returns null.
        /// </summary>
        private string[] GetParameters(ImageTreeViewItem item)
        {
            string[] parameters = null;

            if (item.NodeType == NodeType.CustomTVFTable)
            {
                ImageTreeViewItem itemParams = null;
                System.Collections.ArrayList arrlParams = new System.Collections.ArrayList();

                for (int i = 0; i < item.Items.Count; i++)
                {
                    if ((item.Items[i] as ImageTreeViewItem).NodeType == NodeType.Columns)
                    {
                        itemParams = (item.Items[i] as ImageTreeViewItem);
                        for (int j = 0; j < itemParams.Items.Count; j++)
                        {
                            if ((itemParams.Items[j] as ImageTreeViewItem).NodeType == NodeType.Parameter ||
                                (itemParams.Items[j] as ImageTreeViewItem).NodeType == NodeType.TVFTableArgumentKey ||
                                (itemParams.Items[j] as ImageTreeViewItem).NodeType == NodeType.TVFTableArgument)
                            {
                                arrlParams.Add((itemParams.Items[j] as ImageTreeViewItem).RawText);
                            }
                        }
                        // Only the first Columns folder is read, because the break stops the
                        // search once it is found.
                        break;
                    }
                }

                // ArrayList.ToArray(Type) returns an Array whose runtime type is string[], so the
                // cast succeeds. Example: children Value, a plain column, and ElementID, an
                // argument key, give just {"ElementID"}.
                return (string[])arrlParams.ToArray(typeof(string));
            }
            else if (item.NodeType == NodeType.CustomFunction)
            {
                ImageTreeViewItem itemParams = null;

                for (int i = 0; i < item.Items.Count; i++)
                {
                    if ((item.Items[i] as ImageTreeViewItem).NodeType == NodeType.Parameters)
                    {
                        itemParams = (item.Items[i] as ImageTreeViewItem);
                        // The array is sized to the folder's child count, so every child, whatever
                        // its node type, contributes its RawText.
                        parameters = new string[itemParams.Items.Count];
                        for (int j = 0; j < itemParams.Items.Count; j++)
                        {
                            parameters[j] = (itemParams.Items[j] as ImageTreeViewItem).RawText;
                        }
                        break;
                    }
                }

                return parameters;
            }
            else if (item.NodeType == NodeType.View)
            {
                ImageTreeViewItem itemColumns = null;

                for (int i = 0; i < item.Items.Count; i++)
                {
                    if ((item.Items[i] as ImageTreeViewItem).NodeType == NodeType.Columns)
                    {
                        itemColumns = (item.Items[i] as ImageTreeViewItem);
                        parameters = new string[itemColumns.Items.Count];
                        for (int j = 0; j < itemColumns.Items.Count; j++)
                        {
                            parameters[j] = (itemColumns.Items[j] as ImageTreeViewItem).RawText;
                        }
                        break;
                    }
                }

                return parameters;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Turns column names into a bracketed list for ALTER VIEW. Each name is appended as
        /// ",\r\n\t[name]", and then Remove(0, 2) strips the leading comma and carriage return, so
        /// the first entry follows a bare line feed. Example: {"A", "B"} builds
        /// ",\r\n\t[A],\r\n\t[B]" and returns "(\n\t[A],\r\n\t[B]\r\n)\r\n". Null and empty arrays
        /// both return "", so the caller's text goes straight to AS.
        /// </summary>
        private string GetColumnsInBrackets(string[] Columns)
        {
            string parameters = "";

            if (Columns != null)
            {
                if (Columns.Length > 0)
                {
                    for (int i = 0; i < Columns.Length; i++)
                    {
                        parameters = parameters + ",\r\n\t[" + Columns[i] + "]";
                    }

                    parameters = "(" + parameters.Remove(0, 2) + "\r\n)\r\n";
                }
                else
                {
                    parameters = "";
                }
            }
            else
            {
                parameters = "";
            }

            return parameters;

        }

        /// <summary>
        /// Opens the file that the explorer now names through the IDE automation object's
        /// ItemOperations.OpenFile, passing Guid.Empty in braced "B" format as the view kind
        /// argument. DTE is fetched through the pane's GetService on each event.
        /// </summary>
        private void wpfSchemaExplorer_FileNameChanged(object sender, RoutedEventArgs e)
        {
            DTE dte = GetService(typeof(DTE)) as DTE;
            dte.ItemOperations.OpenFile(this.wpfSchemaExplorer.FileName, Guid.Empty.ToString("B"));
        }
    }
}
