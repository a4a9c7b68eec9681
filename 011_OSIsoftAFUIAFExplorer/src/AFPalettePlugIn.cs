 /*
  * Gives palette extensions a common base that registers each one in the host's palette list and
  * as an entry, with a keyboard shortcut, in the palette submenu of the host's View menu. It also
  * places the palette control, hidden and docked, in the host's palette panel. The View entry's
  * Tag holds the palette entry, so choosing it shows the panel and then clicks that entry.
  * Registration stops early when the palette list already holds the same merge index. IsActive
  * needs both the palette entry checked and the panel visible.
  */
 using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.UI.AFExplorer
{
    /// <summary>
    /// Abstract class that plug-ins used in implemented by the Element Information Palettes (ex. PI Point, AF Element, AF Element Template) plug-in.
    /// </summary>
    /// <remarks>
    /// When working with custom plug-ins for the AF SDK Explorer, interact with the plug-in through a derived class from either the AFNavigatorPlugIn or AFPalettePlugIn,
    /// depending on the output the custom plug-in should produce.
    /// </remarks>
    public abstract class AFPalettePlugIn : IDisposable
    {
        /// <summary>
        /// Constant showing relative plug-in location to insert on the Toolbar's "View" --&gt; "Analysis Palette" Window Menu
        /// </summary>
        public const int PIPointPaletteIndex = 000;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the Toolbar's "View" --&gt; "Analysis Palette" Window Menu
        /// Used by the Default AF Element Template Info Palette plug-in
        /// </summary>
        public const int ElementTemplatePaletteIndex = 100;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the Toolbar's "View" --&gt; "Analysis Palette" Window Menu
        /// Used by the Default AF Element Info Palette plug-in
        /// </summary>
        public const int ElementPaletteIndex = 200;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the Toolbar's "View" --&gt; "Analysis Palette" Window Menu
        /// Used by the Default AF Attribute Info Palette plug-in
        /// </summary>
        public const int DataReferencePaletteIndex = 300;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the Toolbar's "View" --&gt; "Analysis Rule Palette" Window Menu
        /// Used by the Default AF Analysis Rule Info Palette plug-in
        /// </summary>
        public const int AnalysisRulePaletteIndex = 400;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the Toolbar's "View" --&gt; "Time Rule Palette" Window Menu
        /// Used by the Default AF Time Rule Info Palette plug-in
        /// </summary>
        public const int TimeRulePaletteIndex = 500;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the Toolbar's "View" --&gt; "Analysis Palette" Window Menu
        /// Used by the Default AF Analysis and Event Frame Info Palette plug-in
        /// </summary>
        public const int AnalysisPaletteIndex = 600;

        /// <summary>
        /// Constant showing relative plug-in location to insert on the Toolbar's "View" --&gt; "Contact Palette" Window Menu
        /// Used by the Default AF/AFEF/ALM Contact Palette plug-in
        /// </summary>
        public const int ContactPaletteIndex = 700;

        /// <summary>
        /// Exposes the entire plug-in's parent to this plugin
        /// </summary>
        private AFExplorerPlugIn hostPlugIn;

        /// <summary>
        /// Current Palette Plug-in's Menu
        /// </summary>
        private ToolStripMenuItem paletteItem;

        /// <summary>
        /// Main View Menu entry point for Palette Plug-in
        /// </summary>
        private ToolStripMenuItem mainMenuItem;

        /// <summary>
        /// Current Palette
        /// </summary>
        private Control paletteControl;

        /// <summary>
        /// Info text describing this palette.
        /// </summary>
        private String infoText = "";

        /// <summary>
        /// True when this <see cref="OSIsoft.AF.UI.AFExplorer.AFPalettePlugIn"/> has been disposed;
        /// otherwise, false.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Constructor for the base class.
        /// </summary>
        /// <param name="hostPlugIn">
        /// The host plug-in that containts this plug-in
        /// </param>
        /// <param name="name">
        /// Name of the plug-in
        /// </param>
        /// <param name="text">
        /// View Menu text   shown in AF SDK Explorer's menu bar
        /// and in View palette as caption for the palette.
        /// </param>
        /// <param name="image">
        /// View Menu icon
        /// </param>
        /// <param name="mergeIndex">
        /// Where the Merge plug-in should be located
        /// </param>
        /// <param name="infoText">
        /// Info text describing this palette.
        /// </param>
        protected AFPalettePlugIn(AFExplorerPlugIn hostPlugIn, String name, String text, Image image, int mergeIndex, String infoText)
        {
            // This check runs before anything is added to the host, so a hidden type leaves no
            // palette or View entry behind.
            if (hostPlugIn.IsTypeHidden(this.GetType()))
                throw new ArgumentException("This plugin type is hidden.");

            this.hostPlugIn = hostPlugIn;
            this.infoText = infoText;

            // Add this Palette Plug-in to the Toolbar's "View" --> "Analysis Palette" Window Menu
            paletteItem = new ToolStripMenuItem(text);
            paletteItem.Name = name;
            paletteItem.ImageAlign = ContentAlignment.MiddleLeft;
            // Pixels of the supplied image that are magenta are drawn transparent in the palette
            // list.
            paletteItem.ImageTransparentColor = Color.Magenta;
            paletteItem.Image = image;
            paletteItem.MergeIndex = mergeIndex;
            // The back reference lets code that holds only the palette entry reach this plug-in.
            paletteItem.Tag = this;

            // Without a palette list nothing is inserted there, but the View entry below is still
            // built.
            ToolStripItemCollection paletteItems = hostPlugIn.PaletteItems;
            if (paletteItems != null)
            {
                bool inserted = false;
                // The list stays in ascending MergeIndex order because each entry is inserted
                // before the first larger index. For example, with entries at 0, 200 and 300, a
                // palette at 100 goes in at position 1.
                for (int i = 0; i < paletteItems.Count; ++i)
                {
                    // A second palette with an index already in the list ends the constructor
                    // here. paletteItem stays out of the list and no View entry is created, so
                    // MainMenuItem remains null, yet the instance is still constructed.
                    if (mergeIndex == paletteItems[i].MergeIndex)
                        return; // This palette already exists!
                    
                    if (mergeIndex < paletteItems[i].MergeIndex)
                    {
                        paletteItems.Insert(i, paletteItem);
                        inserted = true;
                        break;
                    }
                }

                // The entry is appended when every existing entry has a smaller index or the list
                // is empty.
                if (!inserted)
                    paletteItems.Add(paletteItem);
            }

            // Now add _this_ plug-in to the AF SDK Explorer's Views Menu
            ToolStripMenuItem menuItem = this.PaletteMenuItem;
            // PaletteMenuItem returns the View submenu found at MenuMergeIndexViewPalette. Without
            // it the palette gets no View entry and no shortcut.
            if (menuItem != null)
            {
                mainMenuItem = new ToolStripMenuItem(text);
                mainMenuItem.Name = name;
                mainMenuItem.Image = image;
                mainMenuItem.MergeIndex = mergeIndex;
                // Store a reference to the paletteItem
                mainMenuItem.Tag = paletteItem;
                // ViewPaletteItemClicked shows the panel and then clicks the palette entry held in
                // the Tag.
                mainMenuItem.Click += new EventHandler(ViewPaletteItemClicked);

                // Add keyboard shortcuts depending on "the merge index". 
                // If we did not include Insert and Switch (Shift+ctrl+space), pressing insert would keyboard shortcuts would not work.
                switch (mergeIndex)
                {
                    // The cases compare against the navigator's NavigationMergeIndex constants,
                    // whose values 100 to 700 equal ElementTemplatePaletteIndex through
                    // ContactPaletteIndex. The key arithmetic matches the navigator's, with Shift
                    // added as a modifier: ShiftKey (16), Space (32) and LButton (1) give 49,
                    // which is Keys.D1. Index 100 therefore gets Ctrl+Shift+1, 200 gets
                    // Ctrl+Shift+2, and so on up to 700 with Ctrl+Shift+7. PIPointPaletteIndex (0)
                    // matches no case and gets no shortcut.
                    case AFNavigatorPlugIn.NavigationMergeIndexElements:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton);                        
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexTransfers:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.RButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexLibrary:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexUOMs:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.MButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexMyPIANO:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexNotification:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexContacts:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexAnalysis:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Back);
                        break;
                    case AFNavigatorPlugIn.NavigationMergeIndexEventFrames:
                        mainMenuItem.ShortcutKeys = (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift
                            | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.Back);
                        break;
                }

                // An existing View entry with the same index clears this entry's shortcut, so the
                // first palette registered keeps the keys. The entry is placed after all entries
                // sharing its index. A duplicate in the palette list has already ended the
                // constructor, so this matters when the two lists hold different entries.
                bool inserted = false;
                for (int i = 0; i < menuItem.DropDownItems.Count; ++i)
                {
                    // Found an item with same merge index, overwrite ctrl+space as keyboard shortcut
                    if (mergeIndex == menuItem.DropDownItems[i].MergeIndex)
                        mainMenuItem.ShortcutKeys = System.Windows.Forms.Keys.None;

                    if (mergeIndex < menuItem.DropDownItems[i].MergeIndex)
                    {
                        menuItem.DropDownItems.Insert(i, mainMenuItem);
                        inserted = true;
                        break;
                    }
                }

                if (!inserted)
                    menuItem.DropDownItems.Add(mainMenuItem);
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
        /// View Menu icon
        /// </param>
        /// <param name="mergeIndex">
        /// Where the Merge plug-in should be located
        /// </param>
        /// <param name="infoText">
        /// Info text describing this palette.
        /// </param>
        [Obsolete("Replace with calling the constructor which takes both non-localized name, as well as a localized title.")]
        protected AFPalettePlugIn(AFExplorerPlugIn hostPlugIn, String name, Image image, int mergeIndex, String infoText)
            : this(hostPlugIn, name, name, image, mergeIndex, infoText)
        {
        }

        /// <summary>
        /// Destructor for this Palette Plug-in
        /// </summary>
        ~AFPalettePlugIn()
        {   // In case the plugin is being called from cleanup
            // Passing false leaves the menu entries untouched when the finalizer runs.
            Dispose(false);
        }

        /// <summary>
        /// Releases resources that this instance of <see cref="OSIsoft.AF.UI.AFExplorer.AFPalettePlugIn"/> holds.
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
        /// Returns the current name of the palette
        /// </summary>
        public String Name
        {
            // The reported name is the palette entry's Text, which is the constructor's text
            // argument rather than its name argument.
            get { return paletteItem.Text; }
        }

        /// <summary>
        /// Returns the database of the host plugin; setting is ignored by default.
        /// </summary>
        public virtual AFDatabase Database
        {
            get
            {
                // This base version follows the host's database and discards assignments.
                return hostPlugIn.Database;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns whether the plug-in is currently "active" or not. When active, this plug-in will receive data updates from the AF SDK Explorer.
        /// </summary>
        public bool IsActive
        {
            // Both conditions must hold. An entry can stay checked while the palette panel is
            // hidden, and the palette then counts as inactive.
            get { return (paletteItem.Checked && HostPlugIn.PalettePanel.Visible); }
        }

        /// <summary>
        /// Action to control the activation of the control
        /// </summary>
        public void Activate()
        {
            if (HostPlugIn == null)
                return;
            HostPlugIn.ActivatePalette();	// Ensure that palette panel is visible before palette plugin.
            // The click takes the same path as choosing the View entry, whose handler ends in this
            // same PerformClick.
            paletteItem.PerformClick();
        }

        /// <summary>
        /// Show or Hide the palette panel for the AFExplorerPlugin
        /// </summary>
        /// <param name="show"> wether to show or hide the palette panel</param>
        public void ShowPalette(Boolean show)
        {
            // The request is forwarded to the host, which shows or hides the whole palette panel
            // for every palette.
            if (HostPlugIn != null)
                HostPlugIn.ShowPalette(show);
        }

        /// <summary>
        /// Returns the info text describing this palette.
        /// </summary>
        public string InfoText
        {
            get
            {
                return infoText;
            }
        }

        /// <summary>
        /// Exposes the main AFExplorerPlugIn
        /// </summary>
        public AFExplorerPlugIn HostPlugIn
        {
            get { return hostPlugIn; }
        }

        /// <summary>
        /// Returns the palette item, used for managing the palette’s visibility and any calls to show or hide the palette window.
        /// </summary>
        public ToolStripItem PaletteItem
        {
            get { return paletteItem; }
        }

        /// <summary>
        /// Returns the item used for showing the palette from the View window
        /// </summary>
        public ToolStripItem MainMenuItem
        {
            get { return mainMenuItem; }
        }

        /// <summary>
        /// Returns the current palette control that will be placed on the palette panel
        /// </summary>
        public virtual Control PaletteControl
        {
            get
            {
                return paletteControl;
            }
            set
            {
                // The value is stored before its Visible is set, so assigning null leaves the
                // field null and then throws. Assigning again adds the new control alongside the
                // old one, which stays in the panel.
                paletteControl = value;
                // Ensure that we are currently Invisible to the user!
                // Only make call to Palette selection if plug-in was selected in OnSelected event
                paletteControl.Visible = false;
                hostPlugIn.PalettePanel.Controls.Add(paletteControl);
                paletteControl.Dock = DockStyle.Fill;
            }
        }

        #region virtual_functions

        /// <summary>
        /// Dispose of the palette's menu items
        /// </summary>
        /// <param name="disposing">
        /// Disposing parameter
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing. Only the two menu entries are released here, and the
            // palette control is not touched.
            if (!disposed)
            {
                if (disposing)
                {
                    // Clean-up UI controls.
                    if (mainMenuItem != null)
                        mainMenuItem.Dispose();
                    if (paletteItem != null)
                        paletteItem.Dispose();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// This is called whenever the plug-in is selected.
        /// </summary>
        /// <param name="sender">The packager meu button object</param>
        /// <param name="e">A list of event arugments</param>
        public virtual void OnSelected(Object sender, EventArgs e)
        {
            // This only shows the control, and nothing in this class hides it again.
            if (PaletteControl != null)
                PaletteControl.Visible = true;
        }

        #endregion

        /// <summary>
        /// Called when a view palette menu is selected
        /// </summary>
        /// <param name="sender">The new palette item</param>
        /// <param name="e">Any args</param>
        private void ViewPaletteItemClicked(object sender, EventArgs e)
        {
            // The palette panel is shown first, even when the sender is not a ToolStripMenuItem.
            // After that, the palette entry stored in the Tag by the constructor is clicked.
            HostPlugIn.ShowPalette(true);
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)sender;
                if (menu.Tag is ToolStripMenuItem)
                {
                    ToolStripMenuItem item = (ToolStripMenuItem)menu.Tag;
                    item.PerformClick();
                }
            }
        }

        /// <summary>
        /// Returns the Palette Menu within the host's View menu.
        /// </summary>
        private ToolStripMenuItem PaletteMenuItem
        {
            get
            {
                // The search covers only the View menu's direct children and returns the first
                // item at MenuMergeIndexViewPalette (315). It returns null when there is no View
                // menu, when no child has that index, or when the match is not a
                // ToolStripMenuItem.
                ToolStripMenuItem paletteMenuItem = HostPlugIn.StandardViewMenuItem;
                if (paletteMenuItem != null)
                {
                    foreach (ToolStripItem item in paletteMenuItem.DropDownItems)
                    {
                        if (item.MergeIndex == AFNavigatorPlugIn.MenuMergeIndexViewPalette)
                            return item as ToolStripMenuItem;
                    }
                }
                return null;
            }
        }
    }
}
