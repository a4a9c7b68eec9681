/*
 * Registers and runs a Visual Studio package that hosts SQL query editor and query builder
 * documents, a schema explorer tool window and a relational searches tool window. The constructor
 * loads the saved predefined query sets and links each one to its data source before Visual Studio
 * sites the package. Initialize then registers the editor factory and menu commands and subscribes
 * to running-document-table and shell-property events. Most menu handlers find the active query
 * pane through GetQueryEditor or GetQueryBuilder and forward the command to it. Document-window
 * events copy the active editor's connection status into connectionStatus and enableCommand, and
 * SetDynamicCommand turns that shared state into menu enabled, visible and checked flags.
 */
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;

using Microsoft.VisualStudio.TextManager.Interop;

using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell.Settings;
using OSIsoft.Sql;

using OSIsoft.Sql.Ui;


namespace OSIsoft.PISQLPackage
{
    // These registration attributes list the tool windows, the editor factory for ".sql" and
    // ".qbr" files, the option pages, the key-binding table and the menu resource. They also make
    // the package load automatically when no solution is open.
    [ProvideToolWindow(typeof(RelationalSearchesToolWindow), Style = Microsoft.VisualStudio.Shell.VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Left)]

    [ProvideEditorExtension(typeof(OSIsoft.PISQLPackage.EditorFactory), ".sql", 50, ProjectGuid = "{A2FE74E1-B743-11d0-AE1A-00A0C90FFFC3}", TemplateDir = ".\\Templates\\ProjectItems", NameResourceID = 105, DefaultName = "PISQLPackage")]
    [ProvideAutoLoad(UIContextGuids80.NoSolution)]

    [ProvideKeyBindingTable("8bfcf07d-4aca-46dc-91ad-d57788b50f39", 102)]

    [ProvideToolWindow(typeof(OSIsoft.PISQLPackage.SchemaExplorerToolWindow), Style = Microsoft.VisualStudio.Shell.VsDockStyle.Tabbed, Orientation = ToolWindowOrientation.Left)]
    [ProvideOptionPage(typeof(OSIsoft.PISQLPackage.FontOptions), "Environment", "Fonts", 116, 115, true)]
    [ProvideOptionPage(typeof(OSIsoft.PISQLPackage.QueryOptions), "Query", "General", 117, 114, true)]
    [Guid("f09f3069-b131-4b77-9a47-7ee0af8ef81f")]
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [ProvideEditorExtension(typeof(OSIsoft.PISQLPackage.EditorFactory), ".qbr", 50, ProjectGuid = "{A2FE74E1-B743-11d0-AE1A-00A0C90FFFC3}", TemplateDir = ".\\Templates\\ProjectItems", NameResourceID = 205, DefaultName = "PISQLPackage")]
    [ProvideEditorLogicalView(typeof(OSIsoft.PISQLPackage.EditorFactory), "{7651a703-06e5-11d1-8ebd-00a0c90f26ea}")]
    [InstalledProductRegistration("PI SQL Commander", "PI SQL Commander", "f09f3069-b131-4b77-9a47-7ee0af8ef81f")]
    [ProvideMenuResource(1000, 1)]

    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\10.0")]
    [ProvideLoadKey("Standard", "2.0", "PISQLPackage", "OSIsoft", 108)]
    public sealed class PISQLPackagePackage : Package, IVsPackage, IVsRunningDocTableEvents, IVsShellPropertyEvents
    {
        // Cookie returned by AdviseRunningDocTableEvents in GetIVsRunningDocumentTable; it
        // identifies this package's subscription to running-document-table events.
        internal uint dwCookie = 0;

        // Cookie from AdviseShellPropertyChanges in Initialize. OnShellPropertyChange passes it to
        // the unadvise call and then resets it to 0.
        private uint _EventSinkCookie;
        // Connection state of the active query editor, copied in OnBeforeDocumentWindowShow;
        // SetDynamicCommand reads it to decide which commands are enabled.
        internal ConnectionStatus connectionStatus = ConnectionStatus.csInitial;

        // True while the active document is a query editor or query builder; when false,
        // SetDynamicCommand disables every dynamic command.
        internal bool enableCommand = false;


        // Toggled by each ExecuteTest call; AsynchronousTest keeps looping while it is true.
        private bool bTest = false;
        internal delegate void DelegateAsynchronousTest();

        // Command objects kept as fields so SetDynamicCommand and HighlightResultType can change
        // their Enabled, Visible and Checked flags after Initialize creates them.
        public MenuCommand menuExecute;
        public MenuCommand menuExecuteTest;
        public MenuCommand menuCancelExecution;
        public MenuCommand menuResultToText;
        public MenuCommand menuResultToGrid;
        public MenuCommand menuResultToFile;

        public MenuCommand menuConnectToAF;
        public MenuCommand menuConnectToPI;
        public MenuCommand menuReconnectToAF;
        public MenuCommand menuReconnectToPI;
        public MenuCommand menuAddConnection;

        public MenuCommand menuOpenHelpFile;

        // Shell service used to subscribe to shell property changes, which OnShellPropertyChange
        // relies on to finish setup.
        public IVsShell shellService;


        // Non-zero only after a component is registered with the OLE component manager; Dispose
        // revokes that component only when this is non-zero.
        private uint m_componentID = 0;

        // Schema explorer tool window whose explorer receives font updates and supplies the
        // connection that ShowQueryBuilder passes on. This class only reads it.
        internal SchemaExplorerToolWindow schemaExplorerToolWindows;
        // Reference to this instance, set in the constructor; ShowQueryBuilder reaches the schema
        // explorer through it.
        internal PISQLPackagePackage piSqlPackagePackage = null;

        private bool zombie = true;

