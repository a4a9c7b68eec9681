 /*
  * Gives navigator extensions a common base that registers each one on the host's navigation bar
  * and Go menu, builds its browser and viewer panes in the host's panels on first use, and moves
  * its own menu and toolbar items into the host's while it is selected. The Go entry's Tag holds
  * the navigation button, and the button's Tag holds this instance, so a Go click and a bar click
  * both end in the button's Click. OnSelected and OnDeselected must alternate: selection merges
  * and tags each moved item with this instance, and deselection uses those tags to move the items
  * back.
  */
 using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace OSIsoft.AF.UI.AFExplorer
{
    /// <summary>
    /// Abstract class that plug-ins used in implemented by the Element Navigation plug-in (ex. "Browser").
    /// </summary>
    /// <remarks>
    /// When working with custom plug-ins for the AF SDK Explorer, interact with the plug-in through a derived class from either the AFNavigatorPlugIn or AFPalettePlugIn,
    /// depending on the output the custom plug-in should produce.
    /// </remarks>
    public abstract class AFNavigatorPlugIn : IDisposable
    {
        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default Element Navigation plug-in
        /// </summary>
        public const int NavigationMergeIndexElements = 100;
        
        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Reserved for future use
        /// </summary>
        public const int NavigationMergeIndexModels = 150;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default Data Archive Transfers plug-in
        /// </summary>
        public const int NavigationMergeIndexTransfers = 200;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default AF Server UOM/Library plug-in
        /// </summary>
        public const int NavigationMergeIndexLibrary = 300;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default AF Server UOMs plug-in
        /// </summary>
        public const int NavigationMergeIndexUOMs = 400;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default MyPIANO plug-in
        /// </summary>
        public const int NavigationMergeIndexMyPIANO = 500;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default AF/AFEF/ALM Notification plug-in
        /// </summary>
        public const int NavigationMergeIndexNotification = 600;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default AF/AFEF/ALM Contact plug-in
        /// </summary>
        public const int NavigationMergeIndexContacts = 700;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default AF/AFEF/ALM Guide (Settings) plug-in
        /// </summary>
        public const int NavigationMergeIndexAnalysis = 800;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the navigation bar and the Toolbar's "Window" Menu
        /// Used by the Default Event Frame plug-in
        /// </summary>
        public const int NavigationMergeIndexEventFrames = 900;

        /// <summary>
        /// Contant showing relative plug-in location to insert on the "File" Menu
        /// </summary>
        public const int MenuMergeIndexFile = 100;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the "File" --&gt; New Sub-Menu
        /// </summary>
        public const int MenuMergeIndexFileInsert = 150;

        /// <summary>
        /// Contant showing relative plug-in location to insert on the "Edit" Menu
        /// </summary>
        public const int MenuMergeIndexEdit = 200;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the "Edit" --&gt; New Sub-Menu
        /// </summary>
        public const int MenuMergeIndexEditInsert = 250;

        /// <summary>
        /// Contant showing relative plug-in location to insert on the "View" Menu
        /// </summary>
        public const int MenuMergeIndexView = 300;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the "View" Menu's "Analysis Palette", "Analysis Rule Palette", and "Time Rule Palette"
        /// Used by the Default Analysis Item Palette plug-in
        /// </summary>
        public const int MenuMergeIndexViewPalette = 315;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the "View" --&gt; New Sub-Menu
        /// </summary>
        public const int MenuMergeIndexViewInsert = 350;

        /// <summary>
        /// Contant showing relative plug-in location to insert on the "Go" Menu
        /// Used by the Default Element Navigation plug-in
        /// </summary>
        public const int MenuMergeIndexGo = 400;

        /// <summary>
        /// Contant showing relative plug-in location to insert on the "Tools" Menu
        /// Used by the Default AF/AFEF/ALM Guide (Settings) plug-in
        /// </summary>
        public const int MenuMergeIndexTools = 500;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the "Tools" --&gt; New Sub-Menu
        /// </summary>
        public const int MenuMergeIndexToolsInsert = 550;

        /// <summary>
        /// Contant showing relative plug-in location to insert on the "Help" Menu
        /// </summary>
        public const int MenuMergeIndexHelp = 900;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the "Help" --&gt; New Sub-Menu
        /// </summary>
        public const int MenuMergeIndexHelpInsert = 950;

        /// <summary>
        /// Returns the entire plug-in's parent, including the controls for the menu and toolbar, navigation bar, etc.
        /// </summary>
        private AFExplorerPlugIn hostPlugIn;

        /// <summary>
        /// Used internally by the Navigation Bar to manage the plug-in
        /// </summary>
        private ToolStripButton navigationButton;

        /// <summary>
        /// The control that is displayed in the AF SDK Explorer's left-most control
        /// when the plug-in is instantiated and selected.
        /// This represents the object Browser control
        /// </summary>
        private Control browserControl;

        /// <summary>
        /// The control that is displayed in the AF SDK Explorer's middle control whenver
        /// the plugin is instantiated and selected.
        /// This represents the object Viewer/Value Editor Control.
        /// </summary>
        private Control viewerControl;

        /// <summary>
        /// True when this <see cref="OSIsoft.AF.UI.AFExplorer.AFNavigatorPlugIn"/> has been disposed;
        /// otherwise, false.
        /// </summary>
        private bool disposed;
        
        /// <summary>
        /// Must be overridden by the derived class (represents the browser control) and return the property of browserControl
        /// </summary>
        /// <returns>The browser control for the plug-in</returns>
        public abstract Control GetBrowserControl();
        
        /// <summary>
        /// Must be overridden by the derived class (represents the viewer control) and return the property controlViewer.
        /// </summary>
        /// <returns>The viewer control for the plug-in</returns>
        public abstract Control GetViewerControl();

        /// <summary>
        /// Constructor for the base class. Automatically creates a navigation button.
        /// </summary>
        /// <param name="hostPlugIn">
        /// The host plug-in that containts this plug-in
        /// </param>
        /// <param name="name">
        /// Name of the plug-in
        /// </param>
        /// <param name="text">
        /// Naigation button text, and localized name, shown in AF SDK Explorer's plug-in bar
        /// </param>
        /// <param name="image">
        /// Navigation button icon
        /// </param>
        /// <param name="mergeIndex">
        /// Where the Merge plug-in should be located
        /// </param>
        protected AFNavigatorPlugIn(AFExplorerPlugIn hostPlugIn, String name, String text, Image image, int mergeIndex)
        {
            // This check runs before anything is created or added to the host, so a hidden plug-in
            // type leaves no button or Go entry behind. The ArgumentException reaches whoever
            // constructs the derived class.
            if (hostPlugIn.IsTypeHidden(this.GetType()))
                throw new ArgumentException("This plugin type is hidden.");

            this.hostPlugIn = hostPlugIn;

            // Create a NavigationButton that will be used by the NavigationBar to manage the plug-in
            navigationButton = new ToolStripButton(text);
            // The Name property returns this value, while the text argument becomes the button's
            // Text and so the Text property. The deprecated constructor passes name for both.
            navigationButton.Name = name;
            navigationButton.ImageAlign = ContentAlignment.MiddleLeft;
            // Pixels of the supplied image that are magenta are drawn transparent on the bar.
            navigationButton.ImageTransparentColor = Color.Magenta;
            navigationButton.Image = image;
            navigationButton.Margin = new Padding(0);
            navigationButton.Padding = new Padding(2);
            // The same merge index orders the button on the bar and, through the Go entry's
            // MergeIndex, the entry in the Go menu.
            navigationButton.MergeIndex = mergeIndex;
            // The back reference lets code that holds only the button reach the plug-in that owns
            // it.
            navigationButton.Tag = this;

            // When the host has no navigation bar, the button is still created and still backs
            // Name, Text and IsActive, but it is placed nowhere.
            NavigatorParent parentNavigationBar = hostPlugIn.NavigatorParent;
            if (parentNavigationBar != null)
            {
                bool inserted = false;
                // The button goes in before the first bar item with a strictly larger MergeIndex,
                // so buttons with equal indexes keep their construction order. For example, with
                // bar items at 100, 200 and 400, a new button at 300 goes in at position 2, and a
                // second button at 200 lands after the existing 200.
                for (int i = 0; i < parentNavigationBar.ToolStripItems.Count; ++i)
                {
                    if (mergeIndex < parentNavigationBar.ToolStripItems[i].MergeIndex)
                    {
                        parentNavigationBar.Insert(i, navigationButton);
                        inserted = true;
                        break;
                    }
                }

                // This is reached when no bar item has a larger index, which includes an empty
                // bar, so the button is appended.
                if (!inserted)
                    parentNavigationBar.Add(navigationButton);
            }
            
            // Now add _this_ plug-in to the AF SDK Explorer's Go Menu
            ToolStripMenuItem menuItem = hostPlugIn.StandardGoMenuItem;
            // Without a Go menu this plug-in gets no menu entry and no keyboard shortcut.
            if (menuItem != null)
            {
                ToolStripMenuItem navigationMenuItem = new ToolStripMenuItem(text);
                navigationMenuItem.Name = name;
                navigationMenuItem.Image = image;
                navigationMenuItem.MergeIndex = mergeIndex;
                // Store a reference to the NavigationButton
                navigationMenuItem.Tag = navigationButton;
                // GoItemClicked forwards the click to the navigation button, so choosing the Go
                // entry behaves like clicking the bar button.
                navigationMenuItem.Click += new EventHandler(GoItemClicked);

                // Add keyboard shortcuts depending on "the merge index". 
                // If we did not include Insert and Switch (ctrl+space), pressing insert would keyboard shortcuts would not work.
                switch (mergeIndex)
                {
                    // Each case ORs Keys values into a single key code. ShiftKey (16), Space (32)
                    // and LButton (1) add up to 49, which is Keys.D1, so together with Control the
                    // shortcut is Ctrl+1. The following cases give Ctrl+2 through Ctrl+9 for the
                    // indexes 200 through 900 in order. Any other index, such as
                    // NavigationMergeIndexModels, gets no shortcut.
                    case AFNavigatorPlugIn.NavigationMergeIndexElements:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton);                        
                        break;
                    // RButton is 2, so 16 + 32 + 2 = 50, which is Keys.D2, giving Ctrl+2.
                    case AFNavigatorPlugIn.NavigationMergeIndexTransfers:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.RButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexLibrary:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton);
                        break;
                    // MButton is 4, so 16 + 32 + 4 = 52, which is Keys.D4, giving Ctrl+4.
                    case AFNavigatorPlugIn.NavigationMergeIndexUOMs:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.MButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexMyPIANO:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexNotification:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexContacts:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton);
                        break;
                    // Back is 8, so 16 + 32 + 8 = 56, which is Keys.D8, giving Ctrl+8.
                    case AFNavigatorPlugIn.NavigationMergeIndexAnalysis:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Back);
                        break;
                    // 16 + 32 + 1 + 8 = 57, which is Keys.D9, giving Ctrl+9.
                    case AFNavigatorPlugIn.NavigationMergeIndexEventFrames:
                        navigationMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.Back);
                        break;
                }

                // The scan clears this entry's shortcut whenever an existing entry has the same
                // index, so the first plug-in registered at an index keeps the keys. The entry is
                // then inserted before the first larger index, which places it after every entry
                // sharing its index. For example, with entries at 100 and 200, a second plug-in at
                // 200 loses its shortcut at position 1 and, finding nothing larger, is appended.
                bool inserted = false;
                for (int i = 0; i < menuItem.DropDownItems.Count; ++i)
                {
                    // Found an item with same merge index, overwrite ctrl+space as keyboard shortcut
                    if (mergeIndex == menuItem.DropDownItems[i].MergeIndex)
                        navigationMenuItem.ShortcutKeys = System.Windows.Forms.Keys.None;

                    if (mergeIndex < menuItem.DropDownItems[i].MergeIndex)
                    {
                        menuItem.DropDownItems.Insert(i, navigationMenuItem);
                        inserted = true;
                        break;
                    }
                }

                // This is reached when no entry has a larger index, including an empty Go menu.
                if (!inserted)
                    menuItem.DropDownItems.Add(navigationMenuItem);
            }
        }

        /// <summary>
        /// Deprecated constructor for this class, use the new one that also takes a localized title.
        /// </summary>
        /// <param name="hostPlugIn">
        /// The host plug-in that containts this plug-in
        /// </param>
        /// <param name="name">
        /// Name of the plug-in
        /// </param>
        /// <param name="image">
        /// Navigation button icon
        /// </param>
        /// <param name="mergeIndex">
        /// Where the Merge plug-in should be located
        /// </param>
        [Obsolete("Replace with calling the constructor which takes both non-localized name, as well as a localized title.")]
        protected AFNavigatorPlugIn(AFExplorerPlugIn hostPlugIn, String name, Image image, int mergeIndex)
            : this(hostPlugIn, name, name, image, mergeIndex)
        {
        }

        /// <summary>
        /// Destructor for this Navigation Plug-in
        /// </summary>
        ~AFNavigatorPlugIn()
        {
            // This runs only when Dispose was never called. It passes false, so no controls or
            // button are touched from the finalizer thread.
            Dispose(false);
        }

        /// <summary>
        /// Releases resources that this instance of <see cref="OSIsoft.AF.UI.AFExplorer.AFNavigatorPlugIn"/> holds.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer has nothing left to do, so it is taken off
            // the finalization queue.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the name of the plug-in
        /// </summary>
        public String Name
        {
            // Name and Text are read from the navigation button rather than from separate fields.
            get { return NavigationButton.Name; }
        }

        /// <summary>
        /// Returns the localized name of the plug-in
        /// </summary>
        public String Text
        {
            get { return NavigationButton.Text; }
        }

        /// <summary>
        /// Returns whether the plug-in is currently "active" or not. Must be active to make calls available to the plug-in.
        /// </summary>
        public bool IsActive
        {
            // This reflects the button's Checked state. Nothing in this class sets Checked, so
            // activity depends on whatever handles the button's clicks.
            get { return NavigationButton.Checked; }
        }

        /// <summary>
        /// Contains the action to make the plug-in active
        /// </summary>
        public void Activate()
        {
            // This raises the button's Click the way a user click would, so activation takes the
            // same path as the bar and the Go menu.
            NavigationButton.PerformClick();
        }

        /// <summary>
        /// Returns the host plug-in that contains this navigation plug-in. 
        /// Signifies the main AF SDK Explorer window that imports and hosts the navigation plug-ins.
        /// </summary>
        public AFExplorerPlugIn HostPlugIn
        {
            get
            {
                return hostPlugIn;
            }
        }

        /// <summary>
        /// Returns the ToolStripButton that this object uses to manage the plug-in in navigation bar.
        /// </summary>
        public ToolStripButton NavigationButton
        {
            get
            {
                return navigationButton;
            }
        }


        /// <summary>
        /// Returns the control that will be on the left, and hold the Object Browser.
        /// When the plug-in is selected, the browser's visibility will be set to visible.
        /// When the plug-in is deselected, the browser's visibility will be set to invisible.
        /// (If only the viewer is returned by GetViewerControl, then the browser will not be added)
        /// </summary>
        protected Control BrowserControl
        {
            get
            {
                // The control is created on first access only. A null result is not stored, so
                // GetBrowserControl is called again on every later access until it returns a
                // control. A plug-in without a browser pane therefore pays that call each time
                // OnSelected reads this property.
                if (browserControl == null)
                {
                    browserControl = GetBrowserControl();
                    if (browserControl != null)
                    {	// Ensure that we are currently Invisible to the user!
                        // Only make call to Browser selection if plug-in was selected in OnSelected event
                        browserControl.Visible = false;
                        // The control was hidden just before this line, so adding it to the host's
                        // BrowserPanel does not show it; OnSelected makes it visible.
                        hostPlugIn.BrowserPanel.Controls.Add(browserControl);
                        // Fill docking lets the pane take the whole panel. Panes of other plug-ins
                        // that are hidden take no space from it.
                        browserControl.Dock = DockStyle.Fill;
                    }
                }
                return browserControl;
            }
        }

        /// <summary>
        /// Returns the control that will be in the middle, and hold the Object Viewer / Ace Editor.
        /// When the plug-in is selected, the browser's visibility will be set to visible.
        /// When the plug-in is deselected, the browser's visibility will be set to invisible.
        /// (If only the Browser is returned by GetBrowserControl, then the viewer will not be added)
        /// </summary>
        protected Control ViewerControl
        {
            get
            {
                // The same lazy rule as BrowserControl applies: the control is created on first
                // access, and a null result means GetViewerControl is called again on each access.
                if (viewerControl == null)
                {
                    viewerControl = GetViewerControl();
                    if (viewerControl != null)
                    {	// Ensure that we are currently Invisible to the user!
                        // Only make call to Browser selection if plug-in was selected in OnSelected event
                        viewerControl.Visible = false;
                        hostPlugIn.ViewerPanel.Controls.Add(viewerControl);
                        // Child index 0 puts the viewer at the front of the panel's z-order, ahead
                        // of controls already in ViewerPanel.
                        hostPlugIn.ViewerPanel.Controls.SetChildIndex(viewerControl, 0);
                        viewerControl.Dock = DockStyle.Fill;
                        viewerControl.Location = hostPlugIn.ErrorLabel.Location;
                    }
                }
                return viewerControl;
            }
        }

        /// <summary>
        /// This is called whenever the plug-in is selected.
        /// </summary>
        /// <param name="sender">The sender object (the plug-in itself)</param>
        /// <param name="e">A list of event arugments</param>
        public virtual void OnSelected(Object sender, EventArgs e)
        {
            // All steps share one try block. An exception from an override of GetBrowserControl,
            // GetViewerControl, GetMergeMenu, GetMergeToolStrip or AFCurrentState is therefore
            // only traced, and the remaining steps, such as the merges and the history entry, are
            // left undone.
            try
            {
                // Reading BrowserControl and ViewerControl here is what first creates the panes,
                // so a plug-in's controls are built on its first selection.
                if (BrowserControl != null)
                    BrowserControl.Visible = true;
                if (ViewerControl != null)
                    ViewerControl.Visible = true;
                // Focus moves to the browser only when neither pane already holds it, and to the
                // viewer only when there is no browser. A control inside either pane that has
                // focus keeps it. For example, with both panes present and focus in the viewer,
                // nothing moves.
                if ((BrowserControl != null) && (BrowserControl.ContainsFocus == false) &&
                    ((ViewerControl == null) || (ViewerControl.ContainsFocus == false)))
                {
                    // Something in the current plugin might have stolen focus (TreeView control stealing focus when a row is expanded via keyboard enter key?!?)
                    BrowserControl.Focus();
                }
                else if ((BrowserControl == null) && (ViewerControl != null) && (ViewerControl.ContainsFocus == false))
                {
                    // Something in the current plugin might have stolen focus (TreeView control stealing focus when a row is expanded via keyboard enter key?!?)
                    ViewerControl.Focus();
                }

                // Display this plug-in's name on the AF SDK Explorer status bar
                HostPlugIn.StatusStripText = Name;
                // Change the AF SDK Explorer's label text on the viewer to this plug-in's name
                HostPlugIn.ViewerHeaderText = Name;
                // Clear the Status Strip ID until overridden by derived class
                HostPlugIn.StatusStripID = String.Empty;
                // Merge this plug-in's menu with the AF SDK Explorer
                MergeMenuStrip();
                // Merge this plug-in's toolbar with the AF SDK Explorer
                MergeToolStrip();
                // Remove current error label so not confused that failed to load viewer
                ResetError();
                // Raise event to notify SDK Explorer to update history ListBox
                RaiseHistoryAdded();
            }
            catch (Exception ex)
            {
                // Only the exception message is traced, and the caller sees no error.
                Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, @"Unexpected error selecting navigation plugin: {0}", ex.Message));
            }
        }

        /// <summary>
        /// This is called when the Naviagion plug-in is deselected in the AF SDK Explorer Tool Bar
        /// </summary>
        /// <param name="sender">The plug-in sending request</param>
        /// <param name="e">Any event params</param>
        public virtual void OnDeselected(Object sender, EventArgs e)
        {
            // Deselection has no try block, so exceptions from the reverts propagate to the
            // caller. Reading these properties can also create a pane that was never built, or
            // that OnClosed released, only to hide it.
            if (BrowserControl != null)
                BrowserControl.Visible = false;
            if (ViewerControl != null)
                ViewerControl.Visible = false;

            // The menu and the tool strip revert independently, and each finds its own items by
            // the Tag set during the merge.
            RevertMergeMenuStrip();
            RevertMergeToolStrip();
        }

        /// <summary>
        /// This method merges the plug-in's menu (see GetMergeMenu) into the AF SDK Explorer's menu.
        /// </summary>
        protected virtual void MergeMenuStrip()
        {
            // GetMergeMenu is called again here and in RevertMergeMenuStrip, so an override must
            // return the same MenuStrip each time. A fresh strip per call would receive the
            // reverted items instead of the original strip.
            MenuStrip pluginMenu = GetMergeMenu();
            MenuStrip hostMenu = hostPlugIn.StandardMenu;

            // With no plug-in menu or no host menu the merge is skipped, and the revert skips
            // under the same test.
            if (pluginMenu == null || hostMenu == null)
                return;

            // Merge the main menu
            hostMenu.SuspendLayout();

            // Move the plug-in's "Tools" menu to the standard position of the Tools Menu.
            foreach (ToolStripMenuItem item in pluginMenu.Items)
            {
                // Every top-level item must be a ToolStripMenuItem, because the foreach casts each
                // one. The first item named msiTools whose MergeIndex is not MenuMergeIndexTools
                // (500) is given that index. The merge then meets it at the host's Tools position
                // and can combine it with the host's submenu. The new index stays on the item
                // after the revert.
                if ((item != null) && String.Equals("msiTools", item.Name, StringComparison.Ordinal) && (item.MergeIndex != AFNavigatorPlugIn.MenuMergeIndexTools))
                {
                    item.MergeIndex = AFNavigatorPlugIn.MenuMergeIndexTools;
                    break;
                }
            }

            // Merge this menu into the AF SDK Explorers Menu
            MyMergeMenu(hostMenu.Items, pluginMenu.Items);
            // The layout suspended before the merge is resumed here, so the host menu lays itself
            // out once rather than once per moved item.
            hostMenu.ResumeLayout();
        }

        /// <summary>
        /// This method moves the plug-in's merged menu items from the AF SDK Explorer's menu back to the plug-in's menu.
        /// </summary>
        protected virtual void RevertMergeMenuStrip()
        {
            MenuStrip pluginMenu = GetMergeMenu();
            MenuStrip hostMenu = hostPlugIn.StandardMenu;

            if (pluginMenu == null || hostMenu == null)
                return;

            // Merge the main menu
            hostMenu.SuspendLayout();
            // The revert depends on the Tags written during the merge, so it must follow a merge
            // by this same instance.
            MyRevertMergeMenu(hostMenu.Items, pluginMenu.Items);
            hostMenu.ResumeLayout();
        }

        /// <summary>
        /// Copy from MergeOld code with a bug-fix and fixed for pointer to "this" plug-in not the parent.
        /// Recursively merges two sets of tool strip items. Each set must be sorted according to MergeIndex. hostItems may also contains tags with references to owner providers, which
        /// are used when later removing the items.
        /// </summary>
        /// <param name="hostItems">Items in current window to be manipulated and overwritten (ADDED TO)</param>
        /// <param name="mergeItems">Items being added to current window</param>
        private void MyMergeMenu(ToolStripItemCollection hostItems, ToolStripItemCollection mergeItems)
        {
            // The method walks both collections in one pass, like merging two sorted lists, so
            // both must be sorted by MergeIndex. Moving an item into hostItems removes it from
            // mergeItems, because a ToolStripItem has only one owner. For that reason j advances
            // only when an item stays behind.
            int i = 0;
            int j = 0;
            // The loop ends once every merge item has been either moved or kept as a merged
            // submenu. For example, with host [100, 200 with children, 900] and plug-in [200 with
            // children, 500]: 200 meets 100 and i moves on; 200 meets 200, so its children merge
            // recursively (i=2, j=1); 500 is inserted before 900 and leaves the plug-in list. The
            // result is host [100, 200, 500, 900], and the plug-in keeps only its emptied 200
            // submenu.
            while (j < mergeItems.Count)
            {
                ToolStripItem mergeItem = mergeItems[j];
                // Past the end of the host list, every remaining merge item sorts after all host
                // items, so each one is tagged and appended.
                if (i >= hostItems.Count)
                {
                    // The Tag marks the item as this plug-in's, and MyRevertMergeMenu uses it to
                    // find items to return. Any Tag the plug-in had set on the item is replaced.
                    mergeItem.Tag = this;
                    // Inserted at the end rather than added: Mono's Add leaves the item in mergeItems too.
                    hostItems.Insert(hostItems.Count, mergeItem);
                    // i moves past the appended item so the next one lands after it. j stays put
                    // because the append removed mergeItems[j].
                    i++;
                    continue;
                }
                ToolStripItem hostItem = hostItems[i];
                // Equal indexes merge only when both sides are submenus with children and the host
                // item has no Tag. A Tag would mean the item came from a merged plug-in rather
                // than from the host itself.
                if (hostItem.MergeIndex == mergeItem.MergeIndex)
                {
                    ToolStripMenuItem hostMenuItem = hostItem as ToolStripMenuItem;
                    ToolStripMenuItem mergeMenuItem = mergeItem as ToolStripMenuItem;
                    if ((hostMenuItem != null) && (hostMenuItem.DropDownItems.Count > 0) && (hostMenuItem.Tag == null) && (mergeMenuItem != null) && (mergeMenuItem.DropDownItems.Count > 0))
                    {	// If all are true, then we are a Submenu like "Go", so MERGE!
                        // Recursion moves the children across, but the plug-in's submenu itself
                        // stays in mergeItems. That is why j advances here and only here.
                        MyMergeMenu(hostMenuItem.DropDownItems, mergeMenuItem.DropDownItems);
                        i++;
                        j++;
                    }
                    else
                    {	// Go passed this item, overwrite completely
                        // With an equal index but no submenu merge, only the host pointer moves.
                        // The same merge item then meets the next host item and ends up after all
                        // host items with its index.
                        i++;
                    }
                }
                else if (mergeItem.MergeIndex < hostItem.MergeIndex)
                {
                    // The merge item sorts before the host item, so it is tagged and inserted in
                    // front of it. The insert also removes it from mergeItems, so j stays put.
                    mergeItem.Tag = this;
                    hostItems.Insert(i, mergeItem);
                    i++;
                }
                else
                {
                    // The host item sorts first, so the scan moves on to find the merge item's
                    // place.
                    i++;
                }
            }
        }

        /// <summary>
        /// Copy from MergeOld code with a bug-fix and fixed for pointer to "this" plug-in not the parent.
        /// Recursively un-merges two sets of tool strip items. hostItems must be the same set that was previously passed to
        /// MergeItems, as it contains tags necessary to return items to their proper parent Provider. See the
        /// MergeItems documentation for details.
        /// </summary>
        /// <param name="hostItems">Items in current window to be manipulated (REMOVED FROM)</param>
        /// <param name="mergeItems">Items being removed from current window to be copied back over to plug-in (ADD TO)</param>
        private void MyRevertMergeMenu(ToolStripItemCollection hostItems, ToolStripItemCollection mergeItems)
        {
            // The method walks the host list and returns every item tagged with this instance to
            // mergeItems in MergeIndex order. Moving an item out of hostItems shifts the next host
            // item into hostIndex, so hostIndex advances only past items that stay.
            int hostIndex = 0;
            int mergeIndex = 0;
            while (hostIndex < hostItems.Count)
            {
                ToolStripItem hostItem = hostItems[hostIndex];
                // Only the Tag decides ownership, so items of the host or of other plug-ins stay
                // where they are.
                if (hostItem.Tag == this)
                {   // We found an item to return to the plug-in
                    if (mergeIndex >= mergeItems.Count)
                    {
                        // With no plug-in item left to compare with, the returned item is
                        // appended.
                        mergeItems.Insert(mergeItems.Count, hostItem);
                        mergeIndex++;
                    }
                    else
                    {
                        ToolStripItem mergeItem = mergeItems[mergeIndex];
                        // The returned item goes in front of the first plug-in item with a larger
                        // index. Otherwise mergeIndex moves on to look for that spot.
                        if (hostItem.MergeIndex < mergeItem.MergeIndex)
                        {
                            mergeItems.Insert(mergeIndex, hostItem);
                            mergeIndex++;
                        }
                        else
                        {
                            mergeIndex++;
                        }
                    }
                }
                else
                {   // this is a host item, but might still be a parent of a merged item 
                    // An untagged host item can still be a host submenu that holds merged
                    // children, so it is matched against the plug-in item with the same index.
                    if (mergeIndex >= mergeItems.Count)
                    {
                        hostIndex++;
                    }
                    else
                    {
                        ToolStripItem mergeItem = mergeItems[mergeIndex];
                        if (hostItem.MergeIndex == mergeItem.MergeIndex)
                        {   // recurse and process sub items that might have this pointer
                            ToolStripMenuItem hostMenuItem = hostItem as ToolStripMenuItem;
                            ToolStripMenuItem mergeMenuItem = mergeItem as ToolStripMenuItem;
                            // Unlike the merge, this test does not require the plug-in submenu to
                            // have children, because the merge usually leaves it empty.
                            if ((hostMenuItem != null) && (hostMenuItem.DropDownItems.Count > 0) && (hostMenuItem.Tag == null) && (mergeMenuItem != null))
                            {	// If all are true, then we are a Submenu like "Go", so UN-MERGE!
                                MyRevertMergeMenu(hostMenuItem.DropDownItems, mergeMenuItem.DropDownItems);
                                // Both sides advance together, matching the j++ in MyMergeMenu for
                                // the same pair of submenus.
                                hostIndex++;
                                mergeIndex++;
                            }
                            else
                            {	// Go passed this item, overwrite completely
                                // With an equal index but no submenu to descend into, only the
                                // plug-in pointer moves, and the same host item is tested again.
                                mergeIndex++;
                            }
                        }
                        else
                        {
                            // With different indexes, only the host pointer advances, and the
                            // plug-in item waits for a later host item.
                            hostIndex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method merges a NavigatorPlugIn's ToolStrip with the AF SDK Explorer's ToolStrip.
        /// </summary>
        protected void MergeToolStrip()
        {
            // Like GetMergeMenu, the override is called on both merge and revert, so it must
            // return the same ToolStrip each time.
            ToolStrip pluginTools = GetMergeToolStrip();
            ToolStrip hostTools = hostPlugIn.StandardToolStrip;

            if (hostTools == null || pluginTools == null)
                return;
            
            // Skip the items with negative merge index, to make sure tools inserted after "Back" and "Forward"
            int hostIndex = 0;
            hostTools.SuspendLayout();
            // The loop counts the leading host items with a negative MergeIndex, which includes
            // items left at the default of -1, and the plug-in's tools go right after them. If
            // every host item is negative, hostIndex equals the count and the tools are appended.
            foreach (ToolStripItem item in hostTools.Items)
            {
                if (item.MergeIndex >= 0)
                    break;
                hostIndex++;
            }

            // Insert the plugin items in reverse order, to keep them sorted
            for (int i = pluginTools.Items.Count - 1; i >= 0; i--)
            {
                // Each Insert moves the item out of pluginTools, and walking backwards keeps the
                // lower indexes valid. Inserting each item at the same hostIndex undoes the
                // reversal. For example, tools [A, B, C] after host [Back, Forward, X] give [Back,
                // Forward, A, B, C, X].
                ToolStripItem item = pluginTools.Items[i];
                // RevertMergeToolStrip finds the items again by this Tag. It replaces any Tag the
                // plug-in had set.
                item.Tag = this;
                hostTools.Items.Insert(hostIndex, item);
            }
            hostTools.ResumeLayout();
        }

        /// <summary>
        /// This method reverts the original navigation plug-in's menustrip to the AF SDK Explorer's ToolStrip.
        /// </summary>
        protected void RevertMergeToolStrip()
        {
            ToolStrip pluginTools = GetMergeToolStrip();
            ToolStrip hostTools = hostPlugIn.StandardToolStrip;

            if (hostTools == null || pluginTools == null)
                return;
            
            hostTools.SuspendLayout();
            // The walk runs backwards so that removing items from the host does not skip any.
            // Prepending each tagged item rebuilds the plug-in's original order: C moves first,
            // then B in front of it, then A.
            for (int i = hostTools.Items.Count - 1; i >= 0; i--)
            {
                ToolStripItem item = hostTools.Items[i];
                // Only items tagged with this instance are taken back, and the Tag stays on them.
                if (item.Tag == this)
                    pluginTools.Items.Insert(0, item);
            }
            hostTools.ResumeLayout();
        }

        /// <summary>
        /// Resets Error Label that is shown whenever a viewer fails to load
        /// </summary>
        protected void ResetError()
        {
            // The label is hidden only while this plug-in is active. When OnSelected calls this,
            // the label is cleared only if the button is already Checked at that moment.
            if (IsActive == true)
            {
                hostPlugIn.ErrorLabel.Visible = false;
            }
        }

        #region virtual_functions

        /// <summary>
        /// Dispose of all controls and the button bar button
        /// </summary>
        /// <param name="disposing">
        /// Disposing parameter
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing, because the flag is checked first. Only an explicit Dispose
            // releases the viewer, the browser and the navigation button. The finalizer path just
            // marks the instance disposed.
            if (!disposed)
            {
                if (disposing)
                {
                    if (viewerControl != null)
                        viewerControl.Dispose();
                    if (browserControl != null)
                        browserControl.Dispose();
                    ToolStripMenuItem goMenuItem = hostPlugIn.StandardGoMenuItem;
                    if (goMenuItem != null && navigationButton != null)
                    {
                        for (int i = goMenuItem.DropDownItems.Count - 1; i >= 0; i--)
                        {
                            ToolStripItem goItem = goMenuItem.DropDownItems[i];
                            if (goItem.Tag == navigationButton)
                            {
                                goItem.Click -= new EventHandler(GoItemClicked);
                                goMenuItem.DropDownItems.RemoveAt(i);
                                goItem.Dispose();
                            }
                        }
                    }
                    if (navigationButton != null)
                        navigationButton.Dispose();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// The database of the plug-in. The default implementation returns the
        /// explorer plug-in host's database and ignores any set.
        /// </summary>
        public virtual AFDatabase Database
        {
            get
            {
                // This base version follows the host's database and discards assignments.
                // Overrides may keep their own.
                return hostPlugIn.Database;
            }
            set
            { }
        }

        /// <summary>
        /// After the plug-in is loaded add a merge Menu to Explorer's Menubar.
        /// If the MergeMenu is set to null, nothing happens
        /// </summary>
        /// <returns>The Merge Menu</returns>
        public virtual MenuStrip GetMergeMenu()
        {
            // A null result means no menu merge, and MergeMenuStrip and RevertMergeMenuStrip both
            // return early.
            return null;
        }

        /// <summary>
        /// After the plug-in is loaded add a merge Toolbar to the Explorer's Toolbar.
        /// If the MergeToolStrip is set to null, nothing happens
        /// </summary>
        /// <returns>The Merge Toolbar</returns>
        public virtual ToolStrip GetMergeToolStrip()
        {
            // A null result means no toolbar merge, and MergeToolStrip and RevertMergeToolStrip
            // both return early.
            return null;
        }

        /// <summary>
        /// Return the plugin state of the current plugin. By default the state is just a AFHistory object of this plugin.
        /// Derived classes that support state information should override.
        /// Or the set can be used to restore plug-in state to a given navigation call
        /// </summary>
        public virtual AFHistoryItem AFCurrentState
        {
            get
            {
                // Every read builds a new history item that holds this plug-in and no state.
                return new AFHistoryItem(this, null);
            }
            // An override that restores state without calling this base setter leaves the error
            // label as it is.
            set
            {
                // Remove current error label so not confused that failed to restore past state
                ResetError();
                // Plug-in should override and restore prior state
            }
        }

        /// <summary>
        /// Called when the AFNavigator-PlugIn is in an ApplyChanges-able state (put model prop form sets applychanges)
        /// </summary>
        /// <param name="sender">The associated Model Properties Form that sent the ApplyCanges call</param>
        /// <param name="e">Includes the Cancel e.Cancel bool that can cancel the default window from closing when the Apply Changes button is pressed</param>
        public virtual void OnApplyChanges(Object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Called when the AFNavigatorPlugIn is no longer in an Applyable-Changes state.
        /// Occurs before the Model Properties Window is closed and destroyed.
        /// </summary>
        /// <param name="sender">The Modle Properties window form owner</param>
        /// <param name="e">Empty args</param>
        public virtual void OnCancelChanges(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called when something is committed as part of calliing "Apply Changes" in Model Properties Window.
        /// </summary>
        /// <param name="sender">The Modle Properties window form owner that calls the commit</param>
        /// <param name="e">Includes the Cancel e.Cancel bool that can cancel the default window from closing when the Apply Changes button is pressed</param>
        public virtual void OnCommit(Object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Called when the AFNavigatorPlugIn is closing on Database disconnect or from an application refresh
        /// </summary>
        /// <param name="sender">The plug-in that is being closed</param>
        /// <param name="e">Any args</param>
        public virtual void OnClosed(Object sender, EventArgs e)
        {
            // Clean-up UI controls
            try
            {
                // Both panes are disposed and the fields cleared. The next read of BrowserControl
                // or ViewerControl then calls GetBrowserControl or GetViewerControl again and adds
                // fresh controls to the host panels. The navigation button and the Go entry are
                // kept.
                if (browserControl != null)
                    browserControl.Dispose();
                if (viewerControl != null)
                    viewerControl.Dispose();
                browserControl = null;
                viewerControl = null;
            }
            catch (Exception ex)
            {
                // A failure is traced and swallowed. If the browser's Dispose throws, the viewer
                // is not disposed and neither field is cleared.
                Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, @"Unexpected error closing navigation plugin: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Handler to show the properties of an object
        /// </summary>
        /// <param name="afobject">The plug-in to show in the properties window</param>
        /// <param name="afcontext">The sub-object to show in teh properties window (reserved for future use)</param>
        /// <param name="afpath">Optional - Path string that describes the object</param>
        /// <param name="afselection">Optional - Information accompanying the tree select, usually the Tag information of the  item</param>
        /// <param name="readOnly">Show this dialog read only or read-write</param>
        public virtual void ShowProperties(Object afobject, Object afcontext, String afpath, Object afselection, Boolean readOnly)
        {
        }

        /// <summary>
        /// Event called after plug-in navigates AFExplorerPlugIn.Browser.AfterSelect,
        /// so that browser control can be reused and later report correct state (even if new Database/Server connection). BrowserControl.CurrentElement = null;
        /// </summary>
        /// <param name="selection">Navigators new selected item (TreeView.SelectedNode.Tag)</param>
        public virtual void BrowserAfterSelectCalled(Object selection)
        {
        }

        #endregion

        /// <summary>
        /// Raises the ToolStrip's History Add event
        /// </summary>
        public void RaiseHistoryAdded()
        {
            // This reads AFCurrentState, which an override may supply, then sets PlugIn so every
            // history entry points back to this plug-in whatever the override filled in. An
            // override must not return null, because PlugIn is set on the result.
            AFHistoryItem afhistoryitem = this.AFCurrentState;
            afhistoryitem.PlugIn = this;
            // The host raises its own history event with the entry, and this class keeps no
            // history itself.
            hostPlugIn.RaiseHistoryAdded(afhistoryitem);
        }


        /// <summary>
        /// Called when the GO menu (the default implementation) is selected
        /// </summary>
        /// <param name="sender">The Go Plug-In</param>
        /// <param name="e">Args</param>
        private void GoItemClicked(object sender, EventArgs e)
        {
            // Only Go entries built by the constructor carry the navigation button in their Tag,
            // and any other sender or Tag is ignored.
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)sender;
                if (menu.Tag is ToolStripButton)
                {
                    ToolStripButton button = (ToolStripButton)menu.Tag;
                    // Clicking the button lets the Go menu reuse the navigation bar's selection
                    // handling.
                    button.PerformClick();
                }
            }
        }
    }
}
