/*
 * Hosts the units-of-measure editing screen inside a plug-in host: a browser control lists UOM
 * classes and a viewer control shows the UOMs of whatever the browser has selected. Selection and
 * focus events only set flags or mark the status stale, and the Application.Idle handler later
 * does the real work: it rebuilds the viewer, refreshes the host's status strip and header, opens
 * the security dialog and refreshes the search tooltip. Toolbar and menu commands hand creation,
 * import, export and security to AFOperations, with HostForm as the owner of dialogs and error
 * messages. Search options are checked drop-down items, kept mutually exclusive and persisted
 * through UserSettings under a per-form key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;

namespace AFPlugInUOM
{
    /// <summary>
    /// Form shown by UOMNavigatorPlugIn; it relies on the plug-in for the UOM database, the host's
    /// status strip and tool strips, and the search itself.
    /// </summary>
    internal class UOMDesignerForm : Form
    {
        /// <summary>
        /// Values stored in focus to record which of the two view controls last received focus;
        /// UpdateStatus reads it to pick whose selection ID to show.
        /// </summary>
        const int FOCUS_ON_TREE = 0;
        const int FOCUS_ON_VIEW = 1;

        /// <summary>
        /// Value name under which the chosen text search option is stored as an int in
        /// UserSettings.
        /// </summary>
        protected const string ksAFTextSearchOption = @"AFUITextSearchOption";
        /// <summary>
        /// Default key suffix used by GetSearchID when SearchRegistryName is empty.
        /// </summary>
        protected const string ksUOMNavigatorPlugIn = @"UOMNavigatorPlugIn";
        /// <summary>
        /// Parent key prefix for search settings; GetSearchID joins it with a backslash to the
        /// suffix.
        /// </summary>
        protected const string ksSearchPreferences = @"SearchPreferences";

        /// <summary>
        /// Cached search option; the AFUITextSearchOption getter overwrites it from the menu checks
        /// on every read, so the menu is the real source of truth.
        /// </summary>
        protected AFUITextSearchOption mAFTextSearchOption = AFUITextSearchOption.Contains;

        /// <summary>
        /// Time of the last status strip refresh, compared against AFOperations.LastOperation in
        /// the idle handler; DateTime.MinValue means the status is stale.
        /// </summary>
        private DateTime statusBarUpdate = DateTime.MinValue;
        private UOMNavigatorPlugIn plugin;
        private bool readOnly;
        /// <summary>
        /// Starts at 0, which equals FOCUS_ON_TREE, so before any focus event the status bar
        /// reports the browser's selection.
        /// </summary>
        private int focus;
        /// <summary>
        /// Set when the browser selection changes and cleared once the viewer is rebuilt, or when a
        /// search takes over the viewer.
        /// </summary>
        private bool browserChanged;
        /// <summary>
        /// Backing field of IgnoreCheckChange, which stops CheckedChanged handlers from re-entering
        /// while the code itself changes check marks.
        /// </summary>
        private bool mIgnoreCheckChange;
        protected bool mUpdateTheSearchToolTip = false;
        protected bool mEditSecurity = false;
        protected string mSearchRegistryName = null;

        /// <summary>
        /// The plug-in is saved before InitializeComponent so that everything after the designer
        /// call can reach the database and host through it.
        /// </summary>
        public UOMDesignerForm(UOMNavigatorPlugIn plugin)
        {
            // Save
            this.plugin = plugin;

            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Help
            this.AFBrowser.HelpFile = "PISystemExplorerUser.chm";
            this.AFBrowser.HelpTopic = "WorkingWithUnitsOfMeasure.htm";
            this.AFViewer.HelpFile = "PISystemExplorerUser.chm";
            this.AFViewer.HelpTopic = "WorkingWithUnitsOfMeasure.htm";


            // Set menu images
            using (AFMenu am = new AFMenu())
            {
                // Menu and toolbar images are borrowed from a temporary AFMenu, which the using
                // block disposes once the images are copied.
                this.menuItemImport.Image = am.GetMenuItem(AFMenu.MenuCommand.Import).Image;
                this.menuItemExport.Image = am.GetMenuItem(AFMenu.MenuCommand.Export).Image;

                this.btnNewUOMClass.Image = this.menuItemNewUOMClass.Image = am.GetMenuItem(AFMenu.MenuCommand.NewUOMClass).Image;
                this.btnNewUOM.Image = this.menuItemNewUOM.Image = am.GetMenuItem(AFMenu.MenuCommand.NewUOM).Image;

                this.btnSecurity.Image = this.menuItemSecurity.Image = am.GetMenuItem(AFMenu.MenuCommand.EditSecurity).Image;
            }

            // The idle handler drives deferred viewer, status and security updates; Dispose
            // removes it again.
            Application.Idle += new EventHandler(Application_Idle);

            // The tags must be set before GetSearchPreferences, because GetTextSearchOption and
            // SetTextSearchOption only recognise items whose Tag is an AFUITextSearchOption;
            // without them the stored option could not be read or applied.
            toolStripMenuItemContains.Tag = AFUITextSearchOption.Contains;
            toolStripMenuItemExactMatch.Tag = AFUITextSearchOption.ExactMatch;
            toolStripMenuItemStartsWith.Tag = AFUITextSearchOption.StartsWith;
            toolStripMenuItemEndsWith.Tag = AFUITextSearchOption.EndsWith;
            // The current option, Contains from the designer, is passed as the default, so it
            // stays checked when nothing has been saved yet.
            GetSearchPreferences();
            // Asks the first idle pass to build the search button tooltip from the restored
            // option.
            UpdateTheSearchToolTip = true;
        } // UOMDesignerForm

        /// <summary>
        /// Walks the tab order from the start and returns the first control with TabStop set, or
        /// null when none exists or the walk throws.
        /// </summary>
        private Control GetFirstTabbedControl()
        {
            Control firstControl = null;
            try
            {
                firstControl = GetNextControl(null, true);
                while (firstControl != null && !firstControl.TabStop)
                    firstControl = GetNextControl(firstControl, true);
            }
            catch (Exception)
            {
            }
            return firstControl;
        }

        private void SetFocus(Control control)
        {
            try
            {
                if (control != null)
                    control.Focus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// In the designer DesignMode is true, so the dialog font is applied only at run time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            bool bFirstInitialization = !DesignMode;
            try
            {
                // The target control is found before the font change and auto scaling, and focus
                // is set in the finally block so it is attempted even when base.OnLoad throws.
                Control firstTabbedControl = GetFirstTabbedControl();
                try
                {
                    if (bFirstInitialization)
                        Font = DrawingHelper.GetDialogFont(Font);
                    PerformAutoScale();
                    base.OnLoad(e);
                }
                finally
                {
                    if (firstTabbedControl != null)
                        SetFocus(firstTabbedControl);
                }
            }
            finally
            {
            }
        } // OnLoad

        /// <summary>
        /// Guards the base.Dispose() call inside Dispose(bool): Component.Dispose() calls the
        /// virtual Dispose(true) again, and the flag stops that nested call from repeating the
        /// parameterless dispose.
        /// </summary>
        private bool DisposedCalled
        {
            get;
            set;
        }

        protected override void Dispose(bool disposing)
        {
            // Call Application.Idle event BEFORE disposing the controls
            // so that the calls in the event handler will not fail.
            try
            {
                // Unsubscribing first keeps the idle handler from running against controls that
                // are being torn down; any failure here is ignored so disposal continues.
                Application.Idle -= Application_Idle;
            }
            catch (Exception)
            {
            }
            
            // Dispose of the components new Form(). This will call Dispose on all of the
            // controls in the components's Controls collection and also on any local
            // controls that are not in the form's control collection.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                if (!DisposedCalled)
                {
                    DisposedCalled = true;
                    base.Dispose();
                }
            }

            // Always call the base class Dispose().
            base.Dispose(disposing);
        } // Dispose

        /// <summary>
        /// Optional override for the registry key suffix; when null or empty GetSearchID falls back
        /// to ksUOMNavigatorPlugIn.
        /// </summary>
        [
        Browsable(true),
        Category("AF"),
        Description("Name to use for storing search information in the registry. If the collection is an AF SDK type then string is not needed unless an override is desired."),
        Bindable(true)
        ]
        public string SearchRegistryName
        {
            get
            {
                return mSearchRegistryName;
            }
            set
            {
                mSearchRegistryName = value;
            }
        } // SearchRegistryName

        public ToolStrip UOMToolStrip
        {
            get
            {
                return this.toolStrip1;
            }
        } // UOMToolStrip

        public AFViewControl AFBrowser
        {
            get
            {
                return this.afBrowser;
            }
        } // AFBrowser

        public AFViewControl AFViewer
        {
            get
            {
                return this.afViewer;
            }
        } // AFViewer

        /// <summary>
        /// Setting this pushes the flag to both view controls and disables class creation, UOM
        /// creation and import; export and security stay enabled.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                this.readOnly = value;
                this.afBrowser.ReadOnly = value;
                this.afViewer.ReadOnly = value;
                this.menuItemNewUOMClass.Enabled = !value;
                this.menuItemNewUOM.Enabled = !value;
                this.menuItemImport.Enabled = !value;
                this.btnNewUOMClass.Enabled = !value;
                this.btnNewUOM.Enabled = !value;
            }
        } // ReadOnly

        /// <summary>
        /// Write-only switch for the same creation and import items; UpdateStatus recomputes it
        /// from readOnly and the database's check-out state on every refresh, so a value set here
        /// lasts only until the next status update.
        /// </summary>
        public bool NewEnabled
        {
            set
            {
                this.btnNewUOM.Enabled = value;
                this.menuItemNewUOM.Enabled = value;
                this.btnNewUOMClass.Enabled = value;
                this.menuItemNewUOMClass.Enabled = value;
                this.menuItemImport.Enabled = value;
            }
        } // NewEnabled

        /// <summary>
        /// Owner window for dialogs and error messages: the host plug-in's parent form when plugin,
        /// its host and that form all exist, otherwise this form.
        /// </summary>
        private Form HostForm
        {
            get
            {
                return plugin != null && plugin.HostPlugIn != null && plugin.HostPlugIn.ParentForm != null ? plugin.HostPlugIn.ParentForm : this;
            }
        } // HostForm

        /// <summary>
        /// The viewer is first rebuilt from the browser's selection, so the UOM is selected within
        /// the collection that matches that selection.
        /// </summary>
        internal void SetViewerSelection(UOM uom)
        {
            // Set the viewer to UOM classes
            UpdateViewer();
            AFViewer.AFSelection = uom;
        } // SetViewerSelection

        /// <summary>
        /// Picks the viewer's content from the browser selection: a single UOMClass shows its UOMs;
        /// a list, as from a multi-selection, is flattened into the UOMs of every UOMClass in it
        /// while other items are skipped, so an empty list gives an empty collection; anything else
        /// shows the whole UOM database.
        /// </summary>
        private void UpdateViewer()
        {
            object selection = AFBrowser.AFSelection;

            UOMClass uomClass = selection as UOMClass;
            if (uomClass != null)
                AFViewer.AFSetObject(uomClass.UOMs);
            else
            {
                IList list = selection as IList;
                if (list != null)
                {
                    AFNamedCollectionList<UOM> listOfUOM = new AFNamedCollectionList<UOM>();
                    foreach (object item in list)
                    {
                        uomClass = item as UOMClass;
                        if (uomClass != null)
                        {
                            foreach (UOM uom in uomClass.UOMs)
                                listOfUOM.Add(uom);
                        }
                    }
                    AFViewer.AFSetObject(listOfUOM);
                }
                else
                    AFViewer.AFSetObject(plugin.UomDatabase);
            }

            // Update history and URL
            plugin.RaiseHistoryAdded();

            // Clean up
            this.browserChanged = false;
        } // UpdateViewer

        /// <summary>
        /// Re-updates the status bar
        /// </summary>
        internal void UpdateStatusSoon()
        {
            // Resetting to MinValue makes the next idle pass call UpdateStatus whenever
            // AFOperations.LastOperation is later than MinValue.
            statusBarUpdate = DateTime.MinValue;
        }

        /// <summary>
        /// Updates the status bar
        /// </summary>
        internal void UpdateStatus()
        {
            if (plugin != null && plugin.IsActive)
            {
                // Creation stays enabled only when the form is not read-only, a database exists,
                // and that database is either not checked out or checked out to the current user.
                NewEnabled = !readOnly && plugin.UomDatabase != null && (plugin.UomDatabase.CheckOutInfo == null || plugin.UomDatabase.CheckOutInfo.IsCheckedOutToMe);

                StatusStrip statusBar = plugin.HostPlugIn.StatusStrip;
                // The status text, ID and timestamp are written only when the host status strip is
                // visible; while it is hidden statusBarUpdate is not advanced, so idle passes keep
                // calling this method while LastOperation stays newer.
                if (statusBar != null && statusBar.Visible)
                {
                    plugin.HostPlugIn.StatusStripText = AFHelper.GetStatusText(plugin.UomDatabase);

                    string status = "";
                    Guid selectionID = Guid.Empty;
                    // With the tree focused the browser selection's ID is shown; with the viewer
                    // focused the viewer selection's ID, or the database ID when nothing is
                    // selected there.
                    if (focus == FOCUS_ON_TREE)
                        selectionID = AFHelper.GetID(AFBrowser.AFSelection);
                    else
                    {
                        if (AFViewer.AFSelection != null)
                            selectionID = AFHelper.GetID(AFViewer.AFSelection);
                        else if (plugin.UomDatabase != null)
                            selectionID = plugin.UomDatabase.ID;
                    }
                    if (status != "")
                    {
                        if (selectionID != Guid.Empty)
                            plugin.HostPlugIn.StatusStripID = status + "  " + selectionID.ToString();
                        else
                            plugin.HostPlugIn.StatusStripID = status;
                    }
                    else if (selectionID != Guid.Empty)
                        plugin.HostPlugIn.StatusStripID = selectionID.ToString();
                    else
                        plugin.HostPlugIn.StatusStripID = String.Empty;

                    // Update status bar time
                    this.statusBarUpdate = DateTime.UtcNow;
                }

                // String for the Viewer Header control
                string viewerHeaderText;
                // The header shows the selected class's name, the search results title when the
                // viewer holds a named UOM collection, the PI system name plus the
                // units-of-measure label, or that label alone when there is no database.
                if (AFBrowser.AFSelection is UOMClass)
                    viewerHeaderText = AFHelper.GetName(AFBrowser.AFSelection);
                else if (AFViewer.AFObject is AFNamedCollection<UOM>)
                    viewerHeaderText = Properties.Resources.TITLE_SearchResults;
                else if (plugin.UomDatabase != null)
                    viewerHeaderText = AFHelper.GetName(plugin.UomDatabase.PISystem) + " " + AFHelper.GetIdentityString(AFIdentity.UnitsOfMeasure);
                else
                    viewerHeaderText = AFHelper.GetIdentityString(AFIdentity.UnitsOfMeasure);

                plugin.HostPlugIn.ViewerHeaderText = viewerHeaderText;
            }
        }

        /// <summary>
        /// Status is marked stale only when focus really moves between the two controls, not on
        /// every Enter event.
        /// </summary>
        private void AFBrowser_FocusEnter(object sender, EventArgs e)
        {
            if (this.focus != FOCUS_ON_TREE)
            {
                this.focus = FOCUS_ON_TREE;
                UpdateStatusSoon();
            }
        } // AFBrowser_FocusEnter

        /// <summary>
        /// The viewer is not rebuilt here; the flag defers that to the idle handler, so several
        /// quick selection changes lead to one rebuild.
        /// </summary>
        private void AFBrowser_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            this.browserChanged = true;
            UpdateStatusSoon();
        } // AFBrowser_ItemSelected

        private void AFBrowser_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                // Double-click opens the Properties command of the control that was clicked;
                // failures are shown under that command's menu text.
                this.afBrowser.MenuSelect(AFMenu.MenuCommand.Properties);
                UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.Properties, true), null, ex);
            }
        } // AFBrowser_ItemDoubleClick

        private void AFViewer_GotFocus(object sender, EventArgs e)
        {
            if (this.focus != FOCUS_ON_VIEW)
            {
                this.focus = FOCUS_ON_VIEW;
                UpdateStatusSoon();
            }
        } // AFViewer_GotFocus

        private void AFViewer_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            UpdateStatusSoon();
        } // AFViewer_ItemSelected

        private void AFViewer_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                this.afViewer.MenuSelect(AFMenu.MenuCommand.Properties);
                UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.Properties, true), null, ex);
            }
        } // AFViewer_ItemDoubleClick

        private void btnNewUOMClass_Click(object sender, EventArgs e)
        {
            try
            {
                // With a class selected, creation runs through the browser's own menu command
                // after giving it focus; otherwise AFOperations adds the class to the database's
                // UOMClasses. A null UomDatabase throws here and ends in the error message below.
                if (AFBrowser.AFSelection is UOMClass)
                {    // Put class creation UI in browser
                    AFBrowser.Focus();
                    AFBrowser.MenuSelect(AFMenu.MenuCommand.NewUOMClass);
                }
                else
                {
                    AFOperations.NewUOMClass(HostForm, plugin.UomDatabase.UOMClasses, null);
                }

                // Re-update the status bar
                UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewUOMClass, true), null, ex);
            }
        } // btnNewUOMClass_Click

        private void btnNewUOM_Click(object sender, EventArgs e)
        {
            try
            {
                // The reference UOM for the new unit is the viewer's selected UOM first, then the
                // selected class's canonical UOM; with neither, the user is told to select
                // something first.
                if (AFViewer.AFSelection is UOM)
                    AFOperations.NewUOM(HostForm, plugin.UomDatabase.UOMs, null, (UOM)AFViewer.AFSelection);
                else if (AFBrowser.AFSelection is UOMClass)
                    AFOperations.NewUOM(HostForm, plugin.UomDatabase.UOMs, null, ((UOMClass)AFBrowser.AFSelection).CanonicalUOM);
                else
                    MessageBox.Show(HostForm, Properties.Resources.MSG_MustSelectBeforeCreate, AFMenu.GetMenuText(AFMenu.MenuCommand.NewUOM, true));
                // Runs in all three branches, including after the message box.
                AFViewer.Focus();

                // Re-update the status bar
                UpdateStatusSoon();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.NewUOM, true), null, ex);
            }
        } // btnNewUOM_Click

        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                // Import and export act on the whole UOM database; errors are shown under the
                // matching menu text rather than propagated.
                AFOperations.Import(HostForm, plugin.UomDatabase);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.Import, true), null, ex);
            }
        } // btnImport_Click

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                AFOperations.Export(HostForm, plugin.UomDatabase);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.Export, true), null, ex);
            }
        } // btnExport_Click

        private void menuItemSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // The host's standard tool strip is made visible before focus moves to the search
                // box.
                if (!plugin.HostPlugIn.StandardToolStrip.Visible)
                    plugin.HostPlugIn.StandardToolStrip.Visible = true;

                txtSearch.Focus();
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, null, null, ex);
            }
        } // menuItemSearch_Click

        private void btnSearch_ButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Wait cursor calls are reference counted per control, so the finally block's
                // matching call is needed to bring the cursor back.
                SetWaitCursor(HostForm, true);

                plugin.TextSearch(txtSearch.Text, SearchOptions);
                // Clearing the flag keeps a pending browser selection change from being applied by
                // the idle handler after the search.
                browserChanged = false;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, btnSearch.Text, null, ex);
            }
            finally
            {
                SetWaitCursor(HostForm, false);
            }
        } // btnSearch_ButtonClick

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData must equal Return exactly, so Enter combined with a modifier key does not
            // search; unlike the button, this path sets no wait cursor.
            if (e.KeyData == Keys.Return && plugin != null)
            {
                try
                {
                    plugin.TextSearch(txtSearch.Text, SearchOptions);
                    browserChanged = false;
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(HostForm, btnSearch.Text, null, ex);
                }
            }
        } // txtSearch_KeyDown

        private void btnSecurity_Click(object sender, EventArgs e)
        {
            // Only sets a flag; the idle handler clears it and opens the security dialog on the
            // next idle pass.
            EditSecurity = true;
        } // btnSecurity_Click

        protected void EditUOMSecurity()
        {
            try
            {
                AFOperations.EditSecurity(HostForm, plugin.UomDatabase);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(HostForm, AFMenu.GetMenuText(AFMenu.MenuCommand.EditSecurity, true), null, ex);
            }
        } // EditUOMSecurity

        protected bool EditSecurity
        {
            get
            {
                return mEditSecurity;
            }
            set
            {
                mEditSecurity = value;
            }
        } // EditSecurity

        /// <summary>
        /// Idle passes run the deferred work in a fixed order: pending security edit, then the
        /// tooltip refresh even while the plug-in is inactive, and only when active the viewer
        /// rebuild followed by the status refresh.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            // Guards against an idle event reaching a form that is already disposed.
            if (IsDisposed)
                return;

            // Idle events are used instead of other control events (such as SelectedIndexChanged)
            // due to performance and memory concerns.

            if (EditSecurity)
            {
                EditSecurity = false;
                // The flag is cleared before the dialog opens, so further idle events raised while
                // the dialog is up do not open it again.
                EditUOMSecurity();
            }

            try
            {
                if (UpdateTheSearchToolTip) // Do this before checking for plugin being active
                {
                    UpdateTheSearchToolTip = false;
                    UpdateSearchToolTip();
                }

                // Don't allow being called when not active
                if (plugin != null && plugin.IsActive)
                {
                    // Update current viewer
                    if (this.browserChanged)
                        UpdateViewer();

                    // Update status strip
                    if (AFOperations.LastOperation > this.statusBarUpdate)
                        UpdateStatus();
                }
            }
            catch (Exception ex)
            {
                // Don't display warning message box each time an idle event is processed!
                
		// Display message in status bar
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                // Errors from an idle pass go to the status strip instead of a message box,
                // because idle fires repeatedly; a TargetInvocationException is unwrapped first so
                // the inner message is shown.
                plugin.HostPlugIn.StatusStripText = ex.Message;
            }
        }

        /// <summary>
        /// Reading re-derives the option from the menu checks and writing re-checks the menu, so
        /// the field and the menu cannot drift apart.
        /// </summary>
        protected AFUITextSearchOption AFUITextSearchOption
        {
            get
            {
                mAFTextSearchOption = GetTextSearchOption();
                return mAFTextSearchOption;
            }
            set
            {
                mAFTextSearchOption = value;
                SetTextSearchOption(mAFTextSearchOption);
            }
        } // AFUITextSearchOption

        /// <summary>
        /// Returns the tag of the last checked tagged item in drop-down order, or None when no
        /// tagged item is checked.
        /// </summary>
        protected AFUITextSearchOption GetTextSearchOption()
        {
            AFUITextSearchOption textSearchOption = AFUITextSearchOption.None;
            for (int index = 0; index < this.btnSearch.DropDownItems.Count; index++)
            {
                ToolStripMenuItem tsItem = this.btnSearch.DropDownItems[index] as ToolStripMenuItem;
                if (tsItem != null && tsItem.Checked && tsItem.Tag is AFUITextSearchOption)
                    textSearchOption = (AFUITextSearchOption)tsItem.Tag;
            }
            return textSearchOption;
        } // GetTextSearchOption

        /// <summary>
        /// Only CheckOnClick items with an option tag are touched; the item whose tag equals the
        /// option is checked and the others unchecked. IgnoreCheckChange keeps their CheckedChanged
        /// handlers from saving preferences while this runs.
        /// </summary>
        protected void SetTextSearchOption(AFUITextSearchOption searchOption)
        {
            try
            {
                IgnoreCheckChange = true;
                for (int index = 0; index < this.btnSearch.DropDownItems.Count; index++)
                {
                    ToolStripMenuItem tsItem = this.btnSearch.DropDownItems[index] as ToolStripMenuItem;
                    if (tsItem != null && tsItem.CheckOnClick && tsItem.Tag is AFUITextSearchOption)
                        tsItem.Checked = (tsItem.Tag.Equals(searchOption));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IgnoreCheckChange = false;
            }
        } // SetTextSearchOption

        /// <summary>
        /// Built afresh on each read from the Name field, the current option and
        /// UserSettings.MaximumQueryCount, so a change of option or query size applies to the next
        /// search.
        /// </summary>
        protected SearchOptions SearchOptions
        {
            get
            {
                return new SearchOptions(AFSearchField.Name, AFUITextSearchOption, true, UserSettings.MaximumQueryCount);
            }
        } // SearchOptions

        protected bool IgnoreCheckChange
        {
            get
            {
                return mIgnoreCheckChange;
            }
            set
            {
                mIgnoreCheckChange = value;
            }
        } // IgnoreCheckChange

        /// <summary>
        /// Unchecks every tagged option except the given one, with IgnoreCheckChange set so the
        /// resulting CheckedChanged events return at once.
        /// </summary>
        protected void ClearOptionChecks(ToolStripMenuItem ignore)
        {
            try
            {
                IgnoreCheckChange = true;
                for (int index = 0; index < this.btnSearch.DropDownItems.Count; index++)
                {
                    ToolStripMenuItem tsItem = this.btnSearch.DropDownItems[index] as ToolStripMenuItem;
                    if (tsItem != null && tsItem != ignore && tsItem.Tag is AFUITextSearchOption)
                        tsItem.Checked = false;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IgnoreCheckChange = false;
            }
        } // ClearOptionChecks

        /// <summary>
        /// Keeps exactly one option checked. Clicking unchecked ExactMatch checks it, and this
        /// clears Contains and the others. Clicking an already checked item unchecks it through
        /// CheckOnClick, so it is checked again here and stays selected.
        /// </summary>
        protected void VerifyOptionChecks(ToolStripMenuItem item)
        {
            if (item == null)
                return;
            // Setting Checked inside this method raises CheckedChanged again; the flag turns those
            // nested calls into no-ops.
            if (IgnoreCheckChange)
                return;
            try
            {
                IgnoreCheckChange = true;

                // At least one needs to me checked
                if (item != null && !item.Checked)
                    item.Checked = true;
                ClearOptionChecks(item);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Refresh the toolTip
                UpdateTheSearchToolTip = true;

                // Update the configuration file so that on next use of app the same settings will be active
                SaveSearchPreferences();

                IgnoreCheckChange = false;
            }
        } // VerifyOptionChecks

        /// <summary>
        /// Builds the settings key: with no SearchRegistryName it yields
        /// SearchPreferences\UOMNavigatorPlugIn, and with the name X it yields SearchPreferences\X.
        /// </summary>
        protected string GetSearchID()
        {
            string searchID = null;
            if (!string.IsNullOrEmpty(SearchRegistryName))
            {
                searchID = SearchRegistryName;
            }
            if (searchID == null)
                searchID = ksUOMNavigatorPlugIn;
            if (!string.IsNullOrEmpty(searchID))
                searchID = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", ksSearchPreferences, searchID);
            return searchID;
        } // GetSearchID

        protected void GetSearchPreferences()
        {
            try
            {
                string id = GetSearchID();
                if (!string.IsNullOrEmpty(id))
                {
                    // The current option is passed as the default, so a missing setting leaves the
                    // menu unchanged; assigning the property re-checks the menu.
                    AFUITextSearchOption = (AFUITextSearchOption)UserSettings.GetInt(id, ksAFTextSearchOption, (int)AFUITextSearchOption);
                }
            }
            catch (Exception)
            {
            }
        } // GetSearchPreferences

        protected void SaveSearchPreferences()
        {
            try
            {
                string id = GetSearchID();
                if (!string.IsNullOrEmpty(id))
                {
                    // Saves the option derived from the checked items at the moment of the call.
                    UserSettings.SaveInt(id, ksAFTextSearchOption, (int)AFUITextSearchOption);
                }
            }
            catch (Exception)
            {
            }
        } // SaveSearchPreferences

        private void toolStripMenuItemContains_CheckedChanged(object sender, EventArgs e)
        {
            VerifyOptionChecks(sender as ToolStripMenuItem);
        } // toolStripMenuItemContains_CheckedChanged

        private void toolStripMenuItemExactMatch_CheckedChanged(object sender, EventArgs e)
        {
            VerifyOptionChecks(sender as ToolStripMenuItem);
        } // toolStripMenuItemExactMatch_CheckedChanged

        private void toolStripMenuItemStartsWith_CheckedChanged(object sender, EventArgs e)
        {
            VerifyOptionChecks(sender as ToolStripMenuItem);
        } // toolStripMenuItemStartsWith_CheckedChanged

        private void toolStripMenuItemEndsWith_CheckedChanged(object sender, EventArgs e)
        {
            VerifyOptionChecks(sender as ToolStripMenuItem);
        } // toolStripMenuItemEndsWith_CheckedChanged

        protected bool UpdateTheSearchToolTip
        {
            get
            {
                return mUpdateTheSearchToolTip;
            }
            set
            {
                mUpdateTheSearchToolTip = value;
            }
        } // UpdateTheSearchToolTip

        /// <summary>
        /// Joins the captions of all checked drop-down items, mnemonic ampersands removed, with the
        /// resource separator, and formats the result into the search settings tooltip resource;
        /// with one option checked the text is just that item's caption.
        /// </summary>
        protected string GetSearchTip()
        {
            string text = "";
            string sep = Properties.Resources.LABEL_SemicolonSeparator;
            for (int index = 0; index < this.btnSearch.DropDownItems.Count; index++)
            {
                ToolStripMenuItem item = this.btnSearch.DropDownItems[index] as ToolStripMenuItem;
                if (item != null && item.Checked)
                {
                    string cur = DrawingHelper.StripAmpersand(item.Text);
                    if (!string.IsNullOrEmpty(text))
                        text = string.Format(CultureInfo.InvariantCulture, @"{0}{1}{2}", text, sep, cur);
                    else
                        text = cur;
                }
            }
            string tip = string.Format(CultureInfo.InvariantCulture, Properties.Resources.TT_SearchSettings, text);
            return tip;
        } // GetSearchTip

        protected void UpdateSearchToolTip()
        {
            this.btnSearch.ToolTipText = GetSearchTip();
        } // UpdateSearchToolTip

        /// <summary>
        /// Lets SetWaitCursor marshal itself onto the UI thread through Invoke.
        /// </summary>
        private delegate void SetWaitCursorDelegate(Control control, bool bShowWaitCursor);
        /// <summary>
        /// Maps each control to how many wait-cursor requests are still open for it; created lazily
        /// by CursorList.
        /// </summary>
        private HybridDictionary mCursorList;
        private HybridDictionary CursorList
        {
            get
            {
                // Value is an HybridDictionary
                if (mCursorList == null)
                    mCursorList = new HybridDictionary();
                return mCursorList;
            }
            set
            {
                mCursorList = value;
            }
        } // CursorList
        
        /// <summary>
        /// Reference counted per control: two calls with true give a count of 2; the first false
        /// lowers it to 1 and keeps the wait cursor, and the second removes the entry and restores
        /// the default. A false call with no entry still sets the default cursor. Calls from other
        /// threads are run on the UI thread, and all exceptions are ignored.
        /// </summary>
        protected virtual void SetWaitCursor(Control control, bool bShowWaitCursor)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    SetWaitCursorDelegate d = new SetWaitCursorDelegate(SetWaitCursor);
                    this.Invoke(d, new object[] { control, bShowWaitCursor });
                }
                else
                {
                    if (control != null)
                    {
                        if (bShowWaitCursor)
                        {
                            control.Cursor = Cursors.WaitCursor;
                            if (CursorList.Contains(control))
                            {
                                int oldValue = (int)CursorList[control];
                                int newValue = oldValue + 1;
                                CursorList[control] = newValue;
                            }
                            else
                            {
                                CursorList[control] = 1;
                            }
                        }
                        else
                        {
                            if (CursorList.Contains(control))
                            {
                                int oldValue = (int)CursorList[control];
                                int newValue = oldValue - 1;
                                if (newValue > 0)
                                {
                                    CursorList[control] = newValue;
                                    return;
                                }
                                CursorList.Remove(control);
                            }

                            control.Cursor = Cursors.Default;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        } // SetWaitCursor

        private void SetMaximumQuerySize_Click(object sender, EventArgs e)
        {
            // Passes a null owner to the query size dialog; the new size is read through
            // UserSettings.MaximumQueryCount the next time SearchOptions is built.
            AFOperations.SetMaximumQuerySize(null);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposed in Dispose(bool) when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnNewUOMClass;
        private System.Windows.Forms.ToolStripButton btnNewUOM;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private OSIsoft.AF.UI.AFViewControl afBrowser;
        private OSIsoft.AF.UI.AFViewControl afViewer;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuItemImport;
        private System.Windows.Forms.ToolStripMenuItem menuItemExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripTextBox txtSearch;
        private System.Windows.Forms.ToolStripSplitButton btnSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewUOMClass;
        private System.Windows.Forms.ToolStripMenuItem menuItemNewUOM;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorOptions;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemContains;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExactMatch;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemStartsWith;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEndsWith;
        private System.Windows.Forms.ToolStripButton btnSecurity;
        private System.Windows.Forms.ToolStripMenuItem menuItemSecurity;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemSetMaximumQuerySize;

        /// <summary>
        /// Creates and wires the controls: both view controls report selection, double-click and
        /// Enter to the handlers above, and Contains starts checked. The File and Edit menus use
        /// MatchOnly merging and their items use Insert with MergeIndex values, so the items are
        /// placed into the host's matching menus when the menu strips are merged.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UOMDesignerForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnNewUOMClass = new System.Windows.Forms.ToolStripButton();
            this.btnNewUOM = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSearch = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripMenuItemContains = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExactMatch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemStartsWith = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemEndsWith = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemSetMaximumQuerySize = new System.Windows.Forms.ToolStripMenuItem();
            this.txtSearch = new System.Windows.Forms.ToolStripTextBox();
            this.btnSecurity = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewUOMClass = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNewUOM = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemImport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemSecurity = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorOptions = new System.Windows.Forms.ToolStripSeparator();
            this.afBrowser = new OSIsoft.AF.UI.AFViewControl();
            this.afViewer = new OSIsoft.AF.UI.AFViewControl();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewUOMClass,
            this.btnNewUOM,
            this.toolStripSeparator2,
            this.btnSearch,
            this.txtSearch,
            this.btnSecurity});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnNewUOMClass
            // 
            resources.ApplyResources(this.btnNewUOMClass, "btnNewUOMClass");
            this.btnNewUOMClass.Name = "btnNewUOMClass";
            this.btnNewUOMClass.Click += new System.EventHandler(this.btnNewUOMClass_Click);
            // 
            // btnNewUOM
            // 
            resources.ApplyResources(this.btnNewUOM, "btnNewUOM");
            this.btnNewUOM.Name = "btnNewUOM";
            this.btnNewUOM.Click += new System.EventHandler(this.btnNewUOM_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // btnSearch
            // 
            this.btnSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemContains,
            this.toolStripMenuItemExactMatch,
            this.toolStripMenuItemStartsWith,
            this.toolStripMenuItemEndsWith,
            this.toolStripSeparator4,
            this.toolStripMenuItemSetMaximumQuerySize});
            this.btnSearch.Image = Properties.Resources.IMAGE_find;
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.MergeIndex = 900;
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.ButtonClick += new System.EventHandler(this.btnSearch_ButtonClick);
            // 
            // toolStripMenuItemContains
            // 
            this.toolStripMenuItemContains.Checked = true;
            this.toolStripMenuItemContains.CheckOnClick = true;
            this.toolStripMenuItemContains.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemContains.Name = "toolStripMenuItemContains";
            resources.ApplyResources(this.toolStripMenuItemContains, "toolStripMenuItemContains");
            this.toolStripMenuItemContains.CheckedChanged += new System.EventHandler(this.toolStripMenuItemContains_CheckedChanged);
            // 
            // toolStripMenuItemExactMatch
            // 
            this.toolStripMenuItemExactMatch.CheckOnClick = true;
            this.toolStripMenuItemExactMatch.Name = "toolStripMenuItemExactMatch";
            resources.ApplyResources(this.toolStripMenuItemExactMatch, "toolStripMenuItemExactMatch");
            this.toolStripMenuItemExactMatch.CheckedChanged += new System.EventHandler(this.toolStripMenuItemExactMatch_CheckedChanged);
            // 
            // toolStripMenuItemStartsWith
            // 
            this.toolStripMenuItemStartsWith.CheckOnClick = true;
            this.toolStripMenuItemStartsWith.Name = "toolStripMenuItemStartsWith";
            resources.ApplyResources(this.toolStripMenuItemStartsWith, "toolStripMenuItemStartsWith");
            this.toolStripMenuItemStartsWith.CheckedChanged += new System.EventHandler(this.toolStripMenuItemStartsWith_CheckedChanged);
            // 
            // toolStripMenuItemEndsWith
            // 
            this.toolStripMenuItemEndsWith.CheckOnClick = true;
            this.toolStripMenuItemEndsWith.Name = "toolStripMenuItemEndsWith";
            resources.ApplyResources(this.toolStripMenuItemEndsWith, "toolStripMenuItemEndsWith");
            this.toolStripMenuItemEndsWith.CheckedChanged += new System.EventHandler(this.toolStripMenuItemEndsWith_CheckedChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripMenuItemSetMaximumQuerySize
            // 
            this.toolStripMenuItemSetMaximumQuerySize.Name = "toolStripMenuItemSetMaximumQuerySize";
            resources.ApplyResources(this.toolStripMenuItemSetMaximumQuerySize, "toolStripMenuItemSetMaximumQuerySize");
            this.toolStripMenuItemSetMaximumQuerySize.Click += new System.EventHandler(this.SetMaximumQuerySize_Click);
            // 
            // txtSearch
            // 
            this.txtSearch.AcceptsReturn = true;
            this.txtSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.txtSearch.Margin = new System.Windows.Forms.Padding(1, 2, 1, 2);
            this.txtSearch.MergeIndex = 900;
            this.txtSearch.Name = "txtSearch";
            resources.ApplyResources(this.txtSearch, "txtSearch");
            this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // btnSecurity
            // 
            this.btnSecurity.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnSecurity, "btnSecurity");
            this.btnSecurity.Name = "btnSecurity";
            this.btnSecurity.Click += new System.EventHandler(this.btnSecurity_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemNewUOMClass,
            this.menuItemNewUOM,
            this.toolStripSeparator1,
            this.menuItemImport,
            this.menuItemExport,
            this.toolStripSeparator6,
            this.menuItemSecurity,
            this.toolStripSeparator3});
            this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.fileToolStripMenuItem.MergeIndex = 100;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // menuItemNewUOMClass
            // 
            this.menuItemNewUOMClass.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemNewUOMClass.MergeIndex = 140;
            this.menuItemNewUOMClass.Name = "menuItemNewUOMClass";
            resources.ApplyResources(this.menuItemNewUOMClass, "menuItemNewUOMClass");
            this.menuItemNewUOMClass.Click += new System.EventHandler(this.btnNewUOMClass_Click);
            // 
            // menuItemNewUOM
            // 
            this.menuItemNewUOM.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemNewUOM.MergeIndex = 140;
            this.menuItemNewUOM.Name = "menuItemNewUOM";
            resources.ApplyResources(this.menuItemNewUOM, "menuItemNewUOM");
            this.menuItemNewUOM.Click += new System.EventHandler(this.btnNewUOM_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.MergeIndex = 141;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuItemImport
            // 
            this.menuItemImport.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemImport.MergeIndex = 150;
            this.menuItemImport.Name = "menuItemImport";
            resources.ApplyResources(this.menuItemImport, "menuItemImport");
            this.menuItemImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // menuItemExport
            // 
            this.menuItemExport.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemExport.MergeIndex = 150;
            this.menuItemExport.Name = "menuItemExport";
            resources.ApplyResources(this.menuItemExport, "menuItemExport");
            this.menuItemExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.MergeIndex = 151;
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // menuItemSecurity
            // 
            this.menuItemSecurity.MergeIndex = 160;
            this.menuItemSecurity.Name = "menuItemSecurity";
            resources.ApplyResources(this.menuItemSecurity, "menuItemSecurity");
            this.menuItemSecurity.Click += new System.EventHandler(this.btnSecurity_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.MergeIndex = 160;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSearch});
            this.editToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.editToolStripMenuItem.MergeIndex = 200;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            // 
            // menuItemSearch
            // 
            this.menuItemSearch.MergeIndex = 213;
            this.menuItemSearch.Name = "menuItemSearch";
            resources.ApplyResources(this.menuItemSearch, "menuItemSearch");
            this.menuItemSearch.Click += new System.EventHandler(this.menuItemSearch_Click);
            // 
            // toolStripSeparatorOptions
            // 
            this.toolStripSeparatorOptions.Name = "toolStripSeparatorOptions";
            resources.ApplyResources(this.toolStripSeparatorOptions, "toolStripSeparatorOptions");
            // 
            // afBrowser
            // 
            resources.ApplyResources(this.afBrowser, "afBrowser");
            this.afBrowser.BackColor = System.Drawing.SystemColors.Window;
            this.afBrowser.DisplayPathLabel = false;
            this.afBrowser.HelpContext = 0L;
            this.afBrowser.Name = "afBrowser";
            this.afBrowser.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.AFBrowser_ItemSelected);
            this.afBrowser.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.AFBrowser_ItemDoubleClick);
            this.afBrowser.Enter += new System.EventHandler(this.AFBrowser_FocusEnter);
            // 
            // afViewer
            // 
            resources.ApplyResources(this.afViewer, "afViewer");
            this.afViewer.BackColor = System.Drawing.SystemColors.Window;
            this.afViewer.DisplayPathLabel = false;
            this.afViewer.HelpContext = 0L;
            this.afViewer.Name = "afViewer";
            this.afViewer.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.AFViewer_ItemSelected);
            this.afViewer.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.AFViewer_ItemDoubleClick);
            this.afViewer.Enter += new System.EventHandler(this.AFViewer_GotFocus);
            // 
            // UOMDesignerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.afBrowser);
            this.Controls.Add(this.afViewer);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "UOMDesignerForm";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    } // UOMDesignerForm

} // namespace AFPlugInUOM