        // Predefined query sets for the two data sources. Each keeps an empty PredefinedQueries
        // when loading from its XML storage throws.
        internal PredefinedQueries piPredefinedQueries = null;
        private XmlPIPredefinedQueryStorage xmlPIPredefinedQueryStorage = null;
        internal PredefinedQueries afPredefinedQueries = null;
        private XmlAFPredefinedQueryStorage xmlAFPredefinedQueryStorage = null;

        // Maps each data source to its predefined query set; the constructor fills it once per
        // data source.
        internal Dictionary<IRelationalDataSource, PredefinedQueries> DataSourcePredefineQueries = new Dictionary<IRelationalDataSource, PredefinedQueries>();

        // Connections shared between windows. ShowQueryBuilder looks up an equal wrapper here so
        // that the new builder reuses the stored instance.
        internal List<ConnectionWrapper> ConnectionList = new List<ConnectionWrapper>();







        internal IRelationalDataSource afDatasource;


        internal IRelationalDataSource piDatasource;

        internal global::OSIsoft.Sql.RelationalSearches.SearchFactory searchFactory;




        /// <summary>Default constructor of the package.</summary>
        /// 
        public PISQLPackagePackage()
        {

            // An outer try catches failures in data source or search factory creation, so the
            // package constructor shows a message box instead of throwing while Visual Studio
            // creates the package.
            try
            {
                piSqlPackagePackage = this; // Inside this method you can place any initialization code that does not require 
                // any Visual Studio service because at this point the package object is created but 
                // not sited yet inside Visual Studio environment. The place to do all the other 
                // initialization is the Initialize method.

                // Read in the previous saved Built-In queries 

                try
                {
                    // The empty set is assigned before Load, so if Load throws,
                    // afPredefinedQueries stays a usable empty collection rather than null, and
                    // the error is only shown.
                    afPredefinedQueries = new PredefinedQueries();
                    xmlAFPredefinedQueryStorage = new global::OSIsoft.Sql.XmlAFPredefinedQueryStorage();
                    afPredefinedQueries = xmlAFPredefinedQueryStorage.Load();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                try
                {
                    // Same fallback as the AF block: a failed Load leaves piPredefinedQueries as a
                    // fresh empty set.
                    piPredefinedQueries = new PredefinedQueries();
                    xmlPIPredefinedQueryStorage = new global::OSIsoft.Sql.XmlPIPredefinedQueryStorage();
                    piPredefinedQueries = xmlPIPredefinedQueryStorage.Load();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The data sources must exist before the dictionary is filled, because they are
                // its keys; each is added once, so Add cannot hit a duplicate key here.
                afDatasource = new global::OSIsoft.Sql.AfDatasource();
                piDatasource = new PiDatasource();

                if (afDatasource != null)
                {
                    DataSourcePredefineQueries.Add(afDatasource, afPredefinedQueries);
                }

                if (piDatasource != null)
                {
                    DataSourcePredefineQueries.Add(piDatasource, piPredefinedQueries);
                }

                // Search factory used by the relational searches tooling; created once per package
                // instance.
                searchFactory = new global::OSIsoft.Sql.PIRelationalSearches.PISearchFactory();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

 
        // Fetches the registered font option page from the package each time it is read.
        // FontOptionsChanged reads it repeatedly to get the current font values.
        public FontOptions FontOptions
        {
            get
            {
                FontOptions fontOptions = (FontOptions)GetDialogPage(typeof(FontOptions));
                return fontOptions;
            }
        }

        // Fetches the registered query option page, whose output type, default location and
        // command timeout QueryOptionsChanged pushes to open editors.
        public QueryOptions QueryOptions
        {
            get
            {
                QueryOptions queryOptions = (QueryOptions)GetDialogPage(typeof(QueryOptions));
                return queryOptions;
            }
        }

        // Applies the current font options everywhere: first to the schema explorer, if it has
        // been created, and then to every open query editor document.
        public void FontOptionsChanged()
        {
            if (schemaExplorerToolWindows != null && schemaExplorerToolWindows.wpfSchemaExplorer != null)
                schemaExplorerToolWindows.wpfSchemaExplorer.SetFontOption(FontOptions.ObjectExplorerFont);

            // Walks all document window frames rather than only the active one, so every open
            // query editor picks up the new fonts at once.
            IVsUIShell uiShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
            IEnumWindowFrames enumFrames;
            ErrorHandler.ThrowOnFailure(uiShell.GetDocumentWindowEnum(out enumFrames));
            IVsWindowFrame[] frames = new IVsWindowFrame[1];
            uint fetched;
            // Next returns 0 while it still delivers a frame; fetched drops below 1 when the
            // enumeration is exhausted, which ends the loop.
            while (enumFrames.Next(1, frames, out fetched) == 0 && fetched == 1)
            {
                IVsWindowFrame frame = frames[0];
                object o;
                frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out o);
                // Frames that hold other document types, such as query builder panes, are skipped;
                // only query editor panes take the three font settings.
                if (o is PkgQueryEditorPane)
                {
                    PkgQueryEditorPane pkgEditorPane = o as PkgQueryEditorPane;

                    if (pkgEditorPane != null)
                    {
                        pkgEditorPane.queryEditor.SetFontOptions(FontOptions.QueryEditorFont, FontOptions.GridResultFont, FontOptions.TextResultFont);

                    }

                }
            }

        }




        // Pushes the query option page's output type, default location and command timeout into
        // every open query editor. It enumerates document frames the same way FontOptionsChanged
        // does.
        internal void QueryOptionsChanged()
        {
            IVsUIShell uiShell = GetService(typeof(SVsUIShell)) as IVsUIShell;
            IEnumWindowFrames enumFrames;
            ErrorHandler.ThrowOnFailure(uiShell.GetDocumentWindowEnum(out enumFrames));
            IVsWindowFrame[] frames = new IVsWindowFrame[1];
            uint fetched;
            while (enumFrames.Next(1, frames, out fetched) == 0 && fetched == 1)
            {
                IVsWindowFrame frame = frames[0];
                object o;
                frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out o);
                if (o is PkgQueryEditorPane)
                {
                    PkgQueryEditorPane pkgEditorPane = o as PkgQueryEditorPane;

                    if (pkgEditorPane != null)
                    {
                        pkgEditorPane.queryEditor.SetQueryOptions(QueryOptions.OutputType, QueryOptions.DefaultLocation, QueryOptions.CommandTimeout);

                    }

                }
            }
        }


        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation


        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {

            // The base initialization must run first so that the service lookups below return the
            // package's services.
            base.Initialize();

            // The editor factory receives this package, which gives the editor panes access to the
            // shared state and commands defined here.
            RegisterEditorFactory(new EditorFactory(this));

            // Every command is registered only when the menu command service is available; without
            // it, no menus, no document events and no shell events are set up.
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (null != mcs)
            {

                // Create the command for the tool window
                CommandID toolwndCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 257);
                // The schema explorer, searches window, new query and new query builder commands
                // stay enabled at all times; the commands registered later depend on the active
                // document.
                OleMenuCommand menuToolWin = new OleMenuCommand(ShowSchemaExplorer, toolwndCommandID);
                mcs.AddCommand(menuToolWin);

                CommandID searchesWindowCommandID = new CommandID(
                    GuidList.guidPISQLPackageCmdSet,
                    259);
                MenuCommand searchesWindowCommand = new MenuCommand(
                    ShowRelationalSearchesExplorer, searchesWindowCommandID);
                mcs.AddCommand(searchesWindowCommand);

                // Create the command for the new query menu item.
                CommandID newQueryCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 258);
                MenuCommand menuNewQuery = new OleMenuCommand(ShowQueryEditor, newQueryCommandID);
                mcs.AddCommand(menuNewQuery);

                CommandID newQBRCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 260);
                MenuCommand menuNewQBR = new OleMenuCommand(ShowQueryBuilder, newQBRCommandID);
                mcs.AddCommand(menuNewQBR);


                // Connect and reconnect commands start disabled and hidden. SetDynamicCommand
                // shows either the connect pair or the reconnect pair once a query document
                // becomes active.
                CommandID connectToAFID = new CommandID(GuidList.guidPISQLPackageCmdSet, 275);
                menuConnectToAF = new OleMenuCommand(ConnectToAF, connectToAFID);
                mcs.AddCommand(menuConnectToAF);
                menuConnectToAF.Enabled = false;
                menuConnectToAF.Visible = false;

                CommandID connectToPIID = new CommandID(GuidList.guidPISQLPackageCmdSet, 276);
                menuConnectToPI = new OleMenuCommand(ConnectToPI, connectToPIID);
                mcs.AddCommand(menuConnectToPI);
                menuConnectToPI.Enabled = false;
                menuConnectToPI.Visible = false;


                CommandID reconnectToAFID = new CommandID(GuidList.guidPISQLPackageCmdSet, 277);
                menuReconnectToAF = new OleMenuCommand(ReconnectToAF, reconnectToAFID);
                mcs.AddCommand(menuReconnectToAF);
                menuReconnectToAF.Enabled = false;
                menuReconnectToAF.Visible = false;

                CommandID reconnectToPIID = new CommandID(GuidList.guidPISQLPackageCmdSet, 278);
                menuReconnectToPI = new OleMenuCommand(ReconnectToPI, reconnectToPIID);
                mcs.AddCommand(menuReconnectToPI);
                menuReconnectToPI.Enabled = false;
                menuReconnectToPI.Visible = false;


                // Execute and cancel start disabled until OnBeforeDocumentWindowShow reports an
                // active query document.
                CommandID executeCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 289);
                menuExecute = new OleMenuCommand(Execute, executeCommandID);
                mcs.AddCommand(menuExecute);
                menuExecute.Enabled = false;

