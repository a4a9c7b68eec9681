/*
 * Provides the Library navigator for the AF explorer: a navigator plug-in that shows a database's
 * templates, categories, enumeration sets, reference types and tables in the shared assets
 * designer form, without elements, models, transfers or event frames. The designer form is built
 * lazily on first access, trimmed of element-oriented menu and toolbar items, and given the tree
 * organization choices saved in the user's registry settings. Load re-roots the tree on the
 * current database and wires the viewer's palette requests to the host's palettes. OnSelected
 * reloads and picks a palette, the search methods add result nodes to the tree, and OnClosed saves
 * the organization choices back.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using AFPlugInAssets.Properties;

namespace AFPlugInAssets
{
    /// <summary>
    /// The attribute takes one string of fully qualified type names joined by semicolons, naming
    /// the object types this navigator is declared to display; each piece but the last ends in a
    /// semicolon, so a new entry added at the end needs one put on the entry before it.
    /// </summary>
    [AFDisplaysType(
        @"OSIsoft.AF.Analysis.AFAnalysisTemplate;"                            // AFAnalysisTemplate
            + @"OSIsoft.AF.Asset.AFCategory;"                                         // AFCategory
            + @"OSIsoft.AF.Asset.AFElementTemplate;"                     // AFElementTemplate
            + @"OSIsoft.AF.Asset.AFEnumerationSet;"                              // AFEnumerationSet
            + @"OSIsoft.AF.Asset.AFEnumerationValue;"                           // AFEnumerationValue
            + @"OSIsoft.AF.Asset.AFReferenceType;"                                // AFReferenceType
            + @"OSIsoft.AF.Asset.AFTable;"                                                // AFTable
            + @"OSIsoft.AF.Asset.AFAttributeTemplate;"                        // AFAttributeTemplate
            + @"OSIsoft.AF.Notification.AFNotificationTemplate;"          // AFNotificationTemplate
            + @"OSIsoft.AF.AFDatabase;"                                            // AFDatabase
            + @"OSIsoft.AF.AFCategories;"                                          // AFCategories
            + @"OSIsoft.AF.UI.AFTemplateType;"                                      // AFTemplateType
            + @"OSIsoft.AF.Asset.AFElementTemplates")]

    internal class LibraryNavigatorPlugIn : BaseNavigatorPlugIn
    {
        /// <summary>
        /// Only forwards fixed values to the base navigator: the key name "Library", a resource
        /// title and image, and the library merge index that sets where it sorts among the host's
        /// navigators.
        /// </summary>
        public LibraryNavigatorPlugIn(AFExplorerPlugIn parent)
            : base(
                 parent,
                name: "Library",
                title: Resources.TITLE_Library,
            image: Resources.IMAGE_library,
            order: NavigationMergeIndexLibrary
            )
        {
        }

        /// <summary>
        /// Restores the ten tree organization settings under the "\AFExplorer" registry key. Each
        /// read passes the browser's current value as the default, so a missing key leaves that
        /// organization as it is.
        /// </summary>
        private void LoadState()
        {
            // Enum.Parse throws on text that names no AFTreeOrganization member; the empty catch
            // then ends the method, so settings after the failing one keep their current values
            // while those before it stay applied.
            try
            {
                // Reused for each read; it always holds text for Enum.Parse, either the stored
                // value or the current value's name.
                string setting;

                setting = UserSettings.GetRegistryString("\\AFExplorer", "AnalysisOrganization",
                    this.DesignerForm.AFBrowser.AnalysisOrganization.ToString());
                // The parse ignores case, so stored text differing from a member name only in case
                // still restores that member.
                this.DesignerForm.AFBrowser.AnalysisOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "AnalysisTemplateOrganization",
                    this.DesignerForm.AFBrowser.AnalysisTemplateOrganization.ToString());
                this.DesignerForm.AFBrowser.AnalysisTemplateOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "CaseTemplateOrganization",
                    this.DesignerForm.AFBrowser.CaseTemplateOrganization.ToString());
                this.DesignerForm.AFBrowser.CaseTemplateOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "ElementTemplateOrganization",
                    this.DesignerForm.AFBrowser.ElementTemplateOrganization.ToString());
                this.DesignerForm.AFBrowser.ElementTemplateOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "EventFrameTemplateOrganization",
                    this.DesignerForm.AFBrowser.EventFrameTemplateOrganization.ToString());
                this.DesignerForm.AFBrowser.EventFrameTemplateOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "ModelTemplateOrganization",
                    this.DesignerForm.AFBrowser.ModelTemplateOrganization.ToString());
                this.DesignerForm.AFBrowser.ModelTemplateOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "NotificationTemplateOrganization",
                    this.DesignerForm.AFBrowser.NotificationTemplateOrganization.ToString());
                this.DesignerForm.AFBrowser.NotificationTemplateOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "ReferenceTypeOrganization",
                    this.DesignerForm.AFBrowser.ReferenceTypeOrganization.ToString());
                this.DesignerForm.AFBrowser.ReferenceTypeOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "TableOrganization",
                    this.DesignerForm.AFBrowser.TableOrganization.ToString());
                this.DesignerForm.AFBrowser.TableOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

                setting = UserSettings.GetRegistryString("\\AFExplorer", "TransferTemplateOrganization",
                    this.DesignerForm.AFBrowser.TransferTemplateOrganization.ToString());
                this.DesignerForm.AFBrowser.TransferTemplateOrganization =
                    (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), setting, true);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes each of the ten organizations as its enum name, the same keys LoadState reads, so
        /// a value saved here parses back there. A failure on one write skips every later write,
        /// and the error is swallowed.
        /// </summary>
        private void SaveState()
        {
            try
            {
                UserSettings.SaveRegistryString("\\AFExplorer", "AnalysisOrganization",
                    this.DesignerForm.AFBrowser.AnalysisOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "AnalysisTemplateOrganization",
                    this.DesignerForm.AFBrowser.AnalysisTemplateOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "CaseTemplateOrganization",
                    this.DesignerForm.AFBrowser.CaseTemplateOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "ElementTemplateOrganization",
                    this.DesignerForm.AFBrowser.ElementTemplateOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "EventFrameTemplateOrganization",
                    this.DesignerForm.AFBrowser.EventFrameTemplateOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "ModelTemplateOrganization",
                    this.DesignerForm.AFBrowser.ModelTemplateOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "NotificationTemplateOrganization",
                    this.DesignerForm.AFBrowser.NotificationTemplateOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "ReferenceTypeOrganization",
                    this.DesignerForm.AFBrowser.ReferenceTypeOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "TableOrganization",
                    this.DesignerForm.AFBrowser.TableOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "TransferTemplateOrganization",
                    this.DesignerForm.AFBrowser.TransferTemplateOrganization.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Set by Load to the database the tree was last rooted on; it is not cleared when Load
        /// runs without a database.
        /// </summary>
        private AFDatabase libraryDatabase;

        /// <summary>
        /// Guards ArmTheViewerEvents so the DisplayPalette handler is attached at most once per
        /// instance; nothing here ever sets it back to false.
        /// </summary>
        protected bool ArmedViewerEvents
        {
            get { return mArmedViewerEvents; }
            set { mArmedViewerEvents = value; }
        }
        private bool mArmedViewerEvents = false;

        /// <summary>
        /// Subscribes to the viewer's palette requests once. The flag is set only after the null
        /// checks pass, so a call made while no viewer exists changes nothing and a later call can
        /// still subscribe.
        /// </summary>
        private void ArmTheViewerEvents()
        {
            // Reading DesignerForm builds the form on first access, so in practice this test
            // mostly turns on the viewer being present and the flag being clear.
            if (DesignerForm == null || DesignerForm.AFViewer == null || ArmedViewerEvents)
            {
                return;
            }

            ArmedViewerEvents = true;
            DesignerForm.AFViewer.DisplayPalette += this.AFViewer_DisplayPalette;
        }

        /// <summary>
        /// Maps a viewer's palette request onto the host. A named palette that the host knows is
        /// made visible when ForceVisible is set and then activated; an unknown name does nothing.
        /// An empty name with ForceVisible hides the palette area; an empty name without it does
        /// nothing.
        /// </summary>
        void AFViewer_DisplayPalette(object sender, DisplayPaletteEventArgs e)
        {
            if (DesignerForm == null || DesignerForm.AFViewer == null)
            {
                return;
            }

            // Any exception from the host's palette calls is swallowed, so a failed palette switch
            // never reaches the viewer that raised the event.
            try
            {
                string desiredPaletteName = e.DesiredPaletteName;

                if (!string.IsNullOrEmpty(desiredPaletteName))
                {
                    // May return null when no palette has that name, which the next check turns
                    // into a no-op.
                    AFPalettePlugIn paletteToActivate = HostPlugIn.GetPalettePlugIn(desiredPaletteName);

                    if (paletteToActivate != null)
                    {
                        // Show comes before Activate, so a hidden palette is on screen when it
                        // receives activation.
                        if (e.ForceVisible)
                        {
                            paletteToActivate.ShowPalette(true);
                        }

                        paletteToActivate.Activate();
                    }
                }
                else if (e.ForceVisible)
                {
                    // Passing false hides the palette area; this only runs for a forced request
                    // with no palette named.
                    HostPlugIn.ShowPalette(false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the tree only while resetDatabase is set; the flag is cleared before the
        /// database work begins, so if that work throws it is not retried on the next call.
        /// Exceptions are not caught here and pass to the caller, but the finally block still
        /// restores the cursor.
        /// </summary>
        protected override void Load()
        {
            if (resetDatabase)
            {
                try
                {
                    // Arming on every reset is harmless because the flag makes repeated calls
                    // return at once.
                    this.ArmTheViewerEvents();
                    this.HostPlugIn.ParentForm.Cursor = Cursors.WaitCursor;
                    resetDatabase = false;
                    // With no database the tree and viewer are both emptied instead, so nothing
                    // from a previous database stays on screen.
                    if (Database != null)
                    {
                        // set read-only
                        readOnly = Database.Security == null || !Database.Security.CanWrite;
                        DesignerForm.ReadOnly = readOnly;
                        libraryDatabase = Database;
                        // The viewer is cleared before the tree is re-rooted, so it never keeps
                        // showing an object from the previous database.
                        DesignerForm.AFViewer.AFSetObject(null, null, null, null);
                        AFTreeView tree = this.DesignerForm.AFBrowser;
                        tree.SetAFRoot(libraryDatabase, null, null);
                        // Both expansions need at least two children under the first root node.
                        // With exactly one child, say only a categories node, neither is expanded.
                        if (tree.Nodes.Count > 0 && tree.Nodes[0].Nodes.Count > 1) // expand the first two nodes
                        {
                            tree.Nodes[0].Nodes[0].Expand();
                            tree.Nodes[0].Nodes[1].Expand();
                        }
                    }
                    else
                    {
                        DesignerForm.AFBrowser.SetAFRoot(null, null, null);
                        DesignerForm.AFViewer.AFSetObject(null, null, null, null);
                    }
                }

                finally
                {
                    this.HostPlugIn.ParentForm.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Builds and configures the designer form on the first read and returns the same instance
        /// afterwards. Every later use of the tree, viewer or menus in this class goes through
        /// here, so its setup runs before any of them.
        /// </summary>
        protected override AssetsDesignerForm DesignerForm
        {
            get
            {
                if (designerForm == null)
                {
                    designerForm = new AssetsDesignerForm(this);

                    // Tree filters: elements are hidden, while categories, element templates,
                    // enumerations, reference types and tables are always shown.
                    AFTreeView browserControl = designerForm.AFBrowser;
                    browserControl.ShowElements = false;
                    browserControl.ShowCategories = true;
                    browserControl.ShowElementTemplates = true;

                    Version analysisMaxVersion = new Version(1, 1, 0, 0);
                    // Analysis templates are shown only when the host has a navigator for
                    // AFAnalysis or for AFModelAnalysis; the same flag later hides the matching
                    // search items.
                    bool showAnalysisTemplates = HostPlugIn.GetNavigatorPlugIn(typeof(AFAnalysis)) != null || HostPlugIn.GetNavigatorPlugIn(typeof(AFModelAnalysis)) != null;

                    browserControl.ShowAnalysisTemplates = showAnalysisTemplates;
                    // Case templates follow the analysis template setting.
                    browserControl.ShowCaseTemplates = browserControl.ShowAnalysisTemplates;
                    browserControl.ShowNotificationTemplates = AFHelper.PianoVersionIsMinimum(analysisMaxVersion);
                    browserControl.ShowEnumerations = true;
                    browserControl.ShowReferenceTypes = true;
                    browserControl.ShowTables = true;

                    // Controls are found by their designer names; when a name is not found the
                    // cast yields null and that block of trimming is skipped.
                    MenuStrip menu = designerForm.Controls["menuStrip1"] as MenuStrip;
                    if (menu != null)
                    {
                        ToolStripMenuItem topItem = menu.Items["fileToolStripMenuItem"] as ToolStripMenuItem;
                        if (topItem != null)
                        {
                            // RemoveByKey does nothing when the key is absent, so each removal is
                            // safe to leave in even if the form lacks that item.
                            topItem.DropDownItems.RemoveByKey("menuItemNewElement");
                            topItem.DropDownItems.RemoveByKey("menuItemNewModel");
                            topItem.DropDownItems.RemoveByKey("menuItemNewTransfer");
                            topItem.DropDownItems.RemoveByKey("menuItemNewEventFrame");
                        }
                        ToolStripMenuItem editItem = menu.Items["editToolStripMenuItem"] as ToolStripMenuItem;
                        if (editItem != null)
                        {
                            editItem.DropDownItems.RemoveByKey("menuItemSearchElements");
                            editItem.DropDownItems.RemoveByKey("menuItemSearchModels");
                            editItem.DropDownItems.RemoveByKey("menuItemSearchTransfers");
                            editItem.DropDownItems.RemoveByKey("menuItemSearchEventFrames");
                            editItem.DropDownItems.RemoveByKey("menuItemSearchAdvancedSeparator");
                            editItem.DropDownItems.RemoveByKey("menuItemSearchAdvanced");
                            editItem.DropDownItems.RemoveByKey("menuItemEventFrameAttributeSearch");
                            editItem.DropDownItems.RemoveByKey("menuItemTransferAttributeSearch");
                            editItem.DropDownItems.RemoveByKey("menuItemTagSearch");
                            // The analysis template search is hidden rather than removed, so it
                            // stays in the collection and can be made visible again.
                            if (!showAnalysisTemplates)
                            {
                                var item = editItem.DropDownItems["menuItemSearchAnalysisTemplates"];
                                if (item != null)
                                {
                                    item.Visible = false;
                                }
                            }
                        }
                    }

                    ToolStrip toolbar = designerForm.Controls["toolStrip1"] as ToolStrip;
                    if (toolbar != null)
                    {
                        // Toolbar trimming mirrors the menu trimming: element, transfer and event
                        // frame actions and their searches are taken out.
                        toolbar.Items.RemoveByKey("btnNewElement");
                        toolbar.Items.RemoveByKey("btnNewTransfer");
                        toolbar.Items.RemoveByKey("btnNewEventFrame");
                        ToolStripSplitButton searchButton = toolbar.Items["btnSearch"] as ToolStripSplitButton;
                        if (searchButton != null)
                        {
                            searchButton.DropDownItems.RemoveByKey("btnSearchElements");

                            searchButton.DropDownItems.RemoveByKey("btnSearchModels");
                            searchButton.DropDownItems.RemoveByKey("btnSearchTransfers");
                            searchButton.DropDownItems.RemoveByKey("btnSearchEventFrames");
                            searchButton.DropDownItems.RemoveByKey("toolStripSeparatorSearch");
                            searchButton.DropDownItems.RemoveByKey("advancedSearchToolStripMenuItem");
                            searchButton.DropDownItems.RemoveByKey("btnEventFrameAttributeSearch");
                            searchButton.DropDownItems.RemoveByKey("btnTransferAttributeSearch");
                            searchButton.DropDownItems.RemoveByKey("btnTagSearch");

                            ToolStripMenuItem elementTemplates = searchButton.DropDownItems["btnSearchElementTemplates"] as ToolStripMenuItem;
                            if (elementTemplates != null)
                            {
                                // Marks element templates as the checked entry in the search
                                // drop-down.
                                elementTemplates.Checked = true;
                            }

                            if (!showAnalysisTemplates)
                            {
                                ToolStripMenuItem analysisTemplateItem = searchButton.DropDownItems["btnSearchAnalysisTemplates"] as ToolStripMenuItem;
                                if (analysisTemplateItem != null)
                                {
                                    analysisTemplateItem.Visible = false;
                                }
                            }
                        }
                    }

                    // Sets the library's new-object button for the element template kind.
                    this.designerForm.UpdateLibraryNewButton(AFIdentity.ElementTemplate);
                    // Runs last, after the tree exists, so saved organization choices replace
                    // whatever the form began with.
                    LoadState();
                }
                return designerForm;
            }
        }

        /// <summary>
        /// Quick search over element templates in the current database; does nothing when no
        /// database is set. Matches come back sorted ascending by name and capped at MaxCount,
        /// after the query text goes through the options' ApplySearchOption.
        /// </summary>
        public void ElementTemplateTextSearch(string simpleQueryString, SearchOptions searchOptions)
        {
            if (this.Database != null)
            {
                // The results object is built first and only added to the tree when something
                // matched.
                AFSearchResult searchResult = new AFSearchResult(Database, true);
                searchResult.SearchResults = AFElementTemplate.FindElementTemplates(
                    Database,
                    searchOptions.ApplySearchOption(simpleQueryString),
                    searchOptions.AFSearchField,
                    AFSortField.Name,
                    AFSortOrder.Ascending,
                    searchOptions.MaxCount);
                if (searchResult.SearchResults != null && searchResult.SearchResults.Count > 0)
                {
                    // The label embeds the query, so searching "Pump" gives a node whose text is
                    // the label formatted with "Pump".
                    searchResult.Text = string.Format(Resources.LABEL_QuickElementTemplateSearchResults, simpleQueryString);
                    // A null parent adds the result node at the top of the tree; it is then
                    // selected and expanded so the matches show at once.
                    TreeNode node = DesignerForm.AFBrowser.Create(null, searchResult);
                    if (node != null)
                    {
                        DesignerForm.AFBrowser.SelectedNode = node;
                        node.Expand();
                    }
                }
                else
                {
                    // A null or empty result adds no node and shows a message box instead.
                    MessageBox.Show(Resources.MSG_NoElementTemplatesFound, Resources.TITLE_FindElementTemplates);
                }
            }
        }

        /// <summary>
        /// Same flow as the element template search, for enumeration sets: name-sorted,
        /// MaxCount-capped matches become a selected, expanded top-level node, or a message when
        /// none match.
        /// </summary>
        public void EnumerationTextSearch(string simpleQueryString, SearchOptions searchOptions)
        {
            if (this.Database != null)
            {
                AFSearchResult searchResult = new AFSearchResult(Database, true);
                searchResult.SearchResults = AFEnumerationSet.FindEnumerationSets(
                    Database,
                    searchOptions.ApplySearchOption(simpleQueryString),
                    searchOptions.AFSearchField,
                    AFSortField.Name,
                    AFSortOrder.Ascending,
                    searchOptions.MaxCount);
                if (searchResult.SearchResults != null && searchResult.SearchResults.Count > 0)
                {
                    searchResult.Text = string.Format(Resources.LABEL_QuickEnumerationSearchResults, simpleQueryString);
                    TreeNode node = DesignerForm.AFBrowser.Create(null, searchResult);
                    if (node != null)
                    {
                        DesignerForm.AFBrowser.SelectedNode = node;
                        node.Expand();
                    }
                }
                else
                {
                    MessageBox.Show(Resources.MSG_NoEnumerationsFound, Resources.TITLE_FindEnumerations);
                }
            }
        }

        /// <summary>
        /// Same flow for tables, except that the result label is fixed text and does not include
        /// the query, so several table searches give nodes with the same title.
        /// </summary>
        public void TableTextSearch(string simpleQueryString, SearchOptions searchOptions)
        {
            if (this.Database != null)
            {
                AFSearchResult searchResult = new AFSearchResult(Database, true);
                searchResult.SearchResults = AFTable.FindTables(
                    Database,
                    searchOptions.ApplySearchOption(simpleQueryString),
                    searchOptions.AFSearchField,
                    AFSortField.Name,
                    AFSortOrder.Ascending,
                    searchOptions.MaxCount);
                if (searchResult.SearchResults != null && searchResult.SearchResults.Count > 0)
                {
                    searchResult.Text = Resources.LABEL_QuickTableSearchResults;
                    TreeNode node = DesignerForm.AFBrowser.Create(null, searchResult);
                    if (node != null)
                    {
                        DesignerForm.AFBrowser.SelectedNode = node;
                        node.Expand();
                    }
                }
                else
                {
                    MessageBox.Show(Resources.MSG_NoTablesFound, Resources.TITLE_FindTables);
                }
            }
        }

        /// <summary>
        /// Same flow for analysis templates; it runs even when the analysis template tree and
        /// search items are hidden.
        /// </summary>
        public void AnalysisTemplateTextSearch(string simpleQueryString, SearchOptions searchOptions)
        {
            if (this.Database != null)
            {
                AFSearchResult searchResult = new AFSearchResult(Database, true);
                searchResult.SearchResults = AFAnalysisTemplate.FindAnalysisTemplates(
                    Database,
                    searchOptions.ApplySearchOption(simpleQueryString),
                    searchOptions.AFSearchField,
                    AFSortField.Name,
                    AFSortOrder.Ascending,
                    searchOptions.MaxCount);
                if (searchResult.SearchResults != null && searchResult.SearchResults.Count > 0)
                {
                    searchResult.Text = string.Format(Resources.LABEL_QuickAnalysisTemplateSearchResults, simpleQueryString);
                    TreeNode node = DesignerForm.AFBrowser.Create(null, searchResult);
                    if (node != null)
                    {
                        DesignerForm.AFBrowser.SelectedNode = node;
                        node.Expand();
                    }
                }
                else
                {
                    MessageBox.Show(Resources.MSG_NoAnalysisTemplatesFound, Resources.TITLE_FindAnalysisTemplates);
                }
            }
        }

        /// <summary>
        /// Only the setter is overridden; reading goes to the base. When this navigator is active
        /// the tree reloads at once, otherwise the new value waits until the next selection calls
        /// Load.
        /// </summary>
        public override AFDatabase Database
        {
            set
            {
                base.Database = value;
                if (IsActive)
                {
                    Load();
                }
            }
        }

        /// <summary>
        /// Runs the base selection handling, then, when active, reloads and picks a palette. When
        /// the tree selection is attribute templates or an element template, or the viewer shows
        /// attribute templates, palettes are left as they are, except that the data reference
        /// palette is activated when the viewer itself shows attribute templates. Any other
        /// selection hides the palette area.
        /// </summary>
        public override void OnSelected(object sender, EventArgs e)
        {
            base.OnSelected(sender, e);
            if (IsActive)
            {
                this.Load();
                if (DesignerForm.AFBrowser.AFSelection is AFAttributeTemplates ||
                    DesignerForm.AFBrowser.AFSelection is AFElementTemplate ||
                    DesignerForm.AFViewer.AFCurrentObject is AFAttributeTemplates)
                {
                    if (DesignerForm.AFViewer.AFCurrentObject is AFAttributeTemplates)
                    {
                        ((AssetsExplorerPlugIn)this.HostPlugIn).DataReferencePalette.Activate();
                    }
                }
                else
                {
                    HostPlugIn.ShowPalette(false);
                }
            }
        }

        /// <summary>
        /// Saves the tree organizations before the base close handling runs, while the designer
        /// form can still be read.
        /// </summary>
        public override void OnClosed(object sender, EventArgs e)
        {
            SaveState();
            base.OnClosed(sender, e);
        }
    }
}
