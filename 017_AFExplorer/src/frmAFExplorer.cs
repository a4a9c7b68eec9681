/*
 * Main explorer window: it hosts navigator plug-ins behind the buttons of a left-hand spine, keeps
 * one open AF database, and routes database switches, query-date changes, apply, check-in, undo
 * check-out and closing through a few shared steps. Every database switch goes through the
 * Database setter, which rewires change events and the copy-data channel, and is then followed by
 * LoadDatabaseIntoUI, which hands the database to every plug-in and restarts history. Server
 * change events only set the databaseDeleted and databaseDisconnected flags; OnIdle acts on them
 * once this window is active. Navigation history lives in two fixed ten-slot arrays, with the
 * current view at backHistory[0]. Other processes can send a command line through WM_COPYDATA,
 * which ProcessCopyData parses and applies.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UOM;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.I18N;
using AFExplorer.Properties;

using System.Runtime.InteropServices.ComTypes;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using AFExplorer;

namespace AFExplorer
{
    public class frmAFExplorer : Form, IWindowState
    {
        #region Fields
        /// <summary>
        /// Capacity of each history array. HistoryAdd and HistoryForward shift entries toward the
        /// end, so the eleventh recorded visit pushes the oldest entry out of slot 9.
        /// </summary>
        const int HISTORY_LENGTH = 10;
        /// <summary>
        /// Registry flag read by ConnectFailed. A security failure leads to a credentials prompt
        /// only when this flag is true, and it defaults to false when no value is stored.
        /// </summary>
        const string kAutoPrompt = "AutoPrompt";
        /// <summary>
        /// Registry section for navigator button states. Each button gets one integer, keyed by the
        /// button's Text, written by SaveItemState and read back by GetItemState.
        /// </summary>
        const string kItemStates = "ItemStates";

        PersistWindowState windowState;
        bool readOnly;
        AFExplorerPlugIn[] plugins;
        PIServers piservers;
        AFDatabase database;
        /// <summary>
        /// databaseDeleted is set by DatabasesChanged and IsDatabaseDeleted, and
        /// databaseDisconnected (next line) is set by ConnectChanged when this window is not
        /// active. OnIdle calls SelectDatabaseOrClose when either flag is set and this window is
        /// active. While either flag is set, the switch handlers skip CommitPendingChanges, because
        /// they test the flags before calling it.
        /// </summary>
        bool databaseDeleted;
        bool databaseDisconnected;
        /// <summary>
        /// When true, OnClosing skips applying and committing pending changes. It is set just
        /// before the window closes itself after a lost or deleted database, or after a refused
        /// reconnect.
        /// </summary>
        bool terminateNow;
        /// <summary>
        /// Set by HandleSaveException when the user accepts a save error. Each user-driven handler
        /// clears it first, and OnClosing reads it after ApplyPendingChanges to skip the check-in
        /// prompt.
        /// </summary>
        bool handledError;
        /// <summary>
        /// Persisted palette setting, kept apart from the menu check mark. ShowPalette changes only
        /// what is visible, while ShowPaletteAndChangeSetting and menuShowPalette_Click also change
        /// this value, which SaveState writes to the registry.
        /// </summary>
        bool showPalette;
        ContextMenuStrip overflowContextMenu;
        /// <summary>
        /// Built in the constructor from the path and selection arguments, and applied once in
        /// OnLoad. By then LoadDatabaseIntoUI has already handed the database to the plug-ins.
        /// </summary>
        AFHistoryItem initialSelection;
        bool bLangInstalled;
        /// <summary>
        /// Snapshots of Enabled values taken by SaveStates. RestoreStates uses them to put each
        /// control back exactly as it was.
        /// </summary>
        Dictionary<ToolStripItem, bool> mToolStripStates;
        Dictionary<Control, bool> mControlStates;

        string strPISystem = "";
        string strDatabase = "";
        string strView = "";
        string mLastPlugInLoaded = "";
        /// <summary>
        /// Identifier that the Database setter registers on this window's handle through
        /// AFCopyData. It is built from the current system and database names, and the setter
        /// removes the old identifier before registering a new one.
        /// </summary>
        string channelID = string.Empty;
        /// <summary>
        /// Cleared while HistoryBack and HistoryForward call AFSelect. This keeps the HistoryAdded
        /// events raised during that navigation, and any HistoryAdd calls, from recording it as a
        /// new visit.
        /// </summary>
        bool trackHistory = true;
        /// <summary>
        /// In backHistory, slot 0 is the item being viewed and slot 1 is the one Back returns to.
        /// In forwardHistory, slot 0 is where Forward goes. The first null slot ends each stack.
        /// </summary>
        AFHistoryItem[] backHistory = new AFHistoryItem[HISTORY_LENGTH];
        AFHistoryItem[] forwardHistory = new AFHistoryItem[HISTORY_LENGTH];

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuDatabase;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuViewToolbar;
        private System.Windows.Forms.ToolStripMenuItem menuViewStatusBar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuBack;
        private System.Windows.Forms.ToolStripMenuItem menuForward;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem databaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuHelp;
        private System.Windows.Forms.ToolStripMenuItem menuAbout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnDatabase;
        private System.Windows.Forms.ToolStripSplitButton btnQueryDate;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripButton btnForward;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private GradientToolStrip toolStrip;
        private System.Windows.Forms.ToolStripMenuItem queryDateToolStripMenuItem;
        private System.Windows.Forms.Button Apply;
        private System.Windows.Forms.Label errorLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private OSIsoft.AF.UI.AFSplitContainer splitContainer1;
        private BrowserSpine browserSpine;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem goToolStripMenuItem;
        private HeaderStrip headerViewer;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripStatusLabel statusText;
        private OSIsoft.AF.UI.AFSplitContainer splitContainer2;
        private DragPanel paletteSpine;
        private System.Windows.Forms.ToolStripMenuItem menuViewPalette;
        private System.Windows.Forms.Button btnExitFocusControl;
        private System.Windows.Forms.ToolStripMenuItem menuShowPalette;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripStatusLabel statusID;
        private System.Windows.Forms.ContextMenuStrip menuStatusBar;
        private System.Windows.Forms.ToolStripMenuItem menuStatusBarShowID;
        private System.Windows.Forms.ToolStripButton btnUndoCheckOut;
        private System.Windows.Forms.ToolStripButton btnApplyChanges;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnCheckIn;
        private System.Windows.Forms.ToolStripMenuItem menuItemCheckIn;
        private System.Windows.Forms.ToolStripMenuItem menuItemUndoCheckOut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem menuItemLoadLibrary;
        private System.Windows.Forms.ToolStripMenuItem menuItemSaveAsLibrary;
        private System.Windows.Forms.ToolStripMenuItem setToLatestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setToNowStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setToTodayToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip menuNavigator;
        private System.Windows.Forms.ToolStripMenuItem menuOpenInNewWindow;
        private System.Windows.Forms.ToolStripMenuItem menuRefresh;
        private System.Windows.Forms.ToolStripMenuItem menuLanguageSettings;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemTools;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem navigationPaneOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnPISystem;
        private System.Windows.Forms.ToolStripMenuItem pisystemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectionsToolStripMenuItem;
        #endregion

        #region Construct, Init
        /// <summary>
        /// Walks the local PISystems list to the default system's default database. It returns null
        /// when there is no default system or that system has no database collection.
        /// </summary>
        protected AFDatabase DefaultDatabase
        {
            get
            {

                AFDatabase defaultDatabase = null;

                var systems = new PISystems();
                if (systems != null)
                {

                    var systemDefault = systems.DefaultPISystem;
                    if (systemDefault != null)
                    {
                        if (systemDefault.Databases != null)
                            defaultDatabase = systemDefault.Databases.DefaultDatabase;
                    }
                }
                return defaultDatabase;

            }
        }
        const string ksLastPlugInLoaded = @"LastPlugInLoaded";

        /// <summary>
        /// The database is assigned before InitializeComponent, so the ReadOnly update inside the
        /// Database setter finds the check-in controls still null. The later assignment of ReadOnly
        /// to itself applies the value once those controls exist. Plug-ins are created before the
        /// spine buttons are scanned, so their buttons can be matched by name.
        /// </summary>
        public frmAFExplorer(AFDatabase database, string navigator, string path, string selection, bool disablePositionAndState, bool bLanguagePackInstalled)
        {
            RestoreLanguageCulture();

            // *** we MUST set the database FIRST as we are loading DEFAULT state of the controls sizes ***
            this.Database = database;

            // This is a static setting on AFOperations, so it applies to the whole process, not
            // only to this window.
            OSIsoft.AF.UI.AFOperations.DisableEventsDuringImport = true; // speed up the import
            
            windowState = new PersistWindowState();
            // Windows opened through Open in New Window pass true here. The LoadState and
            // SaveState handlers attached below read and write the split, toolbar, status bar and
            // palette values under this registry path.
            windowState.DisablePositionAndState = disablePositionAndState; // used by editors
            windowState.Parent = this;
            windowState.RegistryPath = OSIsoft.AF.UI.UserSettings.AFCommonRegPath + @"\" + @"AFExplorer";
            windowState.LoadStateEvent += new PersistWindowState.WindowStateDelegate(LoadState);
            windowState.SaveStateEvent += new PersistWindowState.WindowStateDelegate(SaveState);
            InitializeComponent();
            splitContainer1.BackColor = ProfessionalColors.ToolStripGradientMiddle;
            splitContainer1.Panel1.BackColor = ProfessionalColors.ToolStripGradientMiddle;
            splitContainer2.BackColor = ProfessionalColors.ToolStripGradientMiddle;
            toolStrip.BackColor = ProfessionalColors.MenuStripGradientBegin;

            bLangInstalled = bLanguagePackInstalled;

            if (bLangInstalled)
            {
                menuLanguageSettings.Visible = true;   // Display LANG Settings
            }
            // Called again after InitializeComponent, which applies the form's resources, so the
            // title ends up built from the current database.
            SetName();

            if (PluginServices.PlugIns != null && PluginServices.PlugIns.Count > 0)
            {
                // There is one slot per available plug-in. A plug-in whose creation or Initialize
                // call throws leaves its slot null, which is why later loops over plugins skip
                // null entries.
                plugins = new AFExplorerPlugIn[PluginServices.PlugIns.Count];

                for (int i = 0; i < PluginServices.PlugIns.Count; ++i)
                {
                    try
                    {
                        PluginServices.AvailablePlugin plugin = PluginServices.PlugIns[i];
                        DateTime initialize = DateTime.UtcNow;
                        AFExplorerPlugIn instance = PluginServices.CreateInstance(plugin);
                        plugins[i] = instance;
                        instance.Initialize(this);
                        // Example: an assembly load of 120 ms plus 30 ms spent in CreateInstance
                        // and Initialize records an InitializationTime of 150 ms.
                        instance.InitializationTime = plugin.AssemblyLoadTime + (DateTime.UtcNow - initialize);

                        instance.HistoryAdded += new EventHandler<HistoryEventArgs>(OnHistoryAdded);
                    }
                    catch (Exception ex)
                    {
                        // Errors raised through reflection arrive wrapped in
                        // TargetInvocationException, and the inner exception carries the useful
                        // message. The same unwrap is repeated in the handlers below.
                        if ((ex is TargetInvocationException) && ex.InnerException != null)
                            ex = ex.InnerException;

                        string errorMessage = string.Format(CultureInfo.CurrentCulture, "Unable to load plugin {0}: {1}", PluginServices.PlugIns[i].PluginName, ex.Message);
                        DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, errorMessage);
                    }
                }
	
            }
           
            browserSpine.PerformLayout();

            // An explicit navigator argument wins. Otherwise the name that OnClosing saved under
            // LastPlugInLoaded is used, with the current empty value as the default.
            if (string.IsNullOrEmpty(navigator))
            {
                // get last plug in
                LastPlugInLoaded = Program.GetRegistryString(ksLastPlugInLoaded, this.LastPlugInLoaded);
            }
            else
            {
                LastPlugInLoaded = navigator;
            }

            // Restore the last view displayed before the Explorer closed.
            ToolStripButton firstbutton = null;
            AFNavigatorPlugIn initialPlugin = null;
            var buttons = this.browserSpine.Buttons;

            if (buttons != null)
            {
                if (buttons.Count > 0)
                {
                    // The first ToolStripButton is kept as the fallback. With no name to match,
                    // the loop stops there. Otherwise it looks for a button whose navigator name
                    // equals the saved name, ignoring case, and a match replaces the fallback.
                    // Example: with saved name "library" and buttons Elements and Library, Library
                    // is checked; with no match, Elements stays checked.
                    foreach (ToolStripItem item in buttons)
                    {
                        ToolStripButton b = item as ToolStripButton;
                        if (b != null)
                        {
                            if (firstbutton == null)
                            {
                                // always save the first in case
                                firstbutton = b;

                                if (string.IsNullOrEmpty(LastPlugInLoaded))
                                    break;
                            }

                            var plugin = b.Tag as AFNavigatorPlugIn;
                            if (plugin != null)
                            {
                                // check for match
                                if (string.Equals(plugin.Name, LastPlugInLoaded, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    initialPlugin = plugin;
                                    firstbutton = b;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (firstbutton != null)
                firstbutton.Checked = true;

            if (buttons != null)
            {
                if (buttons.Count > 0)
                {
                    // Right-clicking any navigator button opens menuNavigator with that button
                    // stored in its Tag. menuOpenInNewWindow_Click reads the button back from
                    // there.
                    foreach (ToolStripItem item in buttons)
                    {
                        ToolStripButton b = item as ToolStripButton;
                        if (b != null)
                        {
                            b.MouseDown += new MouseEventHandler(OnNavigatorMouseDown);
                        }
                    }
                }
            }


            toolStrip.OverflowButton.DropDownOpening += new EventHandler(OverflowButton_DropDownOpening);
            toolStrip.OverflowButton.DropDownClosed += new EventHandler(OverflowButton_DropDownClosed);

            // Hide some items off the screen.
            btnExitFocusControl.Location = new Point(-btnExitFocusControl.Width, btnExitFocusControl.Top);
            // Like btnExitFocusControl above, Apply is moved left by its own width, so it sits
            // just outside the visible area while staying on the form. OnClosing later moves focus
            // to btnExitFocusControl.
            Apply.Location = new Point(-Apply.Width, Apply.Top);

            // OnIdle runs each time the message queue empties. Dispose removes this handler,
            // because Application.Idle is static and would otherwise keep a reference to the form.
            Application.Idle += new EventHandler(OnIdle);

            // When a path is given without a navigator, the object is looked up (lookup errors are
            // ignored) and the first plug-in picks a navigator for the object's type. The
            // resulting history item is only stored here; OnLoad applies it.
            if (!string.IsNullOrEmpty(path))
            {
                AFObject o = null;

                if (string.IsNullOrEmpty(navigator))
                {
                    try
                    {
                        o = AFObject.FindObject(path, database);
                    }
                    catch
                    {

                    }
                    if (o != null && plugins != null && plugins[0] != null)
                    {
                        initialPlugin = plugins[0].GetNavigatorPlugIn(o.GetType());
                    }
                }
                initialSelection = new AFHistoryItem(initialPlugin, o, null, path, null, selection);
            }

            // Re-runs the ReadOnly setter now that the check-in, undo and apply controls exist.
            this.ReadOnly = this.ReadOnly;

            AFOperations.OptionsUpdated += AFOperations_OptionsUpdated;

            piservers = new PIServers();
            // ConnectFailed is attached here and detached in Dispose.
            if (piservers != null)
                piservers.ConnectFailed += ConnectFailed;
        }

        /// <summary>
        /// Records the Enabled value of a fixed set of menu items, toolbar buttons and the
        /// navigator spine. The same keys are reused on every call, so each call overwrites the
        /// previous snapshot.
        /// </summary>
        void SaveStates()
        {
            if (mToolStripStates == null)
                mToolStripStates = new Dictionary<ToolStripItem, bool>();

            if (mControlStates == null)
                mControlStates = new Dictionary<Control, bool>();

            mToolStripStates[databaseToolStripMenuItem] = databaseToolStripMenuItem.Enabled;
            mToolStripStates[btnDatabase] = btnDatabase.Enabled;

            mToolStripStates[menuRefresh] = menuRefresh.Enabled;
            mToolStripStates[btnRefresh] = btnRefresh.Enabled;

            mToolStripStates[menuItemUndoCheckOut] = menuItemUndoCheckOut.Enabled;
            mToolStripStates[btnUndoCheckOut] = btnUndoCheckOut.Enabled;

            mToolStripStates[exitToolStripMenuItem] = exitToolStripMenuItem.Enabled;

            mToolStripStates[menuItemCheckIn] = menuItemCheckIn.Enabled;
            mToolStripStates[btnCheckIn] = btnCheckIn.Enabled;

            mToolStripStates[queryDateToolStripMenuItem] = queryDateToolStripMenuItem.Enabled;
            mToolStripStates[btnQueryDate] = btnQueryDate.Enabled;

            mToolStripStates[menuBack] = menuBack.Enabled;
            mToolStripStates[btnBack] = btnBack.Enabled;

            mToolStripStates[menuForward] = menuForward.Enabled;
            mToolStripStates[btnForward] = btnForward.Enabled;

            mToolStripStates[goToolStripMenuItem] = goToolStripMenuItem.Enabled;

            mToolStripStates[menuItemLoadLibrary] = menuItemLoadLibrary.Enabled;
            mToolStripStates[menuItemSaveAsLibrary] = menuItemSaveAsLibrary.Enabled;

            mToolStripStates[toolStripMenuItemTools] = toolStripMenuItemTools.Enabled;

            mControlStates[browserSpine] = browserSpine.Enabled;

        }

        /// <summary>
        /// Disables every control recorded by SaveStates. Before the first snapshot exists, it does
        /// nothing.
        /// </summary>
        void DisableControls()
        {
            if (mToolStripStates == null)
                return;

            foreach (var kvp in mToolStripStates)
            {
                if (kvp.Key != null)
                    kvp.Key.Enabled = false;
            }

            foreach (var kvp in mControlStates)
            {
                if (kvp.Key != null)
                    kvp.Key.Enabled = false;
            }

        }
        /// <summary>
        /// Puts each recorded control back to its snapshot value. Controls not in the snapshot are
        /// left unchanged.
        /// </summary>
        void RestoreStates()
        {
            if (mToolStripStates == null)
                return;

            foreach (var kvp in mToolStripStates)
            {
                if (kvp.Key != null)
                    kvp.Key.Enabled = kvp.Value;
            }

            foreach (var kvp in mControlStates)
            {
                if (kvp.Key != null)
                    kvp.Key.Enabled = kvp.Value;
            }
        }

        private bool DoNotAllowClose { get; set; }

        /// <summary>
        /// Undoes DisableWindowState: closing is allowed again and the snapshot is restored. Any
        /// exception is ignored.
        /// </summary>
        public void EnableWindowState()
        {
            try
            {
                DoNotAllowClose = false;
                RestoreStates();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Blocks closing through OnClosing and greys out the recorded controls. Calls must
        /// alternate with EnableWindowState: a second Disable before an Enable snapshots the
        /// already-disabled values, and Enable would then leave those controls disabled.
        /// </summary>
        public void DisableWindowState()
        {
            try
            {
                DoNotAllowClose = true;
                SaveStates();
                DisableControls();
            }
            catch (Exception)
            {

            }
        }


        #region Options

        /// <summary>
        /// A change to the display options can switch whether the title shows the system path, so
        /// the title is rebuilt.
        /// </summary>
        void AFOperations_OptionsUpdated(EventArgs e)
        {
            SetName();
        }
        #endregion

        /// <summary>
        /// Only the right button opens the context menu, at the pointer. The clicked button is kept
        /// in the menu's Tag for the menu item handlers.
        /// </summary>
        void OnNavigatorMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                menuNavigator.Tag = sender;
                menuNavigator.Show(MousePosition);
            }
        }

        void RestoreLanguageCulture()
        {
        }

        void GetCultureChange()
        {
            
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GetCultureChange();
            base.OnPaint(e);
        }

        /// <summary>
        /// The Idle handler is removed whatever the value of disposing. The options and
        /// connect-failure handlers and the designer components are released only when disposing is
        /// true. Exceptions from the unhooking are ignored.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                Application.Idle -= new EventHandler(OnIdle);
            }
            catch (Exception)
            {

            }

            if (disposing)
            {
                try
                {
                    OSIsoft.AF.UI.AFOperations.OptionsUpdated -= AFOperations_OptionsUpdated;
                    
                    if (piservers != null)
                        piservers.ConnectFailed -= ConnectFailed;
                    piservers = null;

                }
                catch (Exception)
                {
                    // ignore
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        protected string LastPlugInLoaded
        {
            get
            {
                return mLastPlugInLoaded;
            }
            set
            {
                mLastPlugInLoaded = value;
            }
        }

        #region History
        
        /// <summary>
        /// Plug-ins raise HistoryAdded for their own navigation. Items from a navigator other than
        /// the one whose spine button is checked are dropped, and nothing is recorded while
        /// trackHistory is false.
        /// </summary>
        void OnHistoryAdded(object sender, HistoryEventArgs e)
        {
            // only add if it's the current navigator
            if (trackHistory && e.HistoryItem.PlugIn == this.CurrentNavigatorPlugIn)
            {
                HistoryAdd(e.HistoryItem);
            }
        }
        #endregion
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool result = false;

            if (!result)
            {
                result = base.ProcessCmdKey(ref msg, keyData);
            }
            return result;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // If the user hits Enter while the toolbar has the focus,
            // a "click" would be triggered in the tool strip.
            // This can lead to clicking on another application's menu if it is loaded.
            if (keyData == Keys.Enter)
            {
                if (toolStrip.ContainsFocus)
                    return false;
            }

            return base.ProcessDialogKey(keyData);
        }


        /// <summary>
        /// Only WM_COPYDATA is handled here. LParam points to a COPYDATASTRUCT, whose cbData bytes
        /// at lpData are copied into a managed buffer and deserialized. A non-empty string is
        /// processed and the method returns. An empty payload or a non-string result also ends at
        /// the break, and in neither case is the message passed to base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const Int32 WM_COPYDATA = 0x004A;

            switch (m.Msg)
            {
                case WM_COPYDATA:
                    {
                        AFCopyData.COPYDATASTRUCT cds = new AFCopyData.COPYDATASTRUCT();
                        cds = (AFCopyData.COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(AFCopyData.COPYDATASTRUCT));
                        if (cds.cbData > 0)
                        {
                            byte[] data = new byte[cds.cbData];
                            Marshal.Copy(cds.lpData, data, 0, cds.cbData);
                            System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
                            BinaryFormatter fmt = new BinaryFormatter();
                            // only a plain string is accepted; any other type is refused
                            fmt.Binder = new StringOnlyBinder();
                            string commandline = null;
                            try
                            {
                                // Only SerializationException is caught here, and it becomes a
                                // null command line. The "as string" cast also gives null for any
                                // result that is not a string.
                                commandline = fmt.Deserialize(stream) as string;
                            }
                            catch (SerializationException)
                            {
                                commandline = null;
                            }
                            if (!string.IsNullOrEmpty(commandline))
                            {
                                ProcessCopyData(commandline);
                                return;
                            }
                        }
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Every type lookup throws, so a stream that needs to resolve any type name fails with
        /// SerializationException. A bare string is read without consulting the binder.
        /// </summary>
        sealed class StringOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new SerializationException("Unexpected type in command line data.");
            }
        }

        /// <summary>
        /// Parses switches of the form -Name=value or /Name=value with a small state machine, then
        /// applies them: system, database, navigator, path and selection. The states are 0 between
        /// switches, 1 reading a name, 2 reading a value, and 3 inside quotes within a value. Names
        /// are upper-cased before storing.
        /// </summary>
        void ProcessCopyData(string commandline)
        {
            try
            {
                // CanFocus is false while the window is disabled or hidden, such as while a modal
                // dialog disables it. In that case the request is only reported in the status bar.
                if (!this.CanFocus)
                {
                    statusText.Text = AFExplorer.Properties.Resources.ERR_CannotProcessCommandLine;
                    return;
                }

                StringDictionary args = new StringDictionary();
                int state = 0;
                string name = string.Empty;
                int nameStart = 0;

                // Example: for `/Database="My DB" -Navigator=Elements`, '/' starts a name, '='
                // ends it as Database, the quote enters state 3 so the space inside is kept, the
                // closing quote returns to state 2, and the next space stores DATABASE as My DB.
                // Then '-' starts Navigator, and the end of input stores NAVIGATOR as Elements.
                for (int i = 0; i < commandline.Length; ++i)
                {
                    char c = commandline[i];
                    if (state == 0)
                    {
                        switch (c)
                        {
                            case '-':
                            case '/':
                                state = 1;
                                nameStart = (i + 1);
                                continue;
                        }
                    }

                    // A name followed by a space, or directly by the next switch, is a flag and is
                    // stored with an empty value. Characters met in state 0 other than '-' and '/'
                    // are skipped.
                    if (state == 1 && c == '=')
                    {
                        name = commandline.Substring(nameStart, i - nameStart);
                        state = 2;
                        nameStart = (i + 1);										// skip the '='
                    }
                    else if (state == 1 && c == ' ')
                    {
                        name = commandline.Substring(nameStart, i - nameStart);
                        args.Add(name.ToUpperInvariant(), "");								// WASFL 37221 - all comparisons of names aren't case insensitve in the code
                        state = 0;
                    }
                    else if (state == 1 && (c == '-' || c == '/'))
                    {
                        name = commandline.Substring(nameStart, i - nameStart);
                        args.Add(name.ToUpperInvariant(), "");								// WASFL 37221 - all comparisons of names aren't case insensitve in the code
                        state = 1;
                        nameStart = (i + 1);										// absorb the '-'
                    }
                    else if (state == 2 && c == '"')
                    {
                        state = 3;
                    }
                    else if (state == 2 && c == ' ')
                    {
                        String value = commandline.Substring(nameStart, i - nameStart);
                        // Surrounding quotes are removed only when the value both starts and ends
                        // with one. The result is then trimmed of surrounding spaces.
                        if (value.StartsWith("\"", StringComparison.Ordinal) && value.EndsWith("\"", StringComparison.Ordinal))
                            value = value.Substring(1, value.Length - 2);
                        args.Add(name.ToUpperInvariant(), value.Trim());						// WASFL 37221 - all comparisons of names aren't case insensitve in the code
                        state = 0;
                    }
                    else if (state == 2 && (c == '-' || c == '/'))
                    {
                        String value = commandline.Substring(nameStart, i - nameStart);
                        if (value.StartsWith("\"", StringComparison.Ordinal) && value.EndsWith("\"", StringComparison.Ordinal))
                            value = value.Substring(1, value.Length - 2);
                        // StringDictionary.Add throws on a repeated switch name. That lands in the
                        // catch at the end of this method, which shows the error and applies none
                        // of the switches.
                        args.Add(name.ToUpperInvariant(), value.Trim());						// WASFL 37221 - all comparisons of names aren't case insensitve in the code
                        state = 1;
                        nameStart = (i + 1);										// absorb the '-'
                    }
                    else if (state == 3 && c == '"')
                    {
                        state = 2;
                    }
                }
                // A final value is not followed by a space, so it is stored here. A trailing flag
                // still in state 1 at the end of the input is not stored.
                if (state == 2 || state == 3)
                {
                    String value = commandline.Substring(nameStart);
                    if (value.StartsWith("\"", StringComparison.Ordinal) && value.EndsWith("\"", StringComparison.Ordinal))
                        value = value.Substring(1, value.Length - 2);
                    args.Add(name.ToUpperInvariant(), value.Trim());							// WASFL 37221 - all comparisons of names aren't case insensitve in the code
                }

                // StringDictionary lookups ignore case and return null for a missing key, so null
                // here means the switch was not given.
                string system = args["SYSTEM"];
                //Get PISystem
                PISystem piSystem = this.Database.PISystem;
                // An unknown system name ends processing without a message. A SYSTEM switch
                // without DATABASE changes nothing by itself, because theDatabase then stays the
                // current database.
                if (system != null)
                {
                    piSystem = new PISystems()[system];
                    
                    if (piSystem == null)
                        return;
                }
                
                string database = args["DATABASE"];
                //Get database
                AFDatabase theDatabase = this.Database;
                if (database != null)
                {
                    theDatabase = piSystem.Databases[database];

                    if (theDatabase == null)
                        return;

                    // Switching to another database first applies pending edits, then runs the
                    // commit prompt for the current one. A refusal at either step abandons the
                    // whole command.
                    if (theDatabase != this.Database)
                    {
                        if (ApplyPendingChanges() == false)
                            return;

                        if (CommitPendingChanges(true) == false)
                            return;

                        databaseDeleted = false;
                        databaseDisconnected = false;
                        this.Database = theDatabase;
                        LoadDatabaseIntoUI();
                    }
                }
                // command line contains.
                string navigator = args["NAVIGATOR"];
                string path = args["PATH"];
                string selection = args["SELECTION"];

                AFNavigatorPlugIn navPlugIn = null;
                AFObject o = null;

                // An explicit navigator name wins. Otherwise the object found at PATH picks a
                // navigator by its type. The path is resolved against the database after any
                // switch above.
                if (!string.IsNullOrEmpty(navigator))
                {
                    navPlugIn = plugins[0].GetNavigatorPlugIn(navigator);
                }
                if (!string.IsNullOrEmpty(path))
                {
                    try
                    {
                        o = AFObject.FindObject(path, this.Database);
                    }
                    catch
                    {

                    }
                    if (navPlugIn == null && o != null)
                    {
                        navPlugIn = plugins[0].GetNavigatorPlugIn(o.GetType());
                    }
                }
                // The new state is applied, then recorded as the current history entry, and the
                // window is activated.
                if (navPlugIn != null || !string.IsNullOrEmpty(path))
                {
                    AFHistoryItem initial = new AFHistoryItem(navPlugIn, o, null, path, null, selection);
                    AFSelect(initial);
                    HistoryAdd(this.CurrentNavigatorPlugIn.AFCurrentState);
                    this.Activate();
                }
            }
            catch (Exception ex)
            {
                if ((ex is TargetInvocationException) && ex.InnerException != null)
                    ex = ex.InnerException;
                DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        #region Properties
        /// <summary>
        /// The checked spine button decides the current navigator, and its Tag holds the plug-in.
        /// The result is null when no button is checked or the Tag is not a navigator.
        /// </summary>
        private AFNavigatorPlugIn CurrentNavigatorPlugIn
        {
            get
            {
                if (this.browserSpine != null)
                {
                    ToolStripButton checkedButton = browserSpine.CheckedButton;
                    if (checkedButton != null)
                        return checkedButton.Tag as AFNavigatorPlugIn;
                }
                return null;
            }
        }

        private AFDatabase Database
        {
            get
            {
                return database;
            }
            set
            {
                bool isSimpleUser = true;

                if (value != null)
                {
                    try
                    {
                        isSimpleUser = false;
                    }
                    catch
                    {
                        isSimpleUser = true;
                    }
                }

                // Rewiring happens when either side is null, the database object differs, the
                // query date differs, or the system differs. Two nulls also pass this test, and
                // the null channel is registered again.
                if (database == null || value == null ||
                    database != value || database.QueryDate != value.QueryDate ||
                    database.PISystem != value.PISystem)
                {
                    // When the system stays the same, its ConnectChanged and Changed handlers
                    // remain attached and are not subscribed a second time; the database's Changed
                    // handler is always replaced. Callers that assign null first force the system
                    // handlers to be removed and then added again.
                    bool sameSystem = (database != null && value != null) ? object.Equals(database.PISystem, value.PISystem) : false;

                    // tear down events only when necessary
                    if (database != null)
                    {
                        if (value == null || !sameSystem)
                        {
                            database.PISystem.ConnectChanged -= new EventHandler(ConnectChanged);
                            database.PISystem.Changed -= new EventHandler<AFChangedEventArgs>(DatabasesChanged);
                        }
                        database.Changed -= new EventHandler<AFChangedEventArgs>(DatabaseChanged);

                        // The old channel is removed while the old names are still current, before
                        // database changes.
                        AFCopyData.RemoveProperty(this.Handle, channelID);
                    }

                    // Every real change, including a change to null, forgets an earlier
                    // disconnect.
                    databaseDisconnected = false;
                    database = value;

                    if (database != null)
                    {
                        channelID = AFCopyData.GetAFExplorerChannelID(database.PISystem.Name, database.Name);
                    }
                    else
                    {
                        channelID = AFCopyData.GetAFExplorerChannelID(null, null);
                    }

                    AFCopyData.SetProperty(this.Handle, channelID);

                    if (database != null)
                    {
                        // A non-null database sets ReadOnly to false here, which enables the
                        // check-in, undo and apply controls; a null database sets it to true.
                        this.ReadOnly = isSimpleUser;
                        if (!sameSystem)
                        {
                            database.PISystem.ConnectChanged += new EventHandler(ConnectChanged);
                            database.PISystem.Changed += new EventHandler<AFChangedEventArgs>(DatabasesChanged);
                        }
                        database.Changed += new EventHandler<AFChangedEventArgs>(DatabaseChanged);
                    }
                    else
                        this.ReadOnly = true;
                }

                if (database != null)
                {
                    SetName();
                }
            }
        }

        /// <summary>
        /// The setter also enables or disables the check-in, undo check-out and apply controls. The
        /// null checks let it run before InitializeComponent creates them.
        /// </summary>
        private bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;

                if (this.menuItemCheckIn != null)
                    this.menuItemCheckIn.Enabled = !value;
                if (this.menuItemUndoCheckOut != null)
                    this.menuItemUndoCheckOut.Enabled = !value;
                if (this.btnCheckIn != null)
                    this.btnCheckIn.Enabled = !value;
                if (this.btnUndoCheckOut != null)
                    this.btnUndoCheckOut.Enabled = !value;
                if (this.btnApplyChanges != null)
                    this.btnApplyChanges.Enabled = !value;
            }
        }
        #endregion
        #region Load/Save
        /// <summary>
        /// Hands the current database to each loaded plug-in, timing each assignment into
        /// DatabaseLoadTime. A plug-in that fails is reported and the rest still load. Then the
        /// method sets the query-date tooltip and restarts history with the current navigator's
        /// state as its only entry.
        /// </summary>
        void LoadDatabaseIntoUI()
        {
            if (plugins != null)
            {
                foreach (AFExplorerPlugIn plugin in plugins)
                {
                    if (plugin == null)
                        continue;
                    try
                    {
                        DateTime load = DateTime.UtcNow;
                        plugin.Database = database;
                        plugin.DatabaseLoadTime = DateTime.UtcNow - load;
                    }
                    catch (Exception ex)
                    {
                        DrawingHelper.DisplayErrorMessage(this, null, null, ex);
                    }
                }
            }

            try
            {
                if (database != null)
                {

                    // A query date of AFTime.MaxValue or later means the latest data; any earlier
                    // date is shown in local time.
                    if (database.QueryDate >= AFTime.MaxValue)
                    {
                        btnQueryDate.ToolTipText = AFExplorer.Properties.Resources.TT_QueryDateLatest;
                    }
                    else
                    {
                        string time = database.QueryDate.LocalTime.ToString();
                        btnQueryDate.ToolTipText = String.Format(CultureInfo.CurrentCulture, AFExplorer.Properties.Resources.TT_QueryDate, time);
                    }
                    
                }

                HistoryClear();
                if (database != null && this.CurrentNavigatorPlugIn != null)
                {
                    HistoryAdd(this.CurrentNavigatorPlugIn.AFCurrentState);
                }
            }
            catch (Exception err)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, err);
            }
        }

        /// <summary>
        /// Returns false when validation fails, the navigator cancels, or the user picks Cancel
        /// after a save error. It returns true otherwise, including when no navigator is checked.
        /// The order is: validate controls, let the navigator push its edits, apply system-level
        /// changes checked out to the user, then apply the database if it is dirty.
        /// </summary>
        internal bool ApplyPendingChanges()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                // The Explorer doesn't happily Apply changes while controls are validating
                // so let's make sure nothing is.
                if (!this.Validate())
                    return false;

                if (CurrentNavigatorPlugIn == null)
                    return true;

                System.ComponentModel.CancelEventArgs cancelArgs = new CancelEventArgs(false);
                CurrentNavigatorPlugIn.OnApplyChanges(this, cancelArgs);
                if (cancelArgs.Cancel)
                    return false;

                if (Database != null && Database.PISystem.HasItemsCheckedOutToMe)
                    Database.PISystem.ApplyChanges();
                if (Database != null && Database.IsDirty)
                    Database.ApplyChanges();

            }
            catch (Exception ex)
            {
                if (!HandleSaveException(ex))
                    return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            return true;
        }

        /// <summary>
        /// Asks the current navigator to drop its unapplied edits. Any exception is ignored,
        /// including the one raised when no navigator is checked.
        /// </summary>
        internal void CancelPendingChanges()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                CurrentNavigatorPlugIn.OnCancelChanges(this, EventArgs.Empty);
            }
            catch
            {
                
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// With askFirst true, the method returns true at once when neither the database nor its
        /// system has items checked out to the user; otherwise frmCommitChanges decides. Yes checks
        /// in, No keeps the check-outs, Abort undoes them, and anything else returns false. With
        /// askFirst false, both flags stay true and check-in runs without asking.
        /// </summary>
        bool CommitPendingChanges(bool askFirst)
        {
            if (Database == null)
                return true;

            try
            {
                bool databaseNeedsToCheckIn = true;
                bool pisystemNeedsToCheckIn = true;

                DialogResult askResult = DialogResult.Yes;

                if (askFirst)
                {
                    databaseNeedsToCheckIn = Database.HasItemsCheckedOutToMe;
                    pisystemNeedsToCheckIn = Database.PISystem.HasItemsCheckedOutToMe;

                    if (!databaseNeedsToCheckIn && !pisystemNeedsToCheckIn)
                        return true;

                    frmCommitChanges frmAsk = new frmCommitChanges();
                    askResult = frmAsk.ShowDialog(this);
                    frmAsk.Dispose();
                }

                if (askResult == DialogResult.Yes)
                {
                    // When the check-in dialog is turned off, the system is checked in on its own
                    // before the database; with the dialog on, only CheckInDatabase runs and is
                    // given that flag. An exception offers OK to continue or Cancel to return
                    // false.
                    bool showTheCheckInDialog = AFOperations.ShowTheCheckInDialog;
                    try
                    {
                        Cursor = Cursors.WaitCursor;

                        if (showTheCheckInDialog == false && AFOperations.CheckInPISystem(this, Database.PISystem, ref pisystemNeedsToCheckIn) == false)
                            return false;

                        if (!AFOperations.CheckInDatabase(this, Database, showTheCheckInDialog, ref databaseNeedsToCheckIn))
                            return false;
                    }
                    catch (Exception ex)
                    {
                        if ((ex is TargetInvocationException) && ex.InnerException != null)
                            ex = ex.InnerException;
                        string errorMessage = ex.Message + "\r\n\r\n" + AFExplorer.Properties.Resources.MSG_OKToExit;
                        askResult = MessageBox.Show(this, errorMessage, AFExplorer.Properties.Resources.TITLE_Error, MessageBoxButtons.OKCancel);
                        if (askResult == DialogResult.Cancel)
                            return false;
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }
                }
                else if (askResult == DialogResult.No)
                {
                    // no-op
                }
                else if (askResult == DialogResult.Abort)
                {
                    try
                    {
                        Cursor = Cursors.WaitCursor;

                        // Undo runs in the reverse order: database first, then the system. The
                        // system step runs only when the undo dialog is turned off.
                        bool showTheUndoCheckOutDialog = AFOperations.ShowTheUndoCheckOutDialog;
                        if (AFOperations.UndoDatabaseCheckOut(this, Database, false, showTheUndoCheckOutDialog, ref databaseNeedsToCheckIn) == false)
                            return false;

                        if (showTheUndoCheckOutDialog == false && AFOperations.UndoPISystemCheckOut(this, Database.PISystem, false, ref pisystemNeedsToCheckIn) == false)
                            return false;
                    }
                    catch (Exception ex)
                    {
                        if ((ex is TargetInvocationException) && ex.InnerException != null)
                            ex = ex.InnerException;
                        string errorMessage = ex.Message + "\r\n\r\n" + AFExplorer.Properties.Resources.MSG_OKToExit;
                        askResult = MessageBox.Show(this, errorMessage, AFExplorer.Properties.Resources.TITLE_Error, MessageBoxButtons.OKCancel);
                        if (askResult == DialogResult.Cancel)
                            return false;
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }
                }
                else
                    return false;

                // call OnCommit after everything is committed
                CancelEventArgs cancelArgs = new CancelEventArgs(false);
                if (plugins != null)
                {
                    foreach (AFExplorerPlugIn plugin in plugins)
                    {
                        if (plugin == null)
                            continue;
                        try
                        {
                            plugin.OnCommit(this, cancelArgs);
                            if (cancelArgs.Cancel)
                                return false;
                        }
                        catch (Exception ex)
                        {
                            if (!HandleSaveException(ex))
                                return false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                if (!HandleSaveException(ex))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Caches the system and database names for the reconnect dialog and SaveState, then builds
        /// the title. With DisplayPISystemPathInTitleBar set, the title format gets an empty name
        /// and is wrapped with the database path; otherwise the database name goes in directly. A
        /// query date before AFTime.MaxValue adds the date, and administrator mode wraps the whole
        /// title once more.
        /// </summary>
        void SetName()
        {
            if (database != null)
            {
                // set our cached system and database name
                strPISystem = database.PISystem.Name;
                strDatabase = database.Name;

                string queryDateString = null;
                if (OSIsoft.AF.UI.AFOperations.DisplayPISystemPathInTitleBar)
                {
                    if (database.QueryDate < OSIsoft.AF.Time.AFTime.MaxValue)
                        queryDateString = string.Format(CultureInfo.CurrentCulture, AFExplorer.Properties.Resources.TITLE_AFExplorerWithQueryDate, "", database.QueryDate.LocalTime.ToString());
                    else
                        queryDateString = string.Format(CultureInfo.CurrentCulture, AFExplorer.Properties.Resources.TITLE_AFExplorer, "");

                    if (queryDateString != null)
                        queryDateString = string.Format(CultureInfo.CurrentCulture, AFExplorer.Properties.Resources.FMT_TitleBarText, database.GetPath(), queryDateString);
                }
                else
                {
                    if (database.QueryDate < OSIsoft.AF.Time.AFTime.MaxValue)
                        queryDateString = string.Format(CultureInfo.CurrentCulture, AFExplorer.Properties.Resources.TITLE_AFExplorerWithQueryDate, strDatabase, database.QueryDate.LocalTime.ToString());
                    else
                        queryDateString = string.Format(CultureInfo.CurrentCulture, AFExplorer.Properties.Resources.TITLE_AFExplorer, strDatabase);
                }
                if (AFHelper.ApplicationIsInAdministratorMode())
                    queryDateString = String.Format(AFExplorer.Properties.Resources.FMT_RunningAsAdministrator, queryDateString);
                if (queryDateString != null)
                    this.Text = queryDateString;
            }
        }
        #endregion

        #region Palette 
        /// <summary>
        /// Opens the palette only when the persisted setting allows it. It never closes the
        /// palette.
        /// </summary>
        public void ActivatePalette()
        {
            if (showPalette == false)
                return;
            menuShowPalette.Checked = true;
            splitContainer2.Panel2Collapsed = !menuShowPalette.Checked;
        }

        /// <summary>
        /// Changes only what is shown now and leaves showPalette alone, so SaveState still writes
        /// the earlier setting.
        /// </summary>
        public void ShowPalette(bool show)
        {
            menuShowPalette.Checked = show;
            splitContainer2.Panel2Collapsed = !menuShowPalette.Checked;
        }


        /// <summary>
        /// <para>Shows or hides the palette and saves the new configuration so that it shows or hides 
        /// the next time the window is opened.
        /// </para>
        /// </summary>
        public void ShowPaletteAndChangeSetting(bool show)
        {
            showPalette = show;
            menuShowPalette.Checked = show;
            splitContainer2.Panel2Collapsed = !menuShowPalette.Checked;
        }

        #endregion
        #region Window State

        /// <summary>
        /// One try covers every read, so a value that fails to convert stops the values after it
        /// from loading. Booleans are parsed from the invariant-culture strings that SaveState
        /// writes.
        /// </summary>
        private void LoadState(object sender, Microsoft.Win32.RegistryKey key)
        {
            try
            {
                splitContainer1.BringToFront();

                // A stored split position is used only when it lies strictly between the splitter
                // width and the container width minus the splitter width. Example: with a width of
                // 800 and a splitter of 4, values 5 through 795 are applied and anything else
                // keeps the current distance. The default is 150.
                int split1 = Convert.ToInt32(key.GetValue("SplitPosition1", 150), CultureInfo.InvariantCulture);
                if (split1 > splitContainer1.SplitterWidth && split1 < splitContainer1.Width - splitContainer1.SplitterWidth)
                    splitContainer1.SplitterDistance = split1;

                int split2 = Convert.ToInt32(key.GetValue("SplitPosition2", splitContainer2.SplitterDistance), CultureInfo.InvariantCulture);
                if (split2 > splitContainer2.SplitterWidth && split2 < splitContainer2.Width - splitContainer2.SplitterWidth)
                    splitContainer2.SplitterDistance = split2;
                // The outer right panel is held at least as wide as the two inner panels' minimum
                // sizes added together, so the palette split can always respect both.
                splitContainer1.Panel2MinSize = splitContainer2.Panel1MinSize + splitContainer2.Panel2MinSize;
                menuViewToolbar.Checked = Convert.ToBoolean(key.GetValue("Toolbar", true), CultureInfo.InvariantCulture);
                toolStrip.Visible = menuViewToolbar.Checked;
                // With the toolbar shown, the outer split container starts at the toolbar's bottom
                // edge.
                if (toolStrip.Visible)
                    splitContainer1.Location = new Point(0, toolStrip.Bottom);
                menuViewStatusBar.Checked = Convert.ToBoolean(key.GetValue("StatusBar", true), CultureInfo.InvariantCulture);
                statusStrip.Visible = menuViewStatusBar.Checked;
                showPalette = Convert.ToBoolean(key.GetValue("ShowPalette", false), CultureInfo.InvariantCulture);
                menuShowPalette.Checked = showPalette;
                // A false setting collapses the palette panel. A true setting leaves the panel's
                // current collapsed state as it is.
                if (!showPalette)
                    splitContainer2.Panel2Collapsed = true;
                paletteSpine.ShowInfoBox = Convert.ToBoolean(key.GetValue("ShowPaletteInfoBox", true), CultureInfo.InvariantCulture);
                menuStatusBarShowID.Checked = Convert.ToBoolean(key.GetValue("ShowStatusBarID", false), CultureInfo.InvariantCulture);
                statusID.Visible = menuStatusBarShowID.Checked;
            }
            catch
            {
            }

        }

        /// <summary>
        /// SetName is called first so the cached names written at the end match the current
        /// database; with no database, the last cached names are written. Booleans are stored as
        /// invariant-culture strings so LoadState can parse them back.
        /// </summary>
        private void SaveState(object sender, Microsoft.Win32.RegistryKey key)
        {
            try
            {
                key.SetValue("SplitPosition1", splitContainer1.SplitterDistance);
                key.SetValue("SplitPosition2", splitContainer2.SplitterDistance);
                key.SetValue("ShowPalette", showPalette.ToString(CultureInfo.InvariantCulture));
                key.SetValue("ShowPaletteInfoBox", paletteSpine.ShowInfoBox.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Toolbar", menuViewToolbar.Checked.ToString(CultureInfo.InvariantCulture));
                key.SetValue("StatusBar", menuViewStatusBar.Checked.ToString(CultureInfo.InvariantCulture));
                key.SetValue("ShowStatusBarID", menuStatusBarShowID.Checked.ToString(CultureInfo.InvariantCulture));

                try
                {
                    if (database != null)
                    {
                        SetName();
                    }
                }
                catch
                {
                }

                key.SetValue("PISystem", strPISystem);
                key.SetValue("AFDatabase", strDatabase);
                key.SetValue("AFView", strView);
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Forces a full collection and waits for pending finalizers, tracing the start and the
        /// end. An exception is traced together with each inner exception's message on its own
        /// line.
        /// </summary>
        static void GarbageCollect()
        {
            try
            {
                Trace.WriteLine("GC Collect - start");
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Trace.WriteLine("GC Collect - done");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "EXCEPTION: {0}", ex.Message));
                while (ex.InnerException != null)
                {
                    Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, ">> {0}", ex.InnerException.Message));
                    ex = ex.InnerException;
                }
            }
        }

        /// <summary>
        /// Shows the error with an OK/Cancel choice. OK returns true, so the caller carries on as
        /// if the save succeeded; Cancel returns false. Either way handledError is set.
        /// </summary>
        private bool HandleSaveException(Exception ex)
        {
            handledError = true;

            if (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            string errorMessage = ex.Message + "\r\n\r\n" + AFExplorer.Properties.Resources.MSG_OKToIgnore;
            DialogResult result = MessageBox.Show(this, errorMessage, AFExplorer.Properties.Resources.TITLE_Error, MessageBoxButtons.OKCancel);
            if (result == DialogResult.Cancel)
                return false;

            return true;
        }

        #region History

        /// <summary>
        /// Records a visit. An item that PrettyMuchEqual matches to the current top replaces it in
        /// place instead of adding an entry. Otherwise every entry shifts one slot toward the end,
        /// the oldest drops off, and the new item becomes current. Example: visits A, B, C give
        /// back = [C, B, A].
        /// </summary>
        void HistoryAdd(AFHistoryItem item)
        {
            if (trackHistory == false)
                return;

            if (backHistory[0] != null && backHistory[0].PrettyMuchEqual(item))
            {
                // both the same so don't add
                backHistory[0] = item;
                return;
            }
            else if (backHistory[0] == null && item == null)
            {
                // no history to add
                return;
            }

            for (int i = (HISTORY_LENGTH - 1); i > 0; --i)
            {
                backHistory[i] = backHistory[i - 1];
            }
            if (item != null && item.PlugIn != null)
            {
                // Remembered so OnClosing can save it to the registry as the navigator to open
                // next time.
                LastPlugInLoaded = item.PlugIn.Name;
            }
            backHistory[0] = item;
            // Clearing slot 0 is enough to disable Forward, because HistoryForward and the button
            // state look only at that slot.
            forwardHistory[0] = null;
            // Back is available only when an entry exists beyond the current one.
            btnBack.Enabled = menuBack.Enabled = (backHistory[1] != null);
            btnForward.Enabled = menuForward.Enabled = false;
        }

        void HistoryClear()
        {
            for (int i = 0; i < HISTORY_LENGTH; ++i)
            {
                backHistory[i] = null;
                forwardHistory[i] = null;
            }
            btnBack.Enabled = menuBack.Enabled = false;
            btnForward.Enabled = menuForward.Enabled = false;
        }

        /// <summary>
        /// Example: from back = [C, B, A] with an empty forward stack, C is pushed so forward =
        /// [C], B is selected, and back becomes [B, A]. Back stays enabled because A remains, and
        /// Forward becomes enabled.
        /// </summary>
        void HistoryBack()
        {
            // Only go back if we can.
            if (backHistory[1] == null)
                return;
            
            try
            {
                trackHistory = false;

                // Push the current going back item that is currently being viewed onto
                // the stack of items to go back forward to.
                // Example
                //  f... 1 2 3 x ..b
                // x is the item being viewed and f# are the back items in the stack.  forward items.
                // b is the back items in the stack.  back items.
                // Pushing x onto the stack gives us
                //  fx 1 2 3 x ..b
                for (int i = (HISTORY_LENGTH - 1); i > 0; --i)
                {
                    forwardHistory[i] = forwardHistory[i - 1];
                }
                forwardHistory[0] = backHistory[0];

                // Go back one item so bring up what the user had previously selected.
                // This is represented by the right most item before the f items (i.e. 3).
                // This would be the navigator it was using and AFObject that was selected, etc.
                //  fx 1 2 3 x ..b
                if (backHistory != null)
                {
                    AFSelect(backHistory[1]);
                }
                else
                {
                    // nothing is selected.  Not valid condition...
                    AFSelect(null);
                }

                // Pop the history that was just restored off the stack.
                // We have gone from
                //   1 2 3 x ..b
                //  fx 1 2 3 x ..b
                // to
                //   1 2 3  ..b  
                //  fx 1 2 3 x ..b 
                for (int i = 1; i < HISTORY_LENGTH; ++i)
                {
                    backHistory[i - 1] = backHistory[i];
                }
                backHistory[HISTORY_LENGTH - 1] = null;

                // menus
                btnBack.Enabled = menuBack.Enabled = (backHistory[1] != null);
                btnForward.Enabled = menuForward.Enabled = (forwardHistory[0] != null);

           }
            finally
            {
                trackHistory = true;
            }
        }

        /// <summary>
        /// Continuing the example in HistoryBack: from back = [B, A] and forward = [C], C goes back
        /// on top as [C, B, A] and is selected. The forward stack then shifts left to empty, which
        /// disables Forward.
        /// </summary>
        void HistoryForward()
        {
            if (forwardHistory[0] == null)
                return;

            try
            {
                trackHistory = false;

                // Move the current item down to backs
                //   fx 1 2 3 x ..b
                //  1 2 3 x f1 f2 f3..b
                for (int i = (HISTORY_LENGTH - 1); i > 0; --i)
                {
                    backHistory[i] = backHistory[i - 1];
                }
                backHistory[0] = forwardHistory[0];

                // switch to the previous viewed module
                AFSelect(forwardHistory[0]);

                // Remove the on top of backHistory stack.  (The previous current item).
                //  1 2 3 x f1 f2 f3..b
                //  1 2 3 f1 f2 f3..b
                for (int i = 1; i < HISTORY_LENGTH; ++i)
                {
                    forwardHistory[i - 1] = forwardHistory[i];
                }
                forwardHistory[HISTORY_LENGTH - 1] = null;

                // Menus
                btnBack.Enabled = menuBack.Enabled = (backHistory[1] != null);
                btnForward.Enabled = menuForward.Enabled = (forwardHistory[0] != null);
            }
            finally
            {
                trackHistory = true;
            }
        }

        /// <summary>
        /// Applies a history item by assigning it to its navigator's AFCurrentState, then checks
        /// that navigator's spine button if another navigator is current. A failure at either step
        /// is shown in errorLabel over the view instead of a dialog. Success at the state step
        /// hides the label. Null items and items without a navigator are ignored.
        /// </summary>
        void AFSelect(AFHistoryItem item)
        {
            // null item is valid and indicates nothing selected.
            if (item == null)
                return;
            if (item.PlugIn == null)
                return;

            // select navigator and node
            try
            {
                item.PlugIn.AFCurrentState = item;
                errorLabel.Visible = false;
            }
            catch (Exception ex)
            {
                if ((ex is TargetInvocationException) && ex.InnerException != null)
                    ex = ex.InnerException;
                errorLabel.Text = ex.Message;
                errorLabel.Visible = true;
                errorLabel.BringToFront();
            }

            // if the last plugIn was selected clicking the control will change it.
            try
            {
                if (item.PlugIn != CurrentNavigatorPlugIn)
                    item.PlugIn.NavigationButton.Checked = true;
            }
            catch (Exception ex)
            {
                if ((ex is TargetInvocationException) && ex.InnerException != null)
                    ex = ex.InnerException;
                errorLabel.Text = ex.Message;
                errorLabel.Visible = true;
                errorLabel.BringToFront();
            }
        }

        #endregion


        #region Events

        /// <summary>
        /// May be raised off the UI thread, so it re-invokes itself on the window's thread. When
        /// the connection is lost and this window is active, the user is offered a reconnect, and
        /// Cancel leaves the flags unchanged. An inactive window only sets databaseDisconnected,
        /// which OnIdle handles later. Any exception is ignored.
        /// </summary>
        internal void ConnectChanged(object sender, EventArgs e)
        {
            Debug.WriteLine("frmAFExplorer ConnectChanged - entering");

            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new EventHandler(ConnectChanged), new object[] { sender, e });
                    return;
                }
                if (database != null && database.PISystem.ConnectionInfo.IsConnected == false)
                {
                    if (Form.ActiveForm == this)
                    {
                        var s = String.Format(CultureInfo.CurrentCulture, AFExplorer.Properties.Resources.Q_Reconnect, database.Name);
                        if (DrawingHelper.ShowRetryCancel(this, AFExplorer.Properties.Resources.TITLE_ConnectionLost, null, s) == DialogResult.Retry)
                        {
                            ConnectDatabaseDialog dlg = new ConnectDatabaseDialog(strPISystem, strDatabase);
                            try
                            {
                                // OK switches to the database chosen in the dialog, which opens
                                // with the cached system and database names. Any other result
                                // closes the window without applying or committing.
                                if (dlg.ShowDialog() == DialogResult.OK)
                                {
                                    this.Cursor = Cursors.WaitCursor;
                                    this.Database = dlg.Database;
                                    this.LoadDatabaseIntoUI();
                                }
                                else
                                {
                                    terminateNow = true;
                                    this.Close();
                                }
                            }
                            catch
                            {
                            }
                            finally
                            {
                                dlg.Dispose();
                                this.Cursor = Cursors.Default;
                            }
                        }
                    }
                    else
                        databaseDisconnected = true;
                }
            }
            catch
            {
                // ignore
            }

            Debug.WriteLine("frmAFExplorer ConnectChanged - exit");
        }

        /// <summary>
        /// Prompts for credentials only when all of these hold: the failure is a security
        /// exception, auto-prompting is allowed for this event, the registry flag is set, and this
        /// window is active. The checks run before marshalling to the UI thread.
        /// </summary>
        internal void ConnectFailed(object sender, PIConnectFailedEventArgs e)
        {
            try
            {
                PIServer piServer = e.PIServer;
                if (piservers != null && e.Exception != null && e.AllowAutoPrompt && e.Exception.IsSecurityException && piServer != null && Program.GetRegistryBool(kAutoPrompt, false))
                {
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new EventHandler<PIConnectFailedEventArgs>(ConnectFailed), new object[] { sender, e });
                        return;
                    }
                    if (Form.ActiveForm == this)
                        piServer.ConnectWithPrompt(this);
                }
            }
            catch
            {
                // ignore
            }
        }

        delegate void ChangedDelegate(object sender, AFChangedEventArgs e);
        /// <summary>
        /// Listens to the system's Changed event. A Delete whose ID is the open database's marks it
        /// deleted, and any UndeleteDone re-reads IsDeleted. OnIdle acts on the flag.
        /// </summary>
        internal void DatabasesChanged(object sender, AFChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ChangedDelegate(DatabasesChanged), new object[] { sender, e });
                return;
            }

            if (database != null && e != null)
            {
                if (e.Action == AFChangeAction.Delete && e.ID == database.ID)
                {
                    databaseDeleted = true;
                }
                else if (e.Action == AFChangeAction.UndeleteDone)
                {
                    databaseDeleted = database.IsDeleted;
                }
            }
        }

        internal void DatabaseChanged(object sender, AFChangedEventArgs e)
        {
            // Marshals to the UI thread, like the other change handlers, before touching the
            // title.
            if (this.InvokeRequired)
            {
                this.Invoke(new ChangedDelegate(DatabaseChanged), new object[] { sender, e });
                return;
            }

            // refresh it if it's been renamed
            if (this.database != null && e != null)
            {
                if (e.Action == AFChangeAction.Rename)
                    SetName();
            }
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Closes every other explorer window first, each through its own FormClosing checks. This
        /// window closes only if none of those closes threw and no other explorer window is left,
        /// so a window that cancelled its close keeps this one open too.
        /// </summary>
        void menuExit_Click(object sender, EventArgs e)
        {
            bool error = false;
            List<Form> list = new List<Form>(Application.OpenForms.Count);
            foreach (Form form in Application.OpenForms)
            {
                frmAFExplorer form2 = form as frmAFExplorer;
                if (form2 != null && form2 != this)
                    list.Add(form);
            }
            foreach (Form form2 in list)
            {
                try
                {
                    form2.Close();
                }
                catch (Exception ex)
                {
                    error = true;
                    if ((ex is TargetInvocationException) && ex.InnerException != null)
                        ex = ex.InnerException;
                    DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, ex.Message);
                }
            }

            if (error == false && IsLastForm)
                Close();
        }

        /// <summary>
        /// Applies pending changes, then shows the database picker. After an exception, the picker
        /// is shown again once the system it had chosen is disconnected; success or a cancelled
        /// dialog ends the loop.
        /// </summary>
        void menuDatabase_Click(object sender, EventArgs e)
        {
            handledError = false;
            if (ApplyPendingChanges() == false)
                return;

            bool keepLooping = true;
            DatabaseSearchDialog dlg = null;
            while (keepLooping)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    dlg = new DatabaseSearchDialog();
                    dlg.Database = this.database;
                    dlg.MultiSelect = false;
                    DialogResult dlgResult = dlg.ShowDialog(this);
                    if (dlgResult == DialogResult.OK)
                    {
                        PISystem oldSystem = null;
                        // A missing or deleted current database counts as deleted, which lets the
                        // switch skip the commit prompt.
                        if (database == null || database.IsDeleted)
                            databaseDeleted = true;
                        else
                            oldSystem = database.PISystem;

                        if ((databaseDeleted == true || databaseDisconnected == true) ||
                            (CommitPendingChanges(true)))
                        {
                            databaseDeleted = false;
                            databaseDisconnected = false;
                            // Assigning null first makes the setter unhook everything, so the next
                            // assignment rewires the events even if the picker returned the same
                            // database.
                            this.Database = null;
                            this.Database = dlg.Database;
                            this.LoadDatabaseIntoUI();

                            // Offered only when the system changed, it is connected, and the user
                            // would be an administrator there but for UAC. The default button is
                            // No.
                            if (database != null && oldSystem != database.PISystem && database.PISystem.ConnectionInfo.IsConnected &&
                                AFHelper.CurrentUserWouldBeAnAdminButIsNotBecauseOfUAC(database.PISystem))
                            {
                                string title = AFExplorer.Properties.Resources.TITLE_UAC;
                                string message = AFExplorer.Properties.Resources.Q_UAC_Elevate;

                                DialogResult yesNoResult = MessageBox.Show(this, message, title,
                                                                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                                                            MessageBoxDefaultButton.Button2);

                                if (yesNoResult == DialogResult.Yes)
                                {
                                    ProcessStartInfo startInfo = new ProcessStartInfo();
                                    startInfo.UseShellExecute = true;
                                    startInfo.WorkingDirectory = Application.StartupPath;
                                    startInfo.FileName = Application.ExecutablePath;
                                    startInfo.Verb = "runas";
                                    // Each value is quoted, so names containing spaces stay a
                                    // single argument.
                                    startInfo.Arguments = String.Format(@"/System=""{0}"" /Database=""{1}""", database.PISystem.Name, database.Name);
                                    IntPtr h = this.Handle;
                                    startInfo.ErrorDialog = true;
                                    startInfo.ErrorDialogParentHandle = this.Handle;
                                    Process.Start(startInfo);
                                    // The elevated copy is started before this process exits.
                                    // Application.Exit raises FormClosing on the open forms, so
                                    // the usual closing checks still run.
                                    Application.Exit();
                                }
                            }
                        }
                    }
                    else if (database == null || database.IsDeleted)
                        databaseDeleted = true;

                    keepLooping = false;
                }
                catch (Exception ex)
                {
                    if ((ex is TargetInvocationException) && ex.InnerException != null)
                        ex = ex.InnerException;
                    DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, ex.Message);
                    try
                    {
                        if (dlg.PISystem != null)
                            dlg.PISystem.Disconnect();
                    }
                    catch {}
                }
                finally
                {
                    if (dlg != null)
                    {
                        dlg.Dispose();
                        dlg = null;
                    }
                    this.Cursor = Cursors.Default;
                }
            }
        }
        
        /// <summary>
        /// Lets the user pick a query date and reopens the database as of that moment, keeping the
        /// current view.
        /// </summary>
        void btnQueryDate_Click(object sender, EventArgs e)
        {
            handledError = false;

            AFDatabase theDatabase = this.Database;

            if (IsDatabaseDeleted(theDatabase))
                return;

            DateTimeDialog dlg = null;
            try
            {
                if (ApplyPendingChanges() == false)
                    return;
                
                // ok, time to get the query date
                dlg = new DateTimeDialog();
                
                // At the latest-data setting the picker starts at the current time; otherwise it
                // starts at the current query date in local time.
                if (database.QueryDate >= AFTime.MaxValue)
                {
                    dlg.Value = DateTime.Now;
                }
                else
                {
                    dlg.Value = database.QueryDate.LocalTime;
                }

                if (dlg.ShowDialog(this, this.toolStrip.RectangleToScreen(this.btnQueryDate.Bounds)) == DialogResult.OK)
                {
                    // The view's state is captured before the switch and re-applied after
                    // LoadDatabaseIntoUI, so the same item stays selected.
                    AFHistoryItem item = CurrentNavigatorPlugIn.AFCurrentState;

                    // ApplyQueryDate returns the database as of the chosen moment, converted to
                    // UTC, or null, which is reported as no database.
                    AFDatabase newDatabase = database.ApplyQueryDate(new AFTime(dlg.Value).UtcTime);

                    if (newDatabase != null)
                    {
                        if (IsDatabaseDeleted(newDatabase))
                            return;
                        
                        if ((databaseDeleted == true || databaseDisconnected == true) ||
                            this.CommitPendingChanges(true))
                        {
                            databaseDeleted = false;
                            databaseDisconnected = false;
                            this.Database = newDatabase;
                            this.LoadDatabaseIntoUI();
                            this.AFSelect(item);
                        }
                    }
                    else 
                    {
                        DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, AFExplorer.Properties.Resources.MSG_NoDatabase);
                    }
                }
            }
            catch (Exception ex)
            {
                if ((ex is TargetInvocationException) && ex.InnerException != null)
                    ex = ex.InnerException;
                DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, ex.Message);
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                }
                this.Cursor = Cursors.Default;
            }
        }

        void menuView_Popup(object sender, EventArgs e)
        {
            menuViewToolbar.Checked = this.toolStrip.Visible;
            menuViewStatusBar.Checked = this.statusStrip.Visible;
        }

        /// <summary>
        /// Pending edits are applied before moving; if applying fails, the move does not happen.
        /// </summary>
        void menuViewBack_Click(object sender, EventArgs e)
        {
            handledError = false;
            try
            {
                if (ApplyPendingChanges())
                    HistoryBack();
            }
            catch (Exception err)
            {
                DrawingHelper.DisplayErrorMessage(this, menuBack.Text.Replace("&", ""), null, err);
            }
        }

        void menuViewForward_Click(object sender, EventArgs e)
        {
            handledError = false;
            try
            {    
                if (ApplyPendingChanges())
                    HistoryForward();
            }
            catch (Exception err)
            {
                DrawingHelper.DisplayErrorMessage(this, menuForward.Text.Replace("&", ""), null, err);
            }
        }

        void menuViewToolbar_Click(object sender, EventArgs e)
        {
            menuViewToolbar.Checked = !menuViewToolbar.Checked;
            this.toolStrip.Visible = menuViewToolbar.Checked;
            this.PerformLayout();
        }

        void menuViewStatusBar_Click(object sender, EventArgs e)
        {
            menuViewStatusBar.Checked = !menuViewStatusBar.Checked;
            statusStrip.Visible = menuViewStatusBar.Checked;
            this.PerformLayout();
        }

        void menuViewStatusBarShowID_Click(object sender, EventArgs e)
        {
            menuStatusBarShowID.Checked = !menuStatusBarShowID.Checked;
            statusID.Visible = menuStatusBarShowID.Checked;
            this.PerformLayout();
        }

        /// <summary>
        /// Unlike ShowPalette, this click also changes the persisted palette setting.
        /// </summary>
        void menuShowPalette_Click(object sender, EventArgs e)
        {
            menuShowPalette.Checked = !menuShowPalette.Checked;
            showPalette = menuShowPalette.Checked;
            splitContainer2.Panel2Collapsed = !menuShowPalette.Checked;
            this.PerformLayout();
        }

        void menuHelpAbout_Click(object sender, EventArgs e)
        {
            frmAbout frm = new frmAbout(plugins, database);
            frm.ShowDialog(this);
            frm.Dispose();
            // A collection is forced after the about box closes.
            GarbageCollect();
        }

        void menuHelpTopic_Click(object sender, EventArgs e)
        {
            try
            {
                AFHelp.ShowHelpToc();
            }
            catch (Exception ex)
            {
                if ((ex is TargetInvocationException) && ex.InnerException != null)
                    ex = ex.InnerException;
                DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, AFExplorer.Properties.Resources.ERR_HelpAccess + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Handles a deleted or disconnected database deferred from the change handlers. Only the
        /// active window prompts, so an inactive window keeps its flags until it is activated.
        /// Exceptions are ignored.
        /// </summary>
        void OnIdle(object sender, EventArgs e)
        {

            try
            {
                if ((databaseDeleted == true || databaseDisconnected == true) && Form.ActiveForm == this)
                {
                    SelectDatabaseOrClose();
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Looks the database up again by system and database GUIDs in a new PISystems collection
        /// instead of using the old objects. It returns null on any failure, or when either lookup
        /// finds nothing.
        /// </summary>
        AFDatabase RegetTheDatabase(AFDatabase originalDatabase)
        {
            if (originalDatabase == null)
                return null;

            AFDatabase db = null;
            try
            {
                System.Guid originalSystemID = originalDatabase.PISystem.ID;
                System.Guid originalDbId = originalDatabase.ID;

                originalDatabase = null;

                PISystems piSystems = new PISystems();
                if (piSystems != null)
                {
                    PISystem system = piSystems[originalSystemID];
                    if (system != null)
                    {
                        db = system.Databases[originalDbId];
                    }
                }
            }
            catch (Exception)
            {
            }

            return db;
        }

        /// <summary>
        /// After a disconnect, it first tries to reload the same database by ID and returns quietly
        /// if that database is connected and not deleted. Otherwise it asks whether to pick another
        /// database. No closes the window. Yes loops the picker until it succeeds, and cancelling
        /// the picker closes the window.
        /// </summary>
        void SelectDatabaseOrClose()
        {
            databaseDeleted = false;
            if (databaseDisconnected == true)
            {
                databaseDisconnected = false;
                if (database != null)
                {
                    AFDatabase newDatabase = RegetTheDatabase(database);
                    if (newDatabase != null && !newDatabase.IsDeleted && newDatabase.PISystem.ConnectionInfo.IsConnected)
                    {
                        databaseDeleted = false;
                        databaseDisconnected = false;
                        this.Database = null;
                        this.Database = newDatabase;
                        this.LoadDatabaseIntoUI();
                        return;
                    }
                }
            }

            if (database != null && !database.IsDeleted)
            {
                bool connected = database.PISystem.ConnectionInfo.IsConnected;
            }
            bool deleted = (database == null) || database.IsDeleted;

            // A null or deleted database gets the deleted wording, otherwise the connection-lost
            // wording. The name comes from the database, or from the cached name when the database
            // is gone.
            string title = deleted ? AFExplorer.Properties.Resources.TITLE_DatabaseDeleted : AFExplorer.Properties.Resources.TITLE_ConnectionLost;
            string message = deleted ? AFExplorer.Properties.Resources.Q_DeletedDatabase : AFExplorer.Properties.Resources.Q_NotConnectedDatabase;
            message = String.Format(CultureInfo.CurrentCulture, message, database != null ? database.Name : strDatabase);
            if (DrawingHelper.ShowQuestionMessage(this, title, null, message) == DialogResult.Yes)
            {
                bool keepLooping = true;
                DatabaseSearchDialog dlg = null;
                while (keepLooping)
                {
                    try
                    {
                        dlg = new DatabaseSearchDialog();
                        dlg.Database = this.database;
                        dlg.MultiSelect = false;
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            // Switches unless the picked database is the same one currently open
                            // and it is deleted; in that case the window closes.
                            if (database == null || !database.Equals(dlg.Database) || !database.IsDeleted)
                            {
                                databaseDeleted = false;
                                databaseDisconnected = false;
                                this.Database = null;
                                this.Database = dlg.Database;
                                this.LoadDatabaseIntoUI();
                            }
                            else
                            {
                                terminateNow = true;
                                Close();
                            }
                        }
                        else
                        {
                            terminateNow = true;
                            Close();
                        }

                        keepLooping = false;
                    }
                    catch (Exception ex)
                    {
                        if ((ex is TargetInvocationException) && ex.InnerException != null)
                            ex = ex.InnerException;
                        DrawingHelper.ShowErrorMessage(this, this.Text, null, ex.Message);
                        try
                        {
                            if (dlg.PISystem != null)
                                dlg.PISystem.Disconnect();
                        }
                        catch { }
                    }
                    finally
                    {
                        if (dlg != null)
                        {
                            dlg.Dispose();
                        }
                    }
                }
            }
            else
            {
                terminateNow = true;
                Close();
            }

            // If a disconnect was flagged again while the dialogs were open and this window is
            // active, the current database is reloaded, or the window closes when there is none.
            if ( databaseDisconnected == true)
            {
                if ( Form.ActiveForm == this )
                {

                    if (database != null)
                    {
                        databaseDeleted = false;
                        databaseDisconnected = false;
                        LoadDatabaseIntoUI();
                    }
                    else
                    {
                        terminateNow = true;
                        Close();
                    }
                }
            }
        }

	void OnLoad(object sender, EventArgs e)
	{
        // With a database, LoadDatabaseIntoUI restarts history; without one, history is only
        // cleared.
        if (database != null)
            LoadDatabaseIntoUI();
        else
        {
            PISystems pisystems = new PISystems();
            this.HistoryClear();
        }
        this.PerformLayout();

        if (database != null && this.CurrentNavigatorPlugIn != null)
        {
            // The constructor's requested selection is applied before the current state is
            // recorded, so history starts at it.
            if (initialSelection != null)
                AFSelect(initialSelection);
            HistoryAdd(this.CurrentNavigatorPlugIn.AFCurrentState);
        }

        // Navigator button states come from the registry values that SaveItemState wrote.
        browserSpine.UpdateItems(GetItemState(), false);
    }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            try
            {
                // The help topic depends on focus: the navigator spine and the palette share one
                // topic, and everything else opens the general overview. Setting Handled keeps the
                // request from reaching parent controls.
                if (browserSpine.ContainsFocus)
                    AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "IdentifyingMajorComponentsPSE.htm");
                else if (paletteSpine.ContainsFocus)
                    AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "IdentifyingMajorComponentsPSE.htm");
                else 
                    AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "OverviewOfThePISystemExplorer.htm");
            }
            catch (Exception ex)
            {
                if ((ex is TargetInvocationException) && ex.InnerException != null)
                    ex = ex.InnerException;
                DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, AFExplorer.Properties.Resources.ERR_HelpAccess + ex.Message);
            }
            hevent.Handled = true;
        }

        /// <summary>
        /// True when no other explorer window is open; other kinds of forms are ignored.
        /// </summary>
        bool IsLastForm
        {
            get
            {
                bool isLast = true;
                foreach (Form form in Application.OpenForms)
                {
                    frmAFExplorer form2 = form as frmAFExplorer;
                    if (form2 != null && form2 != this)
                    {
                        isLast = false;
                        break;
                    }
                }
                return isLast;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Ends the message loop when the last explorer window closes, even if other kinds of
            // forms remain open.
            if (IsLastForm)
                Application.ExitThread();
        }

        void OnClosing(object sender, FormClosingEventArgs e)
        {
            Debug.WriteLine("frmAFExplorer OnClosing ENTERING");

            // Another handler has already cancelled the close, so there is nothing to do.
            if (e.Cancel)
            {
                return;
            }

            // DisableWindowState blocks closing until EnableWindowState is called.
            if (DoNotAllowClose == true)
            {
                e.Cancel = true;
                return;
            }

            handledError = false;

            Control validController = DrawingHelper.GetValidationControl();
            try
            {
                // Focus moves to the hidden button, whose CausesValidation is false, so the move
                // itself triggers no validation; ApplyPendingChanges then validates explicitly.
                this.btnExitFocusControl.Focus();

                bool lastForm = IsLastForm;

                if (terminateNow == false)
                {
                    if (ApplyPendingChanges() == false)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // Check-in is offered only when no save error was accepted during apply, and
                    // only by the last explorer window.
                    if ( handledError == false )
                    {
                        if (lastForm)
                        {
                            if ( CommitPendingChanges(true) == false )
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }                

                // Clearing Database detaches the change handlers and removes the copy-data
                // channel. The system is disconnected only when no other explorer window remains.
                if (database != null)
                {
                    AFDatabase db = database;
                    this.Database = null;
                    if (lastForm)
                    {
                        db.PISystem.Disconnect();
                    }
                }

                if (!e.Cancel)
                {
                    
                    // Saved so the next window opens on the same navigator.
                    if (!string.IsNullOrEmpty(LastPlugInLoaded))
                    {
                        Program.SetRegistryString(ksLastPlugInLoaded, LastPlugInLoaded);
                    }
                    // Every plug-in is told the window closed. A plug-in that throws does not stop
                    // the rest, and a null slot also lands in the catch.
                    if (plugins != null)
                    {
                        foreach (AFExplorerPlugIn plugin in plugins)
                        {
                            try
                            {
                                plugin.OnClosed(this, EventArgs.Empty);
                            }
                            catch
                            {
                                // swallow any exceptions coming from the plug-ins
                            }
                        }
                    }
                }

                GarbageCollect();
            }
            catch
            {
                // swallow any exceptions coming from the plug-ins or anywhere else
            }
            finally
            {
                DrawingHelper.RestoreValidationControl(validController);

                // Navigator button states are persisted only when the close goes ahead.
                if (!e.Cancel)
                {
                    // Persist the last selected navigation bar at the last time the Explorer closed.
                    SaveItemState();
                }
            }
            Debug.WriteLine("frmAFExplorer OnClosing EXITING");
        }

        /// <summary>
        /// Writes the spine's current button states to the registry, ignoring any error.
        /// </summary>
        void SaveItemState()
        {
            try
            {
                if (this.browserSpine != null)
                    SaveItemState(this.browserSpine.ItemState);
            }
            catch (Exception)
            {
            }
        }

        #region Show in Single Page Mode
        
        /// <summary>
        /// Moves each toolbar item placed in the overflow into a new context menu and shows that
        /// menu. Adding an item to another strip removes it from its old one. Walking backwards
        /// while inserting at index 0 keeps the order: overflow items X then Y are met as Y then X
        /// and end up as [X, Y]. The toolbar's layout stays suspended until DropDownClosed resumes
        /// it, so the two handlers must run in pairs.
        /// </summary>
        void OverflowButton_DropDownOpening(object sender, EventArgs e)
        {
            this.overflowContextMenu = new ContextMenuStrip();
            this.overflowContextMenu.ShowImageMargin = false;
            this.overflowContextMenu.ShowCheckMargin = false;

            this.toolStrip.OverflowButton.DropDown = this.overflowContextMenu;

            ToolStripItemCollection toolStripItemCollection = this.toolStrip.Items;
            this.toolStrip.SuspendLayout();
            this.overflowContextMenu.SuspendLayout();

            for (int i = toolStripItemCollection.Count - 1; i > -1; i--)
            {
                ToolStripItem toolStripItem = toolStripItemCollection[i];
                if (toolStripItem.Placement == ToolStripItemPlacement.Overflow)
                {
                    this.overflowContextMenu.Items.Insert(0, toolStripItem);
                }
            }
            this.overflowContextMenu.ResumeLayout(false);
        }

        /// <summary>
        /// Moves the borrowed items back to the end of the toolbar and resumes the layout suspended
        /// in DropDownOpening.
        /// </summary>
        void OverflowButton_DropDownClosed(object sender, EventArgs e)
        {
            this.overflowContextMenu.SuspendLayout();
            ToolStripItem[] items = new ToolStripItem[this.overflowContextMenu.Items.Count];
            this.overflowContextMenu.Items.CopyTo(items, 0);
            this.toolStrip.Items.AddRange(items);
            this.overflowContextMenu.ResumeLayout(false);
            this.toolStrip.ResumeLayout(true);
        }

        #endregion Show in Single Page Mode

        #region Operations
        /// <summary>
        /// Applies edits without checking them in. Errors are reported under the Apply Changes menu
        /// text.
        /// </summary>
        void btnApply_Click(object sender, EventArgs e)
        {
            handledError = false;

            try
            {
                Cursor = Cursors.WaitCursor;
                ApplyPendingChanges();
            }
            catch (Exception ex)
            {
                string label = OSIsoft.AF.UI.AFMenu.GetMenuText(OSIsoft.AF.UI.AFMenu.MenuCommand.ApplyChanges, true);
                DrawingHelper.DisplayErrorMessage(this, label, null, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Check-in here is explicit, so CommitPendingChanges is called without the commit prompt.
        /// It runs only after the view's edits have been applied.
        /// </summary>
        void btnCheckIn_Click(object sender, EventArgs e)
        {
            handledError = false;

            try
            {
                Cursor = Cursors.WaitCursor;
                
                // Apply changes for the screen the user was last on.
                if (ApplyPendingChanges())
                {
                    // Now Commit the changes.
                    CommitPendingChanges(false);
                }
            }
            catch (Exception ex)
            {
                string label = OSIsoft.AF.UI.AFMenu.GetMenuText(OSIsoft.AF.UI.AFMenu.MenuCommand.CheckIn, true);
                DrawingHelper.DisplayErrorMessage(this, label, null, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Undoes the database check-out. When that undo succeeds, the database needs no check-in
        /// and the undo dialog is off, the system check-out is undone too and its result decides
        /// cancelChanges; otherwise cancelChanges follows the dialog flag. Unapplied edits are
        /// dropped only when everything was undone. The navigator's state is then assigned to
        /// itself so its setter runs again over the reverted objects.
        /// </summary>
        void btnUndoCheckOut_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                bool cancelChanges = false;
                bool checkInDatabaseIfNecessary = true;
                bool pisystemNeedsToCheckIn = false;

                bool showTheDialog = AFOperations.ShowTheUndoCheckOutDialog;
                bool undoCheckoutResult = AFOperations.UndoDatabaseCheckOut(this, this.Database, true, showTheDialog, ref checkInDatabaseIfNecessary);
                if (undoCheckoutResult && checkInDatabaseIfNecessary == false && showTheDialog == false)
                    cancelChanges = AFOperations.UndoPISystemCheckOut(this, this.Database.PISystem, true, ref pisystemNeedsToCheckIn);
                else
                    cancelChanges = showTheDialog;

                if (undoCheckoutResult)
                {
                    if (cancelChanges && checkInDatabaseIfNecessary == false && pisystemNeedsToCheckIn == false)
                    {
                        // just let the current changes go.
                        CancelPendingChanges();
                        CurrentNavigatorPlugIn.AFCurrentState = CurrentNavigatorPlugIn.AFCurrentState;
                    }
                }
            }
            catch (Exception ex)
            {
                string label = OSIsoft.AF.UI.AFMenu.GetMenuText(OSIsoft.AF.UI.AFMenu.MenuCommand.UndoCheckOut, true);
                DrawingHelper.DisplayErrorMessage(this, label, null, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Validates, refreshes the database from the server, drops unapplied edits, and then
        /// assigns the navigator's state to itself so its setter runs again with the refreshed
        /// objects.
        /// </summary>
        void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                if (!this.Validate())
                    return;

                AFOperations.Refresh(Database, true);

                CancelPendingChanges();

                CurrentNavigatorPlugIn.AFCurrentState = CurrentNavigatorPlugIn.AFCurrentState;
            }
            catch (Exception ex)
            {
                string label = OSIsoft.AF.UI.AFMenu.GetMenuText(OSIsoft.AF.UI.AFMenu.MenuCommand.Refresh, true);
                DrawingHelper.DisplayErrorMessage(this, label, null, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        void menuItemLoadLibrary_Click(object sender, EventArgs e)
        {
            AFOperations.LoadLibrary(this, Database);
        }

        void menuItemSaveAsLibrary_Click(object sender, EventArgs e)
        {
            AFOperations.SaveAsLibrary(this, Database);
        }

        #endregion

        #region Set To... Date


        /// <summary>
        /// Returns true and sets databaseDeleted when the database reports IsDeleted. Null counts
        /// as not deleted. Any exception from reading ModifyDate is ignored before IsDeleted is
        /// checked again.
        /// </summary>
        bool IsDatabaseDeleted(AFDatabase database)
        {
            if (database == null)
                return false;

            // Sometimes you cannot query the database date.  Let's try.
            if (!database.IsDeleted)
            {
                try
                {
                    DateTime dt = database.ModifyDate;
                }
                catch (Exception)
                {
                    
                }
            }

            if (database.IsDeleted)
            {
                databaseDeleted = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when the query date is already the latest. Otherwise it applies pending
        /// edits, switches to the latest-data database after the commit prompt, and reselects the
        /// item that was in view.
        /// </summary>
        void setToLatestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            handledError = false;
            AFDatabase theDatabase = this.Database;

            if (IsDatabaseDeleted(theDatabase))
                return;

            if (theDatabase != null)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;

                    if (theDatabase.QueryDate >= AFTime.MaxValue)
                    {
                        // already set to Latest
                        return;
                    }

                    if (ApplyPendingChanges() == false)
                        return;
                    
                    AFHistoryItem item = this.CurrentNavigatorPlugIn.AFCurrentState;

                    AFDatabase newDatabase = theDatabase.ApplyQueryDate(AFTime.MaxValue);

                    if (newDatabase != null)
                    {
                        if (IsDatabaseDeleted(newDatabase))
                            return;

                        if ((databaseDeleted == true || databaseDisconnected == true) ||
                            this.CommitPendingChanges(true))
                        {
                            databaseDeleted = false;
                            databaseDisconnected = false;
                            this.Database = newDatabase;
                            this.LoadDatabaseIntoUI();
                            this.AFSelect(item);
                        }
                    }
                    else
                    {
                        DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, AFExplorer.Properties.Resources.MSG_NoDatabase);
                    }
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(this, setToLatestToolStripMenuItem.Text, null, ex);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Same steps as setting to latest, but the query date is the current moment, AFTime.Now.
        /// </summary>
        void setToNowStripMenuItem_Click(object sender, EventArgs e)
        {
            handledError = false;
            AFDatabase theDatabase = this.Database;

            if (IsDatabaseDeleted(theDatabase))
                return;
            
            if (theDatabase != null)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;

                    if (ApplyPendingChanges() == false)
                        return;

                    AFHistoryItem item = this.CurrentNavigatorPlugIn.AFCurrentState;

                    AFDatabase newDatabase = theDatabase.ApplyQueryDate(AFTime.Now);

                    if (newDatabase != null)
                    {
                        if (IsDatabaseDeleted(newDatabase))
                            return;
                        
                        if ((databaseDeleted == true || databaseDisconnected == true) ||
                            this.CommitPendingChanges(true))
                        {
                            databaseDeleted = false;
                            databaseDisconnected = false;
                            this.Database = newDatabase;
                            this.LoadDatabaseIntoUI();
                            this.AFSelect(item);
                        }
                    }
                    else 
                    {
                        DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, AFExplorer.Properties.Resources.MSG_NoDatabase);
                    }
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(this, setToNowStripMenuItem.Text, null, ex);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        void setToTodayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            handledError = false;
            AFDatabase theDatabase = this.Database;

            if (IsDatabaseDeleted(theDatabase))
                return;
            
            if (theDatabase != null)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;

                    if (ApplyPendingChanges() == false)
                        return;

                    AFHistoryItem item = this.CurrentNavigatorPlugIn.AFCurrentState;

                    // DateTime.Now.Date is local midnight of today, so the database shows data as
                    // of the start of the day.
                    AFTime now = new AFTime(DateTime.Now.Date);

                    AFDatabase newDatabase = theDatabase.ApplyQueryDate(now);

                    if (newDatabase != null)
                    {
                        if (IsDatabaseDeleted(newDatabase))
                            return;

                        if ((databaseDeleted == true || databaseDisconnected == true) ||
                            this.CommitPendingChanges(true))
                        {
                            databaseDeleted = false;
                            databaseDisconnected = false;
                            this.Database = newDatabase;
                            this.LoadDatabaseIntoUI();
                            this.AFSelect(item);
                        }
                    }
                    else 
                    {
                        DrawingHelper.ShowErrorMessage(this, AFExplorer.Properties.Resources.TITLE_Error, null, AFExplorer.Properties.Resources.MSG_NoDatabase);
                    }
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(this, setToTodayToolStripMenuItem.Text, null, ex);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// The sender's owner is menuNavigator, whose Tag holds the right-clicked spine button, and
        /// that button's Tag holds the navigator. The new window shares this window's database,
        /// opens on that navigator, and does not restore position and state.
        /// </summary>
        void menuOpenInNewWindow_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripItem mi = sender as ToolStripItem;
                if (mi != null && mi.Owner != null)
                {
                    ToolStripButton btn = mi.Owner.Tag as ToolStripButton;
                    if (btn != null)
                    {
                        AFNavigatorPlugIn plugin = btn.Tag as AFNavigatorPlugIn;

                        if (plugin != null && !String.IsNullOrEmpty(plugin.Name))
                        {   
                            frmAFExplorer ifrm = new frmAFExplorer(Database, plugin.Name, null, null, true, bLangInstalled);
                            ifrm.Show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, menuOpenInNewWindow.Text, null, ex);
            }
        }

        void menuLanguageSettings_Click(object sender, EventArgs e)
        {
            try
            {
                InvokeMenuLanguageSettingsDialog();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, menuLanguageSettings.Text, null, ex);
            }
        }

        /// <summary>
        /// The help handler stays attached for the dialog's lifetime and is removed before the
        /// dialog is disposed.
        /// </summary>
        private void InvokeMenuLanguageSettingsDialog()
        {
            Form languageSettingDlg = null;
            try
            {
                languageSettingDlg = new LangSelectionContainer();
                languageSettingDlg.HelpRequested += new System.Windows.Forms.HelpEventHandler(LanguageSettingsHelpRequested);
                DialogResult answer = languageSettingDlg.ShowDialog();
            }
            finally
            {
                if (languageSettingDlg != null)
                {
                    languageSettingDlg.HelpRequested -= new System.Windows.Forms.HelpEventHandler(LanguageSettingsHelpRequested);
                    languageSettingDlg.Dispose();
                }
            }

        }

        private void LanguageSettingsHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "SettingTheAppearanceOfThePISystemExplorer.htm");
            hevent.Handled = true;
        }

        void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AFOperations.ShowOptionPages(this, null, null, null, false);
        }

        //Functionality around displaying the NavigationPane in one dialog box for modifying the navigation bar
        void navigationPaneOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no navigator buttons there is nothing to configure.
            if (this.browserSpine == null || this.browserSpine.Buttons == null || this.browserSpine.Buttons.Count <= 0)
                return;

            NavigationPaneOptions dlg = null;
            try
            {
                dlg = new NavigationPaneOptions();
                dlg.NavigationButtons = browserSpine.Buttons;
                dlg.BrowserSpine = browserSpine;
                DialogResult dlgResult = dlg.ShowDialog(this);
                // On OK, the dialog's choice for every button is applied to the spine, written to
                // the registry, and laid out. Any exception is ignored.
                if (dlgResult == DialogResult.OK)
                {
                    // update
                    Dictionary<ToolStripItem, MovableItemState> state = new Dictionary<ToolStripItem, MovableItemState>();
                    foreach (ToolStripItem item in browserSpine.Buttons)
                    {
                        state[item] = dlg.GetItemState(item);
                    }

                    browserSpine.UpdateItems(state, true);

                    // Persist
                    SaveItemState(state);

                    browserSpine.PerformLayout();
                }
            }
            catch (Exception)
            {
                //Ignore
            }
            finally
            {
                if (dlg != null)
                    dlg.Dispose();
            }
        }

        /// <summary>
        /// Stores each state as an integer under kItemStates, keyed by the button's Text, so
        /// buttons with the same Text share one value. A null or empty map writes nothing.
        /// </summary>
        void SaveItemState(Dictionary<ToolStripItem, MovableItemState> itemState)
        {
            if (itemState == null || itemState.Count <= 0)
                return;
            foreach (var kvp in itemState)
            {
                if (kvp.Key != null)
                    Program.SetRegistryInt(kItemStates, kvp.Key.Text, (int)kvp.Value);
            }
        }

        /// <summary>
        /// Reads back what SaveItemState wrote. A button with no stored value gets state 0, and
        /// without buttons the map is empty.
        /// </summary>
        Dictionary<ToolStripItem, MovableItemState> GetItemState()
        {
            Dictionary<ToolStripItem, MovableItemState> state = new Dictionary<ToolStripItem, MovableItemState>();

            if (this.browserSpine.Buttons == null || this.browserSpine.Buttons.Count <= 0)
                return state;

            foreach (var item in browserSpine.Buttons)
            {
                if (item == null)
                    continue;

                state[item] = (MovableItemState)Program.GetRegistryInt(kItemStates, item.Text, 0);
            }
            return state;
        }

        /// <summary>
        /// Opens the properties of the current database's system; with no database it does nothing.
        /// </summary>
        private void menuPISystem_Click(object sender, EventArgs e)
        {
            try
            {
                if (database != null)
                {
                    AFOperations.ShowProperties(this, database.PISystem, null, null, null, false);
                }
            }
            catch(Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, pisystemToolStripMenuItem.Text, null, ex);
            }
        }

        private void connectionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The window's readOnly value is passed on, so a read-only window opens the
                // connections view read-only.
                AFOperations.ShowPIConnections(this, database.PISystem, readOnly, true);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, connectionsToolStripMenuItem.Text, null, ex);
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer-built layout: the menus, the toolbar, the status strip, and two nested split
        /// containers. The outer container holds the navigator spine on the left. The inner one
        /// holds the view (with the error label, header and hidden focus button) and the palette on
        /// the right. Several menu items and toolbar buttons share one handler, and the MergeIndex
        /// values place items when menus are merged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAFExplorer));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuDatabase = new System.Windows.Forms.ToolStripMenuItem();
            this.databaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.queryDateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pisystemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemCheckIn = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemUndoCheckOut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemLoadLibrary = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSaveAsLibrary = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewToolbar = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewStatusBar = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewPalette = new System.Windows.Forms.ToolStripMenuItem();
            this.menuShowPalette = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.menuBack = new System.Windows.Forms.ToolStripMenuItem();
            this.menuForward = new System.Windows.Forms.ToolStripMenuItem();
            this.menuLanguageSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.goToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemTools = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.Apply = new System.Windows.Forms.Button();
            this.errorLabel = new System.Windows.Forms.Label();
            this.splitContainer1 = new OSIsoft.AF.UI.AFSplitContainer();
            this.browserSpine = new BrowserSpine();
            this.splitContainer2 = new OSIsoft.AF.UI.AFSplitContainer();
            this.headerViewer = new HeaderStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.btnExitFocusControl = new System.Windows.Forms.Button();
            this.paletteSpine = new DragPanel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.menuStatusBar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuStatusBarShowID = new System.Windows.Forms.ToolStripMenuItem();
            this.statusText = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusID = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuNavigator = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuOpenInNewWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.navigationPaneOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new GradientToolStrip();
            this.btnDatabase = new System.Windows.Forms.ToolStripButton();
            this.btnQueryDate = new System.Windows.Forms.ToolStripSplitButton();
            this.setToLatestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setToNowStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setToTodayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnPISystem = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnCheckIn = new System.Windows.Forms.ToolStripButton();
            this.btnUndoCheckOut = new System.Windows.Forms.ToolStripButton();
            this.btnApplyChanges = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.headerViewer.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.menuStatusBar.SuspendLayout();
            this.menuNavigator.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.CausesValidation = true;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDatabase,
            this.viewToolStripMenuItem,
            this.goToolStripMenuItem,
            this.toolStripMenuItemTools,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // menuDatabase
            // 
            this.menuDatabase.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.databaseToolStripMenuItem,
            this.queryDateToolStripMenuItem,
            this.pisystemToolStripMenuItem,
            this.connectionsToolStripMenuItem,
            this.toolStripSeparator7,
            this.menuItemCheckIn,
            this.menuItemUndoCheckOut,
            this.menuItemLoadLibrary,
            this.menuItemSaveAsLibrary,
            this.toolStripSeparator6,
            this.exitToolStripMenuItem});
            this.menuDatabase.MergeIndex = 100;
            this.menuDatabase.Name = "menuDatabase";
            resources.ApplyResources(this.menuDatabase, "menuDatabase");
            // 
            // databaseToolStripMenuItem
            // 
            this.databaseToolStripMenuItem.Image = global::AFExplorer.Properties.Resources.database;
            resources.ApplyResources(this.databaseToolStripMenuItem, "databaseToolStripMenuItem");
            this.databaseToolStripMenuItem.MergeIndex = 101;
            this.databaseToolStripMenuItem.Name = "databaseToolStripMenuItem";
            this.databaseToolStripMenuItem.Click += new System.EventHandler(this.menuDatabase_Click);
            // 
            // queryDateToolStripMenuItem
            // 
            this.queryDateToolStripMenuItem.Image = global::AFExplorer.Properties.Resources.calendar;
            resources.ApplyResources(this.queryDateToolStripMenuItem, "queryDateToolStripMenuItem");
            this.queryDateToolStripMenuItem.MergeIndex = 102;
            this.queryDateToolStripMenuItem.Name = "queryDateToolStripMenuItem";
            this.queryDateToolStripMenuItem.Click += new System.EventHandler(this.btnQueryDate_Click);
            // 
            // pisystemToolStripMenuItem
            // 
            this.pisystemToolStripMenuItem.Image = global::AFExplorer.Properties.Resources.PISystemProperties;
            resources.ApplyResources(this.pisystemToolStripMenuItem, "pisystemToolStripMenuItem");
            this.pisystemToolStripMenuItem.MergeIndex = 101;
            this.pisystemToolStripMenuItem.Name = "pisystemToolStripMenuItem";
            this.pisystemToolStripMenuItem.Click += new System.EventHandler(this.menuPISystem_Click);
            // 
            // connectionsToolStripMenuItem
            // 
            this.connectionsToolStripMenuItem.Name = "connectionsToolStripMenuItem";
            resources.ApplyResources(this.connectionsToolStripMenuItem, "connectionsToolStripMenuItem");
            this.connectionsToolStripMenuItem.Click += new System.EventHandler(this.connectionsToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.MergeIndex = 110;
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // menuItemCheckIn
            // 
            this.menuItemCheckIn.Image = global::AFExplorer.Properties.Resources.commit;
            resources.ApplyResources(this.menuItemCheckIn, "menuItemCheckIn");
            this.menuItemCheckIn.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemCheckIn.MergeIndex = 120;
            this.menuItemCheckIn.Name = "menuItemCheckIn";
            this.menuItemCheckIn.Click += new System.EventHandler(this.btnCheckIn_Click);
            // 
            // menuItemUndoCheckOut
            // 
            this.menuItemUndoCheckOut.Image = global::AFExplorer.Properties.Resources.uncommit;
            resources.ApplyResources(this.menuItemUndoCheckOut, "menuItemUndoCheckOut");
            this.menuItemUndoCheckOut.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemUndoCheckOut.MergeIndex = 121;
            this.menuItemUndoCheckOut.Name = "menuItemUndoCheckOut";
            this.menuItemUndoCheckOut.Click += new System.EventHandler(this.btnUndoCheckOut_Click);
            // 
            // menuItemLoadLibrary
            // 
            this.menuItemLoadLibrary.MergeIndex = 122;
            this.menuItemLoadLibrary.Name = "menuItemLoadLibrary";
            resources.ApplyResources(this.menuItemLoadLibrary, "menuItemLoadLibrary");
            this.menuItemLoadLibrary.Click += new System.EventHandler(this.menuItemLoadLibrary_Click);
            // 
            // menuItemSaveAsLibrary
            // 
            this.menuItemSaveAsLibrary.MergeIndex = 123;
            this.menuItemSaveAsLibrary.Name = "menuItemSaveAsLibrary";
            resources.ApplyResources(this.menuItemSaveAsLibrary, "menuItemSaveAsLibrary");
            this.menuItemSaveAsLibrary.Click += new System.EventHandler(this.menuItemSaveAsLibrary_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.MergeIndex = 130;
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.MergeIndex = 190;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuViewToolbar,
            this.menuViewStatusBar,
            this.menuViewPalette,
            this.toolStripSeparator2,
            this.menuRefresh,
            this.menuBack,
            this.menuForward,
            this.menuLanguageSettings});
            this.viewToolStripMenuItem.MergeIndex = 300;
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            this.viewToolStripMenuItem.DropDownOpening += new System.EventHandler(this.menuView_Popup);
            // 
            // menuViewToolbar
            // 
            this.menuViewToolbar.Checked = true;
            this.menuViewToolbar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuViewToolbar.MergeIndex = 310;
            this.menuViewToolbar.Name = "menuViewToolbar";
            resources.ApplyResources(this.menuViewToolbar, "menuViewToolbar");
            this.menuViewToolbar.Click += new System.EventHandler(this.menuViewToolbar_Click);
            // 
            // menuViewStatusBar
            // 
            this.menuViewStatusBar.Checked = true;
            this.menuViewStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuViewStatusBar.MergeIndex = 311;
            this.menuViewStatusBar.Name = "menuViewStatusBar";
            resources.ApplyResources(this.menuViewStatusBar, "menuViewStatusBar");
            this.menuViewStatusBar.Click += new System.EventHandler(this.menuViewStatusBar_Click);
            // 
            // menuViewPalette
            // 
            this.menuViewPalette.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuShowPalette,
            this.toolStripSeparator5});
            this.menuViewPalette.MergeIndex = 315;
            this.menuViewPalette.Name = "menuViewPalette";
            resources.ApplyResources(this.menuViewPalette, "menuViewPalette");
            // 
            // menuShowPalette
            // 
            this.menuShowPalette.Checked = true;
            this.menuShowPalette.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuShowPalette.Name = "menuShowPalette";
            resources.ApplyResources(this.menuShowPalette, "menuShowPalette");
            this.menuShowPalette.Click += new System.EventHandler(this.menuShowPalette_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.MergeIndex = 320;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menuRefresh
            // 
            this.menuRefresh.Image = global::AFExplorer.Properties.Resources.refresh;
            resources.ApplyResources(this.menuRefresh, "menuRefresh");
            this.menuRefresh.Name = "menuRefresh";
            this.menuRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // menuBack
            // 
            this.menuBack.Image = global::AFExplorer.Properties.Resources.back;
            resources.ApplyResources(this.menuBack, "menuBack");
            this.menuBack.MergeIndex = 321;
            this.menuBack.Name = "menuBack";
            this.menuBack.Click += new System.EventHandler(this.menuViewBack_Click);
            // 
            // menuForward
            // 
            this.menuForward.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.menuForward.Image = global::AFExplorer.Properties.Resources.forward;
            resources.ApplyResources(this.menuForward, "menuForward");
            this.menuForward.MergeIndex = 322;
            this.menuForward.Name = "menuForward";
            this.menuForward.Click += new System.EventHandler(this.menuViewForward_Click);
            // 
            // menuLanguageSettings
            // 
            this.menuLanguageSettings.Name = "menuLanguageSettings";
            resources.ApplyResources(this.menuLanguageSettings, "menuLanguageSettings");
            this.menuLanguageSettings.Click += new System.EventHandler(this.menuLanguageSettings_Click);
            // 
            // goToolStripMenuItem
            // 
            this.goToolStripMenuItem.MergeIndex = 400;
            this.goToolStripMenuItem.Name = "goToolStripMenuItem";
            resources.ApplyResources(this.goToolStripMenuItem, "goToolStripMenuItem");
            // 
            // toolStripMenuItemTools
            // 
            this.toolStripMenuItemTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem});
            this.toolStripMenuItemTools.MergeIndex = 500;
            this.toolStripMenuItemTools.Name = "toolStripMenuItemTools";
            resources.ApplyResources(this.toolStripMenuItemTools, "toolStripMenuItemTools");
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHelp,
            this.toolStripSeparator1,
            this.menuAbout});
            this.helpToolStripMenuItem.MergeIndex = 900;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // menuHelp
            // 
            this.menuHelp.Image = global::AFExplorer.Properties.Resources.help;
            resources.ApplyResources(this.menuHelp, "menuHelp");
            this.menuHelp.MergeIndex = 910;
            this.menuHelp.Name = "menuHelp";
            this.menuHelp.Click += new System.EventHandler(this.menuHelpTopic_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.MergeIndex = 950;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuAbout
            // 
            this.menuAbout.MergeIndex = 990;
            this.menuAbout.Name = "menuAbout";
            resources.ApplyResources(this.menuAbout, "menuAbout");
            this.menuAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
            // 
            // Apply
            // 
            resources.ApplyResources(this.Apply, "Apply");
            this.Apply.Name = "Apply";
            this.Apply.TabStop = false;
            this.Apply.UseVisualStyleBackColor = true;
            this.Apply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // errorLabel
            // 
            this.errorLabel.BackColor = System.Drawing.SystemColors.Info;
            this.errorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.errorLabel, "errorLabel");
            this.errorLabel.Name = "errorLabel";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel1.Controls.Add(this.browserSpine);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.TabStop = false;
            // 
            // browserSpine
            // 
            this.browserSpine.AdjustTheToolStripButtons = false;
            this.browserSpine.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.browserSpine, "browserSpine");
            this.browserSpine.Name = "browserSpine";
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer2.Panel1.Controls.Add(this.errorLabel);
            this.splitContainer2.Panel1.Controls.Add(this.headerViewer);
            this.splitContainer2.Panel1.Controls.Add(this.btnExitFocusControl);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.splitContainer2.Panel2.Controls.Add(this.paletteSpine);
            // 
            // headerViewer
            // 
            resources.ApplyResources(this.headerViewer, "headerViewer");
            this.headerViewer.CanOverflow = false;
            this.headerViewer.ForeColor = System.Drawing.Color.White;
            this.headerViewer.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.headerViewer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1});
            this.headerViewer.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.headerViewer.Name = "headerViewer";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // btnExitFocusControl
            // 
            this.btnExitFocusControl.CausesValidation = false;
            this.btnExitFocusControl.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnExitFocusControl, "btnExitFocusControl");
            this.btnExitFocusControl.Name = "btnExitFocusControl";
            this.btnExitFocusControl.TabStop = false;
            this.btnExitFocusControl.UseVisualStyleBackColor = true;
            // 
            // paletteSpine
            // 
            resources.ApplyResources(this.paletteSpine, "paletteSpine");
            this.paletteSpine.Name = "paletteSpine";
            this.paletteSpine.ShowInfoBox = true;
            // 
            // statusStrip
            // 
            this.statusStrip.ContextMenuStrip = this.menuStatusBar;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusText,
            this.statusID});
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            // 
            // menuStatusBar
            // 
            this.menuStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuStatusBarShowID});
            this.menuStatusBar.Name = "contextMenuStripStatusBar";
            resources.ApplyResources(this.menuStatusBar, "menuStatusBar");
            // 
            // menuStatusBarShowID
            // 
            this.menuStatusBarShowID.Name = "menuStatusBarShowID";
            resources.ApplyResources(this.menuStatusBarShowID, "menuStatusBarShowID");
            this.menuStatusBarShowID.Click += new System.EventHandler(this.menuViewStatusBarShowID_Click);
            // 
            // statusText
            // 
            this.statusText.BackColor = System.Drawing.Color.Transparent;
            this.statusText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.statusText, "statusText");
            this.statusText.Name = "statusText";
            // 
            // statusID
            // 
            this.statusID.BackColor = System.Drawing.Color.Transparent;
            this.statusID.Name = "statusID";
            resources.ApplyResources(this.statusID, "statusID");
            this.statusID.Spring = true;
            // 
            // menuNavigator
            // 
            this.menuNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOpenInNewWindow,
            this.navigationPaneOptionsToolStripMenuItem});
            this.menuNavigator.Name = "menuNavigator";
            resources.ApplyResources(this.menuNavigator, "menuNavigator");
            // 
            // menuOpenInNewWindow
            // 
            this.menuOpenInNewWindow.Name = "menuOpenInNewWindow";
            resources.ApplyResources(this.menuOpenInNewWindow, "menuOpenInNewWindow");
            this.menuOpenInNewWindow.Click += new System.EventHandler(this.menuOpenInNewWindow_Click);
            // 
            // navigationPaneOptionsToolStripMenuItem
            // 
            this.navigationPaneOptionsToolStripMenuItem.Name = "navigationPaneOptionsToolStripMenuItem";
            resources.ApplyResources(this.navigationPaneOptionsToolStripMenuItem, "navigationPaneOptionsToolStripMenuItem");
            this.navigationPaneOptionsToolStripMenuItem.Click += new System.EventHandler(this.navigationPaneOptionsToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.CanOverflow = false;
            this.toolStrip.CausesValidation = true;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnDatabase,
            this.btnQueryDate,
            this.btnPISystem,
            this.toolStripSeparator4,
            this.btnBack,
            this.btnForward,
            this.toolStripSeparator3,
            this.btnCheckIn,
            this.btnUndoCheckOut,
            this.btnApplyChanges,
            this.btnRefresh,
            this.toolStripSeparator8});
            this.toolStrip.Name = "toolStrip";
            // 
            // btnDatabase
            // 
            this.btnDatabase.Image = global::AFExplorer.Properties.Resources.database;
            resources.ApplyResources(this.btnDatabase, "btnDatabase");
            this.btnDatabase.Name = "btnDatabase";
            this.btnDatabase.Click += new System.EventHandler(this.menuDatabase_Click);
            // 
            // btnQueryDate
            // 
            this.btnQueryDate.AutoToolTip = false;
            this.btnQueryDate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setToLatestToolStripMenuItem,
            this.setToNowStripMenuItem,
            this.setToTodayToolStripMenuItem});
            this.btnQueryDate.Image = global::AFExplorer.Properties.Resources.calendar;
            resources.ApplyResources(this.btnQueryDate, "btnQueryDate");
            this.btnQueryDate.Name = "btnQueryDate";
            this.btnQueryDate.ButtonClick += new System.EventHandler(this.btnQueryDate_Click);
            // 
            // setToLatestToolStripMenuItem
            // 
            this.setToLatestToolStripMenuItem.Name = "setToLatestToolStripMenuItem";
            resources.ApplyResources(this.setToLatestToolStripMenuItem, "setToLatestToolStripMenuItem");
            this.setToLatestToolStripMenuItem.Click += new System.EventHandler(this.setToLatestToolStripMenuItem_Click);
            // 
            // setToNowStripMenuItem
            // 
            this.setToNowStripMenuItem.Name = "setToNowStripMenuItem";
            resources.ApplyResources(this.setToNowStripMenuItem, "setToNowStripMenuItem");
            this.setToNowStripMenuItem.Click += new System.EventHandler(this.setToNowStripMenuItem_Click);
            // 
            // setToTodayToolStripMenuItem
            // 
            this.setToTodayToolStripMenuItem.Name = "setToTodayToolStripMenuItem";
            resources.ApplyResources(this.setToTodayToolStripMenuItem, "setToTodayToolStripMenuItem");
            this.setToTodayToolStripMenuItem.Click += new System.EventHandler(this.setToTodayToolStripMenuItem_Click);
            // 
            // btnPISystem
            // 
            this.btnPISystem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPISystem.Image = global::AFExplorer.Properties.Resources.PISystemProperties;
            resources.ApplyResources(this.btnPISystem, "btnPISystem");
            this.btnPISystem.Name = "btnPISystem";
            this.btnPISystem.Click += new System.EventHandler(this.menuPISystem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // btnBack
            // 
            this.btnBack.Image = global::AFExplorer.Properties.Resources.back;
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.Click += new System.EventHandler(this.menuViewBack_Click);
            // 
            // btnForward
            // 
            this.btnForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnForward.Image = global::AFExplorer.Properties.Resources.forward;
            resources.ApplyResources(this.btnForward, "btnForward");
            this.btnForward.Name = "btnForward";
            this.btnForward.Click += new System.EventHandler(this.menuViewForward_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // btnCheckIn
            // 
            this.btnCheckIn.Image = global::AFExplorer.Properties.Resources.commit;
            resources.ApplyResources(this.btnCheckIn, "btnCheckIn");
            this.btnCheckIn.Name = "btnCheckIn";
            this.btnCheckIn.Click += new System.EventHandler(this.btnCheckIn_Click);
            // 
            // btnUndoCheckOut
            // 
            this.btnUndoCheckOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnUndoCheckOut.Image = global::AFExplorer.Properties.Resources.uncommit;
            resources.ApplyResources(this.btnUndoCheckOut, "btnUndoCheckOut");
            this.btnUndoCheckOut.Name = "btnUndoCheckOut";
            this.btnUndoCheckOut.Click += new System.EventHandler(this.btnUndoCheckOut_Click);
            // 
            // btnApplyChanges
            // 
            this.btnApplyChanges.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnApplyChanges.Image = global::AFExplorer.Properties.Resources.apply;
            resources.ApplyResources(this.btnApplyChanges, "btnApplyChanges");
            this.btnApplyChanges.Name = "btnApplyChanges";
            this.btnApplyChanges.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Image = global::AFExplorer.Properties.Resources.refresh;
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // frmAFExplorer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.Apply);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmAFExplorer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.Load += new System.EventHandler(this.OnLoad);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.headerViewer.ResumeLayout(false);
            this.headerViewer.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.menuStatusBar.ResumeLayout(false);
            this.menuNavigator.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