                CommandID cancelExecutionCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 290);
                menuCancelExecution = new OleMenuCommand(CancelExecution, cancelExecutionCommandID);
                mcs.AddCommand(menuCancelExecution);
                menuCancelExecution.Enabled = false;


                CommandID resultToTextCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 307);
                menuResultToText = new OleMenuCommand(ResultToText, resultToTextCommandID);
                mcs.AddCommand(menuResultToText);
                menuResultToText.Enabled = false;

                CommandID resultToGridCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 308);
                menuResultToGrid = new OleMenuCommand(ResultToGrid, resultToGridCommandID);
                mcs.AddCommand(menuResultToGrid);
                menuResultToGrid.Enabled = false;
                // Grid output is checked by default; HighlightResultType later moves the check
                // mark to match the active editor's ResultType.
                menuResultToGrid.Checked = true;

                CommandID resultToFileCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 309);
                menuResultToFile = new OleMenuCommand(ResultToFile, resultToFileCommandID);
                mcs.AddCommand(menuResultToFile);
                menuResultToFile.Enabled = false;

                // Help and compendium commands are plain MenuCommands with no dynamic state, so
                // they are always available.
                CommandID openUserGuideCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 369);
                MenuCommand menuOpenUserGuide = new MenuCommand(OpenHelpFile, openUserGuideCommandID);
                mcs.AddCommand(menuOpenUserGuide);

                CommandID openCompendiumCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, 385);
                MenuCommand menuOpenCompendium = new MenuCommand(OpenCompendium, openCompendiumCommandID);
                mcs.AddCommand(menuOpenCompendium);

                CommandID executeTestCommandID = new CommandID(GuidList.guidPISQLPackageCmdSet, (int)PkgCmdIDList.cmdidExecuteTest);
                menuExecuteTest = new OleMenuCommand(ExecuteTest, executeTestCommandID);
                ((OleMenuCommand)menuExecuteTest).BeforeQueryStatus += queryMenuItem_BeforeQueryStatus;
                mcs.AddCommand(menuExecuteTest);

                // Subscribes to document events; OnBeforeDocumentWindowShow and
                // OnAfterDocumentWindowHide keep the dynamic commands in step with the active
                // window.
                GetIVsRunningDocumentTable();

                // The shell property subscription lets OnShellPropertyChange finish wiring the
                // option pages once the shell leaves its zombie state.
                shellService = GetService(typeof(SVsShell)) as IVsShell;
                if (shellService != null)
                { ErrorHandler.ThrowOnFailure(shellService.AdviseShellPropertyChanges(this, out _EventSinkCookie)); }

            }
        }

        protected override void Dispose(bool disposing)
        {
            // Resetting m_componentID to 0 after revoking means a second Dispose call skips the
            // revoke.
            if (m_componentID != 0)
            {
                IOleComponentManager mgr = this.GetService(typeof(SOleComponentManager)) as IOleComponentManager;
                if (mgr != null)
                {
                    mgr.FRevokeComponent(m_componentID);
                }
                m_componentID = 0;
            }
            base.Dispose(disposing);

        }

        // Shows the test command only while the active document is a query editor; with any other
        // active document, or none, it is hidden.
        private void queryMenuItem_BeforeQueryStatus(object sender, EventArgs e)
        {
            OleMenuCommand menuCommand = sender as OleMenuCommand;
            menuCommand.Visible = (GetQueryEditor(false,false,false) == null) ? false : true;
        }

        // Opens the help file under the folder named by the PIHOME environment variable. If that
        // variable is unset, the concatenation treats it as empty and the path becomes a rooted
        // "\Help\..." path.
        internal void OpenHelpFile(object sender, EventArgs e)
        {
            string helpurl = System.Environment.GetEnvironmentVariable("PIHOME") + "\\Help\\PISQLCommander.chm";
            int retry = 1;
            try
            {
                System.Diagnostics.Process.Start(helpurl);

                retry = 0;
            }
            catch
            {
                // Reached only when the first Process.Start throws; it then retries with a path
                // three levels above the current directory. An exception from this second attempt
                // is not caught.
                if (retry == 1)
                    System.Diagnostics.Process.Start(System.IO.Directory.GetCurrentDirectory() + "\\..\\..\\..\\Help\\PISQLCommander.chm");
            }

        }





        // Opens, or creates on first use, the single schema explorer tool window and brings it to
        // the front; it throws NotSupportedException if no window or frame can be obtained.
        internal void ShowSchemaExplorer(object sender, EventArgs e)
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = this.FindToolWindow(typeof(SchemaExplorerToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new NotSupportedException(Resources.CanNotCreateWindow);
            }

            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
        }

        // Same pattern as ShowSchemaExplorer, applied to the relational searches tool window.
        internal void ShowRelationalSearchesExplorer(object sender, EventArgs e)
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ToolWindowPane window = this.FindToolWindow(typeof(RelationalSearchesToolWindow), 0, true);
            if ((null == window) || (null == window.Frame))
            {
                throw new NotSupportedException(Resources.CanNotCreateWindow);
            }

            IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
            ErrorHandler.ThrowOnFailure(windowFrame.Show());
        }



        // Opens a new query document from the query template through the DTE; the editor factory
        // supplies the pane.
        private void ShowQueryEditor(object sender, EventArgs e)
        {

            EnvDTE.DTE DTE = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

            string ditNewDocumentGuid5 = "{7651A703-06E5-11D1-8EBD-00A0C90F26EA}";
            DTE.ItemOperations.NewFile(@"PI SQL Query\PI SQL Query", string.Empty, ditNewDocumentGuid5);
        }

        // Opens a new query builder document and, when possible, hands it the connection currently
        // selected in the schema explorer.
        private void ShowQueryBuilder(object sender, EventArgs e)
        {

            EnvDTE.DTE DTE = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

            string ditNewDocumentGuid5 = "{7651A703-06E5-11D1-8EBD-00A0C90F26EA}";

            EnvDTE.Window newWindow = DTE.ItemOperations.NewFile(@"PI SQL Query\PI SQL Query Builder", string.Empty, ditNewDocumentGuid5);

            if (newWindow.Object is PkgQueryBuilderPane)
            {
                if (piSqlPackagePackage.schemaExplorerToolWindows != null)
                {
                    PkgQueryBuilderPane pkgQueryBuilderEditor = newWindow.Object as PkgQueryBuilderPane;
                    WpfSchemaExplorer explorer = piSqlPackagePackage.schemaExplorerToolWindows.wpfSchemaExplorer;
                    // Builds a lookup key from the explorer's data source; it stays null when the
                    // explorer has no connection, and then no wrapper is passed.
                    ConnectionWrapper connectionWrapper = explorer.Connection == null ? null : ConnectionWrapper.Get(ConnectionSourceType.cstObjectExplorer, explorer.Connection.DataSource, explorer.RelationalDataSource);
                    if (connectionWrapper != null && ConnectionList.Contains(connectionWrapper))
                    {
                        // IndexOf uses the same equality as Contains, so the builder receives the
                        // stored ConnectionWrapper instance from ConnectionList rather than the
                        // freshly built key.
                        pkgQueryBuilderEditor.pkgQueryBuilderEditor.QueryBuilder.SetConnectionWrapper(ConnectionList[ConnectionList.IndexOf(connectionWrapper)]);
                    }

                };

            }
        }


        // Connects the active query editor to the AF data source; it does nothing when the active
        // document is not a query editor.
        private void ConnectToAF(object sender, EventArgs e)
        {
            PkgQueryEditorPane pkgQueryEditor = GetQueryEditor(false,false,false);

            if (pkgQueryEditor != null)
            {
                pkgQueryEditor.queryEditor.Connect(afDatasource);

            }

        }

        private void ConnectToPI(object sender, EventArgs e)
        {
            PkgQueryEditorPane pkgQueryEditor = GetQueryEditor(false, false, false);

            if (pkgQueryEditor != null)
            {
                pkgQueryEditor.queryEditor.Connect(piDatasource);

            }
        }


        // Reconnecting performs the same Connect call as the first connection; only the menu that
        // triggers it differs, as chosen by SetDynamicCommand.
        private void ReconnectToAF(object sender, EventArgs e)
        {
            PkgQueryEditorPane pkgQueryEditor = GetQueryEditor(false, false, false);

            if (pkgQueryEditor != null)
            {
                pkgQueryEditor.queryEditor.Connect(afDatasource);

            }

        }

        private void ReconnectToPI(object sender, EventArgs e)
        {
            PkgQueryEditorPane pkgQueryEditor = GetQueryEditor(false, false, false);

            if (pkgQueryEditor != null)
            {
                pkgQueryEditor.queryEditor.Connect(piDatasource);

            }
        }




        // At most one branch runs, because the active window's object is either a query editor
        // pane or a query builder pane, never both.
        private void Execute(object sender, EventArgs e)
        {

            PkgQueryEditorPane textEditor;
            if ((textEditor = GetQueryEditor(false, false, false)) != null)
            {
                textEditor.queryEditor.Execute();
            }
            PkgQueryBuilderPane queryBuilderEditor;
            if ((queryBuilderEditor = GetQueryBuilder(false, false, false)) != null)
            {
                queryBuilderEditor.pkgQueryBuilderEditor.QueryBuilder.Execute();
            }

        }

        // Each call flips bTest. When the new value is true, AsynchronousTest starts on a
        // thread-pool thread through BeginInvoke; the next call sets bTest to false and stops it.
        private void ExecuteTest(object sender, EventArgs e)
        {
            bTest = !bTest;
            if (bTest)
            {
                // Async Delegation - entry; ExecuteAsync 
                DelegateAsynchronousTest delInvoker = new DelegateAsynchronousTest(AsynchronousTest);
                delInvoker.BeginInvoke(null,
                    delInvoker);

            }

        }

        // Loops for as long as bTest stays true, so it ends only when ExecuteTest toggles the flag
        // back.
        private void AsynchronousTest()
        {
            while (bTest)
            {
                PkgQueryEditorPane pkgQueryEditor = GetQueryEditor(false, false, false);
                DateTime t0 = DateTime.Now;
                DateTime t1 = DateTime.Now;
                TimeSpan diff = t1 - t0;

            }

        }

        // Forwards cancellation to the active query editor, if there is one. SetDynamicCommand
        // enables this command only in the csExecution state.
        private void CancelExecution(object sender, EventArgs e)
        {


            PkgQueryEditorPane pkgQueryEditor = GetQueryEditor(false,false,false);

            if (pkgQueryEditor != null)
            {
                pkgQueryEditor.queryEditor.CancelExecution();

            }



        }

        // The three output handlers all go through SetResultType, which changes only the active
        // query editor.
        private void ResultToText(object sender, EventArgs e)
        {
            SetResultType(OutputType.otText);
        }
        private void ResultToGrid(object sender, EventArgs e)
        {
            SetResultType(OutputType.otGrid);
        }
        private void ResultToFile(object sender, EventArgs e)
        {
            SetResultType(OutputType.otFile);
        }




        // Finds or creates the query editor pane that a command should act on.
        // alwaysCreateNewWindow always opens a new document, and createNew opens one only on the
        // non-predefined path or when no document is active. isPredefinedQueryWindow selects the
        // reuse-or-replace rules for running a predefined query. With all three flags false, it
        // returns the active document's pane if that pane is a query editor, and otherwise null.
        internal PkgQueryEditorPane GetQueryEditor(bool createNew, bool isPredefinedQueryWindow, bool alwaysCreateNewWindow)
        {
            EnvDTE.Window window;

            PkgQueryEditorPane pkgQueryEditorPane = null;

            EnvDTE.DTE DTE = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (DTE != null)
            {
                if (alwaysCreateNewWindow)
                {
                    pkgQueryEditorPane = CreateNewFile(@"PI SQL Query\PI SQL Query", DTE, out window) as PkgQueryEditorPane;
                }
                else if (DTE.ActiveDocument != null)
                {
                    // Run Query (Predefined Query) menu - isPredefinedQueryWindow = true (CreateNewFile option); 
                    // Other menus - isPredefinedQueryWindow = false)
                    if (isPredefinedQueryWindow)
                    {
                        // Predefined-query path: a query editor named with a "~" prefix can be
                        // reused, while any other active document leads to a new query window.
                        window = DTE.ActiveDocument.ActiveWindow;
                        if (window.Object is PkgQueryEditorPane)
                        {

                            PkgQueryEditorPane activeQueryEditor = (window.Object as PkgQueryEditorPane);

                            // An editor that is still executing is never reused. A new document is
                            // opened, and the later checks then apply to that new, now active,
                            // document.
                            if (activeQueryEditor.queryEditor.ConnectionStatus == ConnectionStatus.csExecution)
                            {
                                pkgQueryEditorPane = CreateNewFile(@"PI SQL Query\PI SQL Query", DTE, out window) as PkgQueryEditorPane;
                                activeQueryEditor = window.Object as PkgQueryEditorPane;
                            }

                            if (DTE.ActiveDocument.Name.StartsWith("~"))
                            {

                                // Example: the active editor is named "~..." and isDirty is true.
                                // Yes reuses it, No opens a new window, and Cancel returns null,
                                // so the caller does nothing.
                                if (activeQueryEditor.isDirty)
                                {

                                    string msg = "The query in the editor has been modified. Would you like to replace it?";
                                    string title = activeQueryEditor.GetOwnerCaption();
                                    System.Windows.MessageBoxButton MsgBoxButton = System.Windows.MessageBoxButton.YesNoCancel;
                                    var result = System.Windows.MessageBox.Show(msg, title, MsgBoxButton, System.Windows.MessageBoxImage.Warning, System.Windows.MessageBoxResult.No);
                                    switch (result)
                                    {
                                        case System.Windows.MessageBoxResult.Yes:
                                            pkgQueryEditorPane = window.Object as PkgQueryEditorPane;
                                            break;
                                        case System.Windows.MessageBoxResult.No:
                                            pkgQueryEditorPane = CreateNewFile(@"PI SQL Query\PI SQL Query", DTE, out window) as PkgQueryEditorPane;
                                            break;
                                        case System.Windows.MessageBoxResult.Cancel: break;
                                    }
                                    return pkgQueryEditorPane;
                                }

                            }

                            // Reached when the name lacks the "~" prefix, or when a "~" editor is
                            // not dirty. Only the prefixed, clean editor is reused.
                            if (!DTE.ActiveDocument.Name.StartsWith("~"))
                            {
                                pkgQueryEditorPane = CreateNewFile(@"PI SQL Query\PI SQL Query", DTE, out window) as PkgQueryEditorPane;
                            }
                            else
                            {
                                pkgQueryEditorPane = window.Object as PkgQueryEditorPane;
                            }
                        }
                        else
                        {
                            // The active document is not a query editor at all, for example a
                            // query builder, so a new query window is created.
                            pkgQueryEditorPane = CreateNewFile(@"PI SQL Query\PI SQL Query", DTE, out window) as PkgQueryEditorPane;
                        }
                    }
                    else
                    {

                        // Create a new window.
                        if (createNew)
                        {
                            pkgQueryEditorPane = CreateNewFile(@"PI SQL Query\PI SQL Query", DTE, out window) as PkgQueryEditorPane;
                        }
                        else
                        {
                            // Without createNew, only an active document that is already a query
                            // editor is returned; with any other type, the result is null.
                            window = DTE.ActiveDocument.ActiveWindow;
                            if (window.Object is PkgQueryEditorPane)
                            {
                                pkgQueryEditorPane = window.Object as PkgQueryEditorPane;
                            }
                        }
                    }
                }
                else if (createNew)
                {
                    // Create a new window.
                    pkgQueryEditorPane = CreateNewFile(@"PI SQL Query\PI SQL Query", DTE, out window) as PkgQueryEditorPane;

                }

            }

            // The result can be null when DTE is missing, no suitable pane is active, the user
            // cancels, or CreateNewFile returns another pane type.
            return pkgQueryEditorPane;
        }

        // if PkgQueryBuilderPane exists - do no create a new pane
        internal PkgQueryBuilderPane GetQueryBuilder(bool createNew, bool isPredefinedQueryWindow, bool alwaysCreateNewWindow)
        {
            EnvDTE.Window window;

            PkgQueryBuilderPane pkgQueryBuilderEditor = null;

            EnvDTE.DTE DTE = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (DTE != null)
            {
                if (alwaysCreateNewWindow)
                {
                    pkgQueryBuilderEditor = CreateNewFile(@"PI SQL Query\PI SQL Query Builder", DTE, out window) as PkgQueryBuilderPane;
                }
                else if (DTE.ActiveDocument != null)
                {
                    // Run Query (Predefined Query) menu - isPredefinedQueryWindow = true (CreateNewFile option); 
                    // Other menus - isPredefinedQueryWindow = false)
                    if (isPredefinedQueryWindow)
                    {
                        window = DTE.ActiveDocument.ActiveWindow;
                        if (window.Object is PkgQueryBuilderPane)
                        {
                            // A "~"-prefixed builder is reused with no prompt; the dialog text
                            // treats any other name as a saved document.
                            if (DTE.ActiveDocument.Name.StartsWith("~"))
                            {
                                pkgQueryBuilderEditor = window.Object as PkgQueryBuilderPane;
                            }
                            else
                            {
                                global::OSIsoft.Sql.Ui.ModifiedQueryDlg modifiedQueryDlg = new ModifiedQueryDlg();
                                modifiedQueryDlg.lblText.Text = String.Format(
                                    "The {0} was saved. You can choose to overwrite the query or use a new query window.",
                                    (DTE.ActiveDocument.Name));
                                // Yes opens a new builder window, while No reuses the current one
                                // with disabledUndo cleared. Any other dialog result leaves the
                                // return value null.
                                DialogResult res = modifiedQueryDlg.ShowDialog(new WindowWrapper(DTE.MainWindow.HWnd));
                                if (res == DialogResult.Yes)
                                {
                                    pkgQueryBuilderEditor = CreateNewFile(@"PI SQL Query\PI SQL Query Builder", DTE, out window) as PkgQueryBuilderPane;
                                }
                                else if (res == DialogResult.No)
                                {
                                    pkgQueryBuilderEditor = window.Object as PkgQueryBuilderPane;
                                    pkgQueryBuilderEditor.disabledUndo = false;
                                }
                            }
                        }
                        else
                        {
                            pkgQueryBuilderEditor = CreateNewFile(@"PI SQL Query\PI SQL Query Builder", DTE, out window) as PkgQueryBuilderPane;
                        }
                    }
                    else
                    {

                        // Create a new window.
                        if (createNew)
                        {
                            pkgQueryBuilderEditor = CreateNewFile(@"PI SQL Query\PI SQL Query Builder", DTE, out window) as PkgQueryBuilderPane;
                        }
                        else
                        {
                            window = DTE.ActiveDocument.ActiveWindow;
                            if (window.Object is PkgQueryBuilderPane)
                            {
                                pkgQueryBuilderEditor = window.Object as PkgQueryBuilderPane;
                            }
                        }
                    }
                }
                else if (createNew)
                {
                    // Create a new window.
                    pkgQueryBuilderEditor = CreateNewFile(@"PI SQL Query\PI SQL Query Builder", DTE, out window) as PkgQueryBuilderPane;

                }

            }
            return pkgQueryBuilderEditor;
        }

        // Relies on NewFile making the new document active: the pane is read from
        // DTE.ActiveDocument right after creation. The result is null when the window's object is
        // not a WindowPane, and callers narrow it further with "as".
        private WindowPane CreateNewFile(string editorKind, EnvDTE.DTE dte, out EnvDTE.Window window)
        {
            string ditNewDocumentGuid5 = "{7651A703-06E5-11D1-8EBD-00A0C90F26EA}";
            dte.ItemOperations.NewFile(editorKind, string.Empty, ditNewDocumentGuid5);
            window = dte.ActiveDocument.ActiveWindow;
            return window.Object as WindowPane;
        }



        // Subscribes this package to running-document-table events; the cookie is kept in
        // dwCookie.
        internal void GetIVsRunningDocumentTable()
        {
            IVsRunningDocumentTable pRDT = (IVsRunningDocumentTable)GetService(typeof(SVsRunningDocumentTable));
            pRDT.AdviseRunningDocTableEvents(this, out dwCookie);
        }

        // Changes the output type only on the active query editor; it does nothing when the active
        // document is not a query editor.
        internal void SetResultType(OutputType resultType)
        {
            PkgQueryEditorPane pkgQueryEditor = GetQueryEditor(false,false,false);

            if (pkgQueryEditor != null)
            { 
            pkgQueryEditor.queryEditor.ResultType = resultType;
            }
        }

        // Example: otText checks only the text command and unchecks grid and file. A value
        // matching none of the three leaves all three unchecked.
        internal void HighlightResultType(OutputType resultType)
        {
            menuResultToText.Checked = (resultType == OutputType.otText) ? true : false;
            menuResultToGrid.Checked = (resultType == OutputType.otGrid) ? true : false;
            menuResultToFile.Checked = (resultType == OutputType.otFile) ? true : false;

        }

        // Derives every dynamic command flag from enableCommand and connectionStatus. Example with
        // enableCommand true: csInitial shows connect and disables execute; csConnected shows
        // reconnect and enables execute; csExecution enables only cancel.
        internal void SetDynamicCommand()
        {
            // Connect commands are visible and enabled only before a connection exists or after
            // one has failed.
            menuConnectToPI.Visible = menuConnectToPI.Enabled =
            menuConnectToAF.Visible = menuConnectToAF.Enabled = enableCommand && (connectionStatus == ConnectionStatus.csInitial || connectionStatus == ConnectionStatus.csConnectingFailed);
            menuReconnectToPI.Enabled = menuReconnectToAF.Enabled = enableCommand && (connectionStatus == ConnectionStatus.csDisconnected || connectionStatus == ConnectionStatus.csConnected || ExecutionCompleted);
            // Reconnect visibility is the inverse of connect visibility. When enableCommand is
            // false, connect is hidden, so reconnect shows but stays disabled.
            menuReconnectToPI.Visible = menuReconnectToAF.Visible = !menuConnectToAF.Visible;

            menuResultToFile.Enabled = menuResultToGrid.Enabled = menuResultToText.Enabled = enableCommand && (connectionStatus == ConnectionStatus.csDisconnected
                || connectionStatus == ConnectionStatus.csConnected || ExecutionCompleted || connectionStatus == ConnectionStatus.csInitial);

            menuCancelExecution.Enabled = enableCommand && (connectionStatus == ConnectionStatus.csExecution);

            // Execution needs an established or finished connection; csInitial, csConnectingFailed
            // and csExecution all leave execute disabled.
            menuExecute.Enabled = enableCommand && (connectionStatus == ConnectionStatus.csDisconnected
                || connectionStatus == ConnectionStatus.csConnected || ExecutionCompleted);


            // This assignment gives the result-type commands their final state: enabled whenever
            // commands are enabled and no execution is running.
            menuResultToText.Enabled = menuResultToGrid.Enabled = menuResultToFile.Enabled = enableCommand
                && (connectionStatus != ConnectionStatus.csExecution);

        }

        // A run ends in one of these three states.
        private bool ExecutionCompleted
        {
            // A finished run counts like a live connection for execute, reconnect and result-type
            // commands in SetDynamicCommand.
            get { return connectionStatus == ConnectionStatus.csSuccessful || connectionStatus == ConnectionStatus.csUnsuccessful || connectionStatus == ConnectionStatus.csCancelled; }
        }

        // Stores the flag and refreshes the commands; OnBeforeDocumentWindowShow and
        // OnAfterDocumentWindowHide call it as the active document changes.
        internal void SetDynamicCommand(bool enableCommand)
        {
            this.enableCommand = enableCommand;
            SetDynamicCommand();
        }

        // Stores a new connection status and refreshes the commands in one step.
        internal void SetDynamicCommand(ConnectionStatus connectionStatus)
        {
            this.connectionStatus = connectionStatus;
            SetDynamicCommand();
        }


        public int OnAfterAttributeChange(uint docCookie, uint grfAttribs)
        {
            return 0;
        }

        // After a document window hides, the commands are disabled unless the active document is
        // still a query editor. An active query builder also leads to disabling here.
        public int OnAfterDocumentWindowHide(uint docCookie, IVsWindowFrame pFrame)
        {
            PkgQueryEditorPane pkgQueryEditor = GetQueryEditor(false,false,false);

            if (pkgQueryEditor == null)
            { 
            SetDynamicCommand(false);
            }
            return 0;
        }

        public int OnAfterFirstDocumentLock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
        {
            return 0;
        }

        // After any save, the active query editor, if there is one, stops being marked as a
        // predefined query. The active document is used, not the saved document's cookie.
        public int OnAfterSave(uint docCookie)
        {
            global::EnvDTE.Window window;

            PkgQueryEditorPane pkgQueryEditorPane = null;

            EnvDTE.DTE DTE = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (DTE != null && DTE.ActiveDocument != null)
            {
                window = DTE.ActiveDocument.ActiveWindow;
                pkgQueryEditorPane = window.Object as PkgQueryEditorPane;
                if (pkgQueryEditorPane != null)
                    pkgQueryEditorPane.isPredefinedQuery = false;

            }


            return 0;
        }

        public int OnBeforeDocumentWindowShow(uint docCookie, int fFirstShow, IVsWindowFrame pFrame)
        {
            // A zero cookie means there is no running document to inspect, so the method returns 1
            // early without touching the commands.
            if (docCookie == 0) return 1;
            object element;
            EnvDTE.Window window = null;
            PkgQueryEditorPane pkgQueryEditor = null;


            // The frame's extensibility window object gives access to the pane through
            // EnvDTE.Window.Object.
            pFrame.GetProperty((int)__VSFPROPID.VSFPROPID_ExtWindowObject, out element);

            if (element is EnvDTE.Window)
            {
                window = (EnvDTE.Window)element;
            }

            // output window exception NRE - window;
            if (window != null && window.Document != null)
            {
                if (window.Object is PkgQueryEditorPane)
                {
                    pkgQueryEditor = window.Object as PkgQueryEditorPane;
                    // The status is assigned directly, without triggering a refresh, so that the
                    // single refresh in SetDynamicCommand(true) uses both the new status and the
                    // enabled flag.
                    connectionStatus = pkgQueryEditor.queryEditor.ConnectionStatus;
                    SetDynamicCommand(true);
                    // Moves the result-type check mark to the output type of the editor now being
                    // shown.
                    HighlightResultType(pkgQueryEditor.queryEditor.ResultType);
                }
                else if (window.Object is PkgQueryBuilderPane)
                {
                    PkgQueryBuilderPane pkgQueryBuilderPane = window.Object as PkgQueryBuilderPane;
                    // A query builder enables the commands but keeps the connectionStatus last
                    // copied from a query editor.
                    SetDynamicCommand(true);
                }
                else
                    SetDynamicCommand(false);
            }
            else
            {
                SetDynamicCommand(false);
            }
            return 0;
        }

        public int OnBeforeLastDocumentUnlock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
        {
            return 0;
        }




        // Always lets the package close; pfCanClose is 1 and the result is S_OK.
        int IVsPackage.QueryClose(out int pfCanClose)
        {
            int retVal = VSConstants.S_OK;

            pfCanClose = Convert.ToInt32(true);
            return retVal;

        }

        // Waits for the shell's zombie property to turn false, then gives both option pages a
        // reference to this package and unsubscribes, so the wiring runs once.
        public int OnShellPropertyChange(int propid, object var)
        {

            // when zombie state changes to false, finish package initialization
            zombie = true;
            if ((propid == (int)__VSSPROPID.VSSPROPID_Zombie) && ((bool)var == false))
            {
                // Through this reference, the option pages can call back into the package, for
                // example to FontOptionsChanged or QueryOptionsChanged.
                this.FontOptions.package = this;
                this.QueryOptions.package = this;
                IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
                if (shellService != null)
                { ErrorHandler.ThrowOnFailure(shellService.UnadviseShellPropertyChanges(_EventSinkCookie)); }
                _EventSinkCookie = 0;
            }

            return VSConstants.S_OK;
        }



        // Adds the compendium solution, found under the executable's folder, to the current
        // solution and then activates Solution Explorer.
        private void OpenCompendium(object sender, EventArgs e)
        {
            try
            {
                var serviceProvider = (System.IServiceProvider)this;
                var shell = (IVsSolution)serviceProvider.GetService(typeof(IVsSolution));
                var solution2 = GetService(typeof(SVsSolution)) as IVsSolution;
                int hr = solution2.OpenSolutionFile((uint)__VSSLNOPENOPTIONS.SLNOPENOPT_AddToCurrent, Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"MyProjects\PI SQL Query Compendium\PI SQL Query Compendium.pisqlsln"));
                // Any HRESULT other than S_OK, not only a missing file, shows the "not found"
                // message and skips activating Solution Explorer.
                if (hr != VSConstants.S_OK)
                {
                    MessageBox.Show(String.Format("The '{0}' is not found", Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"MyProjects\PI SQL Query Compendium\PI SQL Query Compendium.pisqlsln")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                //shows a Window
                EnvDTE.DTE Dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
                Dte.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer).Activate();
            }
            catch (Exception ex)
            {
                // Exceptions from opening the solution or activating the window are shown in a
                // message box instead of propagating to the command handler.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }



}
