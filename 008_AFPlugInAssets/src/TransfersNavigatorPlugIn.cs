/*
 * Hosts event frame and transfer searches in an AF tree browser and adds the results of new
 * searches to that tree. Load builds the tree for the current database. It restores each search
 * collection, seeds a default search when the collection is empty, and makes the collections the
 * tree's top nodes. The advanced, quick-text and attribute searches each wrap their results in a
 * search object, file it under the matching collection through GetNode, and select the new node.
 * Load runs only while the inherited resetDatabase flag is set. The static criteria fields carry
 * the last confirmed query of each kind across instances, and they are saved and restored under
 * fixed keys. The designer form is built on its first access, and the tree organization is read
 * from the registry at that point and written back on close.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using AFPlugInAssets.Properties;
using AFExplorerCommon;

namespace AFPlugInAssets
{
    /// <summary>
    /// The attribute names the event frame and transfer types in one semicolon-separated string.
    /// </summary>
    [AFDisplaysType("OSIsoft.AF.EventFrame.AFEventFrame;OSIsoft.AF.EventFrame.AFTransfer")]
    class TransfersNavigatorPlugIn : BaseNavigatorPlugIn
    {
        /// <summary>
        /// Keys passed to RestoreCriteria and SaveCriteria. Each search kind has its own key, so
        /// saving one kind's query never overwrites another's.
        /// </summary>
        private const string kEventFrameName = "AdvancedEventFrameCriteria";
        private const string kTransferName = "AdvancedTransferCriteria";
        private const string kEventFrameAttributeName = "EventFrameAttributeCriteria";
        private const string kTransferAttributeName = "TransferAttributeCriteria";

        private AFNamedCollectionList<AFTransfer> transfers;
        /// <summary>
        /// Set by Load from the PI system's event frame support. It decides whether event frame
        /// searches are built and whether their buttons are shown.
        /// </summary>
        private bool mShowEventFrames;
        /// <summary>
        /// These four fields are static, so every instance of this plug-in shares them for the life
        /// of the process. Each stays null until its first search, then holds the criteria from the
        /// last dialog closed with OK, so the next dialog opens with that query.
        /// </summary>
        private static AFEventFrameCriteria mAFEventFrameCriteria = null;
        private static AFTransferCriteria mAFTransferCriteria = null;
        private static AFAttributeCriteria mAFEventFrameAttributeCriteria = null;
        private static AFAttributeCriteria mAFTransferAttributeCriteria = null;

        /// <summary>
        /// All setup is left to the base class: the navigator key, title, image and merge index.
        /// The form and tree are built later, on demand.
        /// </summary>
        public TransfersNavigatorPlugIn(AFExplorerPlugIn parent)
            : base(parent, "EventFrames", Resources.TITLE_EventFrames, Resources.IMAGE_eventFrame, NavigationMergeIndexTransfers)
        {

        }

        /// <summary>
        /// Restores both tree organizations from the registry. Enum.Parse ignores case here. If a
        /// stored name does not parse, the exception is swallowed, and any later assignment in the
        /// block is skipped.
        /// </summary>
        private void LoadState()
        {
            try
            {
                // The current organization is passed as the default, so a missing registry value
                // parses back to what the browser already shows.
                string state = UserSettings.GetRegistryString("\\AFExplorer", "EventFrameOrganization", DesignerForm.AFBrowser.EventFrameOrganization.ToString());
                DesignerForm.AFBrowser.EventFrameOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), state, true);
                state = UserSettings.GetRegistryString("\\AFExplorer", "TransferOrganization", DesignerForm.AFBrowser.TransferOrganization.ToString());
                DesignerForm.AFBrowser.TransferOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), state, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes both organizations as enum names, the form LoadState parses. Reading DesignerForm
        /// here builds the form, and runs LoadState, if it was not built before. Registry failures
        /// are ignored so closing goes on.
        /// </summary>
        private void SaveState()
        {
            try
            {
                UserSettings.SaveRegistryString("\\AFExplorer", "EventFrameOrganization", DesignerForm.AFBrowser.EventFrameOrganization.ToString());
                UserSettings.SaveRegistryString("\\AFExplorer", "TransferOrganization", DesignerForm.AFBrowser.TransferOrganization.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs a pending reload before returning the list, so callers never see a list from an
        /// earlier database while a reset is pending.
        /// </summary>
        internal AFNamedCollectionList<AFTransfer> Transfers
        {
            get
            {
                if (resetDatabase)
                    Load();

                return transfers;
            }

        }

        /// <summary>
        /// Rebuilds the tree for the current database, but only when a reset is pending. The wait
        /// cursor is restored in the finally block on every path, including errors.
        /// </summary>
        protected override void Load()
        {
            if (resetDatabase)
            {
                try
                {
                    HostPlugIn.ParentForm.Cursor = Cursors.WaitCursor;

                    // The flag is cleared before any work, so a nested call (for example through
                    // Transfers) returns at once instead of rebuilding again. If anything below
                    // throws, the outer catch sets it back to true, so the next call retries.
                    resetDatabase = false;
                    if (Database != null)
                    {
                        mShowEventFrames = AFHelper.EventFramesSupported(Database.PISystem);
                        if (DesignerForm != null)
                        {
                            OSIsoft.AF.UI.AFTreeView browser = DesignerForm.AFBrowser;
                            if (browser != null)
                                browser.ShowEventFrames = mShowEventFrames;

                            DesignerForm.ShowEventFramesButtons(mShowEventFrames);
                        }

                        // The form becomes read-only when the database has no security object or
                        // its security denies write access.
                        readOnly = (Database.Security == null || !Database.Security.CanWrite);
                        DesignerForm.ReadOnly = readOnly;

                        // Stays null unless the event frame searches became the tree root. It
                        // stays null when event frames are unsupported or their setup threw. The
                        // transfer branch below reads it to choose between replacing the root and
                        // adding a sibling.
                        object searchRoot = null;
                        // Clears the viewer so no object from the previous database stays on
                        // screen.
                        DesignerForm.AFViewer.AFSetObject(null, null, null, null);

                        TreeNode eventFrameNode = null;
                        if (mShowEventFrames)
                        {
                            try
                            {
                                // Setup is inside its own try so that an unsupported context or an
                                // error here still lets the transfer searches load below.
                                AFBaseSearches eventFrameSearches = new AFEventFrameSearches(Resources.TITLE_EventFrameSearches, Database);
                                eventFrameSearches.LoadPersistedSearches(Database);
                                UserSettings.AddSearchCollectionName(Resources.TITLE_EventFrameSearches, AFIdentities.AFEventFrameSearches);
                                // A count of zero means nothing was persisted for this database. A
                                // default search is added and the collection is persisted, so the
                                // next load finds it.
                                if (eventFrameSearches.Count <= 0)
                                {
                                    AFEventFrameSearch eventFrameSearch = new AFEventFrameSearch(Database, true);
                                    eventFrameSearch.Name = Resources.TITLE_DefaultEventFrameSearch;
                                    eventFrameSearches.Add(eventFrameSearch);
                                    // Existing stored criteria for the default search are reused.
                                    // Otherwise its current criteria are written, so a later
                                    // LoadPersistedCriteria has data to read.
                                    if (eventFrameSearch.PersistedDataExists)
                                        eventFrameSearch.LoadPersistedCriteria();
                                    else
                                        eventFrameSearch.PersistCriteria();

                                    eventFrameSearches.PersistSearches();
                                }
                                // The collection is sorted before it becomes the root, so the tree
                                // shows the searches in the sorter's order from the start.
                                eventFrameSearches.Sort(new SimpleAFSearchBaseSorter(true));

                                searchRoot = eventFrameSearches;
                                // SetAFRoot replaces the tree's contents. Nodes[0] is then the
                                // node built for this collection, and expanding it shows its
                                // searches at once.
                                DesignerForm.AFBrowser.SetAFRoot(eventFrameSearches, null, null);
                                eventFrameNode = DesignerForm.AFBrowser.Nodes[0];

                                if (eventFrameNode != null)
                                    eventFrameNode.Expand();
                            }
                            catch (NotSupportedException)
                            {
                                //contexts do not support event frames
                            }
                            catch (Exception e1)
                            {
                                // Any other failure is shown to the user, but only the event frame
                                // part is abandoned. searchRoot stays null, so the transfer
                                // searches take the root instead.
                                DrawingHelper.DisplayErrorMessage(HostPlugIn.ParentForm, null, null, e1);
                            }
                        }

                        // The same restore-or-seed sequence as for event frames, applied to the
                        // transfer search collection.
                        AFBaseSearches transferSearches = new AFTransferSearches(Resources.TITLE_TransferSearches, Database);
                        UserSettings.AddSearchCollectionName(Resources.TITLE_TransferSearches, AFIdentities.AFTransferSearches);
                        transferSearches.LoadPersistedSearches(Database);
                        if (transferSearches.Count <= 0)
                        {
                            AFTransferSearch transferSearch = new AFTransferSearch(Database, true);
                            transferSearch.Name = Resources.TITLE_DefaultTransferSearch;
                            transferSearches.Add(transferSearch);
                            if (transferSearch.PersistedDataExists)
                                transferSearch.LoadPersistedCriteria();
                            else
                                transferSearch.PersistCriteria();
                            transferSearches.PersistSearches();
                        }
                        transferSearches.Sort(new SimpleAFSearchBaseSorter(true));

                        // only define the root if they haven't already defined it for the event frame searches
                        if (searchRoot == null)
                        {
                            // No event frame root exists, so the transfer searches replace the
                            // tree contents and become node 0.
                            DesignerForm.AFBrowser.SetAFRoot(transferSearches, null, null);

                            TreeNode transferNode = DesignerForm.AFBrowser.Nodes[0];
                            if (transferNode != null)
                                transferNode.Expand();
                        }
                        else
                        {
                            // Event frame searches already hold the root, so the transfer searches
                            // are added next to them instead of replacing them.
                            TreeNode transferNode = DesignerForm.AFBrowser.Create(null, transferSearches);
                            if (transferNode != null)
                                transferNode.Expand();
                        }

                        // Expanding the transfer node can scroll the event frame node out of view.
                        // This brings it back into sight.
                        if (eventFrameNode != null)
                            eventFrameNode.EnsureVisible();
                    }
                    else
                    {
                        // With no database, both the tree and the viewer are emptied.
                        DesignerForm.AFBrowser.SetAFRoot(null, null, null);
                        DesignerForm.AFViewer.AFSetObject(null, null, null, null);
                    }
                }
                catch (Exception e1)
                {
                    // Re-arms the reload, so the next Load call tries the whole build again after
                    // the error is shown.
                    resetDatabase = true;
                    DrawingHelper.DisplayErrorMessage(HostPlugIn.ParentForm, null, null, e1);
                }
                finally
                {
                    HostPlugIn.ParentForm.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Points the designer's search target at whatever kind the user selected. The transfer
        /// searches collection selects transfers. The event frame searches collection or a single
        /// event frame selects event frames. Any other identity leaves the target unchanged, and
        /// any exception is ignored.
        /// </summary>
        public override void BrowserAfterSelectCalled(object selection)
        {
            base.BrowserAfterSelectCalled(selection);
            if (DesignerForm == null)
                return;

            try
            {
                AFIdentity id = GetSelectionIdentity(selection);

                if (id != AFIdentities.AFEventFrameSearches && id != AFIdentities.AFTransferSearches && id != AFIdentities.AFEventFrame)
                    return;

                // Only three identities get past the check above, so only the transfer collection
                // yields false. Example: selecting that collection calls
                // SetSearchEventFrame(false) and then SetSearchTransfer(true).
                bool searchForEventFrames = (id != AFIdentities.AFTransferSearches);

                AssetsDesignerForm designer = DesignerForm;
                if (designer != null)
                {
                    designer.SetSearchEventFrame(searchForEventFrames);
                    designer.SetSearchTransfer(!searchForEventFrames);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps a tree selection to an identity. A null selection gives None. A search collection
        /// gives the identity of its items. A single search gives the identity of what it contains.
        /// Anything else goes to AFHelper.GetIdentity. The collection test runs first, so a
        /// collection never reaches the later branches.
        /// </summary>
        private AFIdentity GetSelectionIdentity(object selection)
        {
            if (selection == null)
                return AFIdentity.None;

            AFBaseSearches parent = selection as AFBaseSearches;
            if (parent != null)
                return parent.ItemIdentity;

            AFSearchBase searchBase = selection as AFSearchBase;
            if (searchBase != null)
                return searchBase.SearchContentsIdentity;
            return AFHelper.GetIdentity(selection);
        }

        /// <summary>
        /// Builds the form on first access and returns the same instance afterward. designerForm is
        /// assigned before the rest of the setup, so the DesignerForm reads inside this block
        /// return that instance instead of building a second form. The setup enables transfers and
        /// event frames in the browser and trims the menus and toolbar to event frame and transfer
        /// actions. LoadState runs last, once the browser exists to receive the organizations.
        /// </summary>
        protected override AssetsDesignerForm DesignerForm
        {
            get
            {
                if (designerForm == null)
                {
                    designerForm = new AssetsDesignerForm(this);

                    OSIsoft.AF.UI.AFTreeView AFBrowser = designerForm.AFBrowser;
                    AFBrowser.ShowTransfers = true;
                    AFBrowser.ShowEventFrames = true;

                    MenuStrip menuStrip = DesignerForm.Controls["menuStrip1"] as MenuStrip;
                    if (menuStrip != null)
                    {
                        ToolStripMenuItem fileMenuItem = menuStrip.Items["fileToolStripMenuItem"] as ToolStripMenuItem;
                        if (fileMenuItem != null)
                        {
                            // RemoveByKey leaves a collection unchanged when no item has the key,
                            // so an item the form lacks causes no error.
                            fileMenuItem.DropDownItems.RemoveByKey("menuItemNewElement");
                            fileMenuItem.DropDownItems.RemoveByKey("menuItemNewModel");
                            fileMenuItem.DropDownItems.RemoveByKey("menuItemNewCategory");
                            fileMenuItem.DropDownItems.RemoveByKey("menuItemNewElementTemplate");
                            fileMenuItem.DropDownItems.RemoveByKey("menuItemNewEnumerationSet");
                            fileMenuItem.DropDownItems.RemoveByKey("menuItemNewReferenceType");
                            fileMenuItem.DropDownItems.RemoveByKey("menuItemNewTable");
                        }
                        ToolStripMenuItem editMenuItem = menuStrip.Items["editToolStripMenuItem"] as ToolStripMenuItem;
                        if (editMenuItem != null)
                        {
                            editMenuItem.DropDownItems.RemoveByKey("menuItemSearchElements");
                            editMenuItem.DropDownItems.RemoveByKey("menuItemSearchModels");
                            editMenuItem.DropDownItems.RemoveByKey("menuItemSearchCategories");
                            editMenuItem.DropDownItems.RemoveByKey("menuItemSearchElementTemplates");
                            editMenuItem.DropDownItems.RemoveByKey("menuItemSearchEnumerations");
                            editMenuItem.DropDownItems.RemoveByKey("menuItemSearchTables");
                            editMenuItem.DropDownItems.RemoveByKey("menuItemSearchAnalysisTemplates");

                            // IndexOfKey returns -1 when no item has the key, hence the check
                            // before indexing.
                            int i = editMenuItem.DropDownItems.IndexOfKey("menuItemEventFrameAttributeSearch");
                            if (i >= 0)
                                editMenuItem.DropDownItems[i].Visible = true;
                            i = editMenuItem.DropDownItems.IndexOfKey("menuItemTransferAttributeSearch");
                            if (i >= 0)
                                editMenuItem.DropDownItems[i].Visible = true;

                            editMenuItem.DropDownItems.RemoveByKey("menuItemTagSearch");
                        }
                    }

                    ToolStrip toolStrip = DesignerForm.Controls["toolStrip1"] as ToolStrip;
                    if (toolStrip != null)
                    {
                        toolStrip.Items.RemoveByKey("btnNewElement");
                        toolStrip.Items.RemoveByKey("btnNewLibrary");
                        ToolStripSplitButton searchSplitButton = toolStrip.Items["btnSearch"] as ToolStripSplitButton;
                        if (searchSplitButton != null)
                        {
                            searchSplitButton.DropDownItems.RemoveByKey("btnSearchElements");
                            searchSplitButton.DropDownItems.RemoveByKey("btnSearchModels");
                            searchSplitButton.DropDownItems.RemoveByKey("btnSearchCategories");
                            searchSplitButton.DropDownItems.RemoveByKey("btnSearchElementTemplates");
                            searchSplitButton.DropDownItems.RemoveByKey("btnSearchEnumerations");
                            searchSplitButton.DropDownItems.RemoveByKey("btnSearchTables");
                            searchSplitButton.DropDownItems.RemoveByKey("btnSearchAnalysisTemplates");
                            searchSplitButton.DropDownItems.RemoveByKey("btnTagSearch");

                            // The event frame search entry starts checked in the search drop-down.
                            // The two attribute-search entries are then made visible.
                            ToolStripMenuItem searchEventFrameItem = searchSplitButton.DropDownItems["btnSearchEventFrames"] as ToolStripMenuItem;
                            if (searchEventFrameItem != null)
                                searchEventFrameItem.Checked = true;

                            searchEventFrameItem = searchSplitButton.DropDownItems["btnEventFrameAttributeSearch"] as ToolStripMenuItem;
                            if (searchEventFrameItem != null)
                                searchEventFrameItem.Visible = true;

                            searchEventFrameItem = searchSplitButton.DropDownItems["btnTransferAttributeSearch"] as ToolStripMenuItem;
                            if (searchEventFrameItem != null)
                                searchEventFrameItem.Visible = true;

                        }
                    }

                    // Runs once per form, right after it is built, because it reads and assigns
                    // the browser's organization properties.
                    LoadState();
                }

                return designerForm;
            }
        }

        /// <summary>
        /// Returns one more than the largest whole number that follows beginningText in a child
        /// node's text. Example: children "Run", "Run 5" and "Run 2" with beginningText "Run".
        /// "Run" leaves an empty suffix that does not parse, "5" raises maxNum to 6, and 2 is below
        /// 6, so the result is 6. It returns 1 when there are no children or no numbered matches,
        /// and 0 for an empty beginningText.
        /// </summary>
        private int FindNextSearchTextNumber(AFTreeNode treeNode, string beginningText)
        {
            if (treeNode == null || treeNode.Nodes.Count <= 0)
                return 1;

            if (string.IsNullOrEmpty(beginningText))
                return 0;   // for the empty string case

            int maxNum = 1;
            foreach (TreeNode node in treeNode.Nodes)
            {
                // The prefix test is culture-sensitive. A suffix that is not a whole number, such
                // as "old", is skipped, and so are negative suffixes, which are below the starting
                // value of 1.
                if (node != null && node.Text.StartsWith(beginningText, StringComparison.CurrentCulture))
                {
                    string endText = node.Text.Substring(beginningText.Length).Trim();
                    int nodeNum = maxNum;
                    if (Int32.TryParse(endText, out nodeNum))
                    {
                        if (nodeNum >= maxNum)
                        {
                            maxNum = nodeNum + 1;
                        }
                    }

                }

            }

            return maxNum;
        }

        /// <summary>
        /// Looks only at the tree's top-level nodes for a search collection whose Name equals name
        /// under current-culture rules. When found, it renames searchBase and adds it to that
        /// collection, then returns the node. It returns null for an empty name or when no
        /// collection matches. Callers pass that null on to Create.
        /// </summary>
        private AFTreeNode GetNode(string name, AFSearchBase searchBase)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            AFTreeNode searchNode = null;

            for (int i = 0; i < DesignerForm.AFBrowser.Nodes.Count; i++)
            {
                AFTreeNode node = DesignerForm.AFBrowser.Nodes[i] as AFTreeNode;
                if (node != null && node.AFObject is AFBaseSearches)
                {
                    // match - add new search
                    AFBaseSearches searchNodeContents = node.AFObject as AFBaseSearches;
                    if (searchNodeContents != null && string.Equals(name, searchNodeContents.Name, StringComparison.CurrentCulture))
                    {
                        // if the AFSearchBase is null, don't do anything...
                        if (searchBase != null)
                        {
                            // The new name combines the search's Text with a number one past the
                            // highest already used under this node. Searches repeated with the
                            // same text therefore get different numbers.
                            searchBase.Name = string.Format(Resources.FMT_SearchName, searchBase.Text,
                                FindNextSearchTextNumber(node, searchBase.Text));
                            if (!searchBase.UseNameForText)
                                searchBase.Text = searchBase.Name;
                            // This only adds the search to the collection object. The caller
                            // creates the matching tree node itself with AFBrowser.Create.
                            searchNodeContents.Add(searchBase, false);
                        }
                        searchNode = node;
                        break;
                    }
                }
            }

            return searchNode;
        }

        /// <summary>
        /// Opens the advanced event frame or transfer dialog. Null results (no database, cancel or
        /// error) end silently. An empty result shows a message. Otherwise the results and their
        /// criteria become a new search object, which is filed under its collection and then
        /// selected and expanded in the tree.
        /// </summary>
        public void AdvancedSearch(bool searchForEventFrames)
        {
            if (Database == null)
                return;

            IWin32Window parentWindow = HostPlugIn != null ? HostPlugIn.ParentForm : null;
            IAFList results = null;
            AFEventFrameCriteria eventFrameCriteria = null;
            AFTransferCriteria transferCriteria = null;

            // The selection is used as the search root only when it resolves to an AFEventFrame.
            // For any other selection the cast yields null and the search has no root.
            if (searchForEventFrames)
                results = AdvancedEventFrameSearch(parentWindow, Database, AFHelper.GetTransactableObject(DesignerForm.AFBrowser.AFSelection) as AFEventFrame, out eventFrameCriteria);
            else
                results = AdvancedTransferSearch(parentWindow, Database, out transferCriteria);

            if (results != null)
            {
                if (results.Count <= 0)
                {
                    if (searchForEventFrames)
                        MessageBox.Show(parentWindow, Resources.MSG_NoEventFramesFound, Resources.TITLE_FindEventFrames);
                    else
                        MessageBox.Show(parentWindow, Resources.MSG_NoTransfersFound, Resources.TITLE_FindTransfers);
                    return;
                }

                AFSearchBase searchResults = null;

                if (searchForEventFrames)
                {
                    // The criteria returned with the results are attached, so the result node
                    // carries the query that produced them.
                    searchResults = new AFEventFrameSearch(eventFrameCriteria.Database, true);
                    searchResults.BaseSearchCriteria = eventFrameCriteria;
                }
                else
                {
                    searchResults = new AFTransferSearch(transferCriteria.Database, true);
                    searchResults.BaseSearchCriteria = transferCriteria;
                }

                searchResults.SetSearchResults(results, true);
                // The title is built from the display string of the collection identity and the
                // results label.
                string transactableTypeName = searchForEventFrames ? AFHelper.GetIdentityString(AFIdentities.AFEventFrameSearches) : AFHelper.GetIdentityString(AFIdentities.AFTransferSearches);
                string searchTitle = string.Format(Resources.FMT_AdvanceSearchResultTitle, transactableTypeName, Resources.LABEL_AdvancedSearchResults);
                searchResults.Name = searchTitle;
                if (!searchResults.UseNameForText)
                    searchResults.Text = searchTitle;

                // When the collection is found, GetNode renames the search from its Text and a
                // running number. The Name set above is therefore kept only when no collection
                // node matches.
                OSIsoft.AF.UI.AFTreeNode searchNode = GetNode(searchForEventFrames ? Resources.TITLE_EventFrameSearches : Resources.TITLE_TransferSearches, searchResults);

                // searchNode is null when GetNode found no collection. The result node is still
                // created, but not under a collection node.
                TreeNode advancedResultNode = DesignerForm.AFBrowser.Create(searchNode, searchResults);
                if (advancedResultNode != null)
                {
                    DesignerForm.AFBrowser.SelectedNode = advancedResultNode;
                    advancedResultNode.Expand();
                }
            }
        }

        /// <summary>
        /// Static accessors over the shared criteria, so derived classes read and replace the same
        /// values the search methods use.
        /// </summary>
        protected static AFEventFrameCriteria AFEventFrameCriteria
        {
            get { return mAFEventFrameCriteria; }
            set { mAFEventFrameCriteria = value; }
        }

        protected static AFTransferCriteria AFTransferCriteria
        {
            get { return mAFTransferCriteria; }
            set { mAFTransferCriteria = value; }
        }

        /// <summary>
        /// Returns null when there is no database, when the dialog is canceled, or after an error
        /// that is shown to the user. On OK it returns only the event frames AFHelper.AFValid
        /// accepts, and it stores and saves the dialog's criteria for the next call. The criteria
        /// are passed by ref, so the dialog may hand back a different object.
        /// </summary>
        internal static AFNamedCollectionList<AFEventFrame> AdvancedEventFrameSearch(IWin32Window window, AFDatabase database, AFEventFrame root, out AFEventFrameCriteria eventFrameCriteria)
        {
            eventFrameCriteria = null;
            AFNamedCollectionList<AFEventFrame> searchResults = null;

            try
            {
                if (database != null)
                {
                    // When the criteria are reused, this local refers to the static field's
                    // object. Setting SearchRoot below therefore also changes the stored criteria.
                    eventFrameCriteria = mAFEventFrameCriteria;
                    if (eventFrameCriteria == null)
                    {
                        eventFrameCriteria = new AFEventFrameCriteria(database);
                        eventFrameCriteria.RestoreCriteria(kEventFrameName);
                    }

                    eventFrameCriteria.SearchRoot = root;

                    IAFList<AFEventFrame> results;

                    DialogResult result = AFOperations.FindEventFrames(null, database, ref eventFrameCriteria, true, false, false, true, out results);
                    if (result == DialogResult.OK)
                    {
                        // The list is created on OK even when nothing matched. Callers can then
                        // tell a cancel (null) from an empty result (Count 0).
                        searchResults = new AFNamedCollectionList<AFEventFrame>(AFIdentities.AFEventFrameSearches);
                        if (results != null)
                        {
                            foreach (AFEventFrame af in results)
                            {
                                if (AFHelper.AFValid(af))
                                    searchResults.Add(af);
                            }
                        }

                        if (eventFrameCriteria != null)
                        {
                            mAFEventFrameCriteria = eventFrameCriteria;
                            mAFEventFrameCriteria.SaveCriteria(kEventFrameName);
                        }
                    }

                }
            }
            catch (Exception e1)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, e1);
            }
            return searchResults;
        }

        /// <summary>
        /// Works like AdvancedEventFrameSearch but uses TransferSearchDialog, which is disposed in
        /// the finally block whether the search succeeds or fails. transferCriteria is set only
        /// when the dialog returns OK. Otherwise it stays null, as do the results.
        /// </summary>
        internal static AFNamedCollectionList<AFTransfer> AdvancedTransferSearch(IWin32Window window, AFDatabase database, out AFTransferCriteria transferCriteria)
        {
            transferCriteria = null;
            AFNamedCollectionList<AFTransfer> searchResults = null;
            TransferSearchDialog searchDialog = null;
            try
            {
                searchDialog = new TransferSearchDialog();
                if (mAFTransferCriteria == null)
                {
                    mAFTransferCriteria = new AFTransferCriteria(database);
                    mAFTransferCriteria.RestoreCriteria(kTransferName);
                }

                // Without a database or criteria the dialog is never shown, and the method returns
                // null.
                if (database != null && mAFTransferCriteria != null)
                {
                    searchDialog.PISystem = database.PISystem;
                    searchDialog.Database = database;
                    searchDialog.TransferCriteria = mAFTransferCriteria;
                    searchDialog.ReturnEntireQuery = true;
                    searchDialog.ShowSearch = true;

                    if (searchDialog.ShowDialog() == DialogResult.OK)
                    {
                        searchResults = new AFNamedCollectionList<AFTransfer>(AFIdentities.AFTransferSearches);
                        if (searchDialog.Transfers != null)
                        {
                            foreach (AFTransfer af in searchDialog.Transfers)
                            {
                                if (AFHelper.AFValid(af))
                                    searchResults.Add(af);
                            }
                        }

                        // The dialog's criteria replace the stored ones and are saved under
                        // kTransferName, so the next transfer dialog opens with this query.
                        mAFTransferCriteria = searchDialog.TransferCriteria;
                        if (mAFTransferCriteria != null)
                        {
                            mAFTransferCriteria.SaveCriteria(kTransferName);
                        }

                        transferCriteria = mAFTransferCriteria;
                    }
                }
            }
            catch (Exception e1)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, e1);
            }
            finally
            {
                if (searchDialog != null)
                {
                    searchDialog.Dispose();
                    searchDialog = null;
                }
            }
            return searchResults;

        }

        /// <summary>
        /// Runs a name search for event frames without a dialog. The name filter comes from the
        /// text after the search options are applied. Time-range limiting is off, and the search
        /// runs backward from AFTime.MaxValue, so it is not bounded by a recent start time. No
        /// results shows a message and adds no node. Otherwise the search is filed under the event
        /// frame collection and selected.
        /// </summary>
        public void EventFrameTextSearch(string simpleQueryString, SearchOptions searchOptions)
        {
            if (Database != null)
            {
                AFEventFrameSearch eventFrameSearch = new AFEventFrameSearch(Database, true);
                AFEventFrameCriteria eventFrameCriteria = new AFEventFrameCriteria(Database)
                {
                    NameFilter = searchOptions.ApplySearchOption(simpleQueryString),
                    SearchFullHierarchy = searchOptions.IncludeChildren,
                    SearchUsingTimeRange = false,
                    EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime,
                    AFStartTimeString = AFTime.MaxValue.ToString(),
                    TextSearchField = searchOptions.AFSearchField,
                };
                eventFrameSearch.AFEventFrameCriteria = eventFrameCriteria;
                eventFrameSearch.DoSearch(false, new SearchUpdatedEventArgs(this));
                if (eventFrameSearch.SearchResults == null || eventFrameSearch.SearchResults.Count <= 0)
                {
                    MessageBox.Show(Resources.MSG_NoEventFramesFound, Resources.TITLE_FindEventFrames);
                    return;
                }

                // The query text goes into the label, but GetNode then renames the search from its
                // Text and a number when the collection exists.
                eventFrameSearch.Name = string.Format(Resources.LABEL_QuickEventFrameSearchResults, simpleQueryString);
                if (!eventFrameSearch.UseNameForText)
                    eventFrameSearch.Text = string.Format(Resources.LABEL_QuickEventFrameSearchResults, simpleQueryString);

                OSIsoft.AF.UI.AFTreeNode searchNode = GetNode(Resources.TITLE_EventFrameSearches, eventFrameSearch);
                TreeNode searchResultNode = DesignerForm.AFBrowser.Create(searchNode, eventFrameSearch);
                if (searchResultNode != null)
                {
                    DesignerForm.AFBrowser.SelectedNode = searchResultNode;
                    searchResultNode.Expand();
                }
            }

        }

        /// <summary>
        /// The transfer counterpart of EventFrameTextSearch. It has no full-hierarchy option, and
        /// its label is fixed instead of including the query text. The number GetNode appends is
        /// therefore what tells repeated quick transfer searches apart.
        /// </summary>
        public void TransferTextSearch(string simpleQueryString, SearchOptions searchOptions)
        {
            if (Database != null)
            {
                AFTransferSearch transferSearch = new AFTransferSearch(Database, true);
                AFTransferCriteria transferCriteria = new AFTransferCriteria(Database)
                {
                    NameFilter = searchOptions.ApplySearchOption(simpleQueryString),
                    SearchUsingTimeRange = false,
                    EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime,
                    AFStartTimeString = AFTime.MaxValue.ToString(),
                    TextSearchField = searchOptions.AFSearchField,
                };
                transferSearch.AFTransferCriteria = transferCriteria;
                transferSearch.DoSearch(false, new SearchUpdatedEventArgs(this));
                if (transferSearch.SearchResults == null || transferSearch.SearchResults.Count <= 0)
                {
                    MessageBox.Show(Resources.MSG_NoTransfersFound, Resources.TITLE_FindTransfers);
                    return;

                }
                transferSearch.Name = Resources.LABEL_QuickTransferSearchResults;
                if (!transferSearch.UseNameForText)
                    transferSearch.Text = Resources.LABEL_QuickTransferSearchResults;

                OSIsoft.AF.UI.AFTreeNode searchNode = GetNode(Resources.TITLE_TransferSearches, transferSearch);

                TreeNode searchResultNode = DesignerForm.AFBrowser.Create(searchNode, transferSearch);
                if (searchResultNode != null)
                {
                    DesignerForm.AFBrowser.SelectedNode = searchResultNode;
                    searchResultNode.Expand();
                }
            }

        }

        /// <summary>
        /// Shows the event frame attribute dialog. On first use the stored criteria are created
        /// with nested event frame criteria and restored from their saved key. The dialog edits a
        /// clone pointed at the given database, and only an OK replaces and saves the stored
        /// criteria. On cancel the method returns null results while attributeCriteria still holds
        /// the clone, so callers must test the results first.
        /// </summary>
        internal static AFNamedCollectionList<AFAttribute> EventFrameAttributeSearch(IWin32Window window, AFDatabase database, out AFAttributeCriteria attributeCriteria)
        {
            AFNamedCollectionList<AFAttribute> searchResults = null;
            attributeCriteria = null;
            try
            {
                if (mAFEventFrameAttributeCriteria == null)
                {
                    mAFEventFrameAttributeCriteria = new AFAttributeCriteria(database);
                    mAFEventFrameAttributeCriteria.EventFrameCriteria = new AFEventFrameCriteria(database);
                    mAFEventFrameAttributeCriteria.RestoreCriteria(kEventFrameAttributeName);
                }
                // The clone keeps dialog edits off the stored criteria until the user confirms
                // with OK.
                attributeCriteria = mAFEventFrameAttributeCriteria.Clone() as AFAttributeCriteria;
                attributeCriteria.Database = database;

                using (EventFrameAttributeSearchDialog dialog = new EventFrameAttributeSearchDialog(false))
                {
                    // The PI system and database fields are locked to the given database, and more
                    // than one attribute may be picked.
                    dialog.EnablePISystem = false;
                    dialog.EnableDatabase = false;
                    dialog.Database = database;
                    dialog.AFAttributeCriteria = attributeCriteria;
                    dialog.MultiSelect = true;

                    DialogResult result = dialog.ShowDialog(window);
                    if (result == DialogResult.OK)
                    {
                        // The result list is tagged with the attribute identity and the dialog's
                        // database. Only attributes AFHelper.AFValid accepts are added.
                        searchResults = new AFNamedCollectionList<AFAttribute>(AFIdentities.AFAttribute, dialog.Database);
                        if (dialog.Attributes != null)
                        {
                            foreach (AFAttribute af in dialog.Attributes)
                            {
                                if (AFHelper.AFValid(af))
                                    searchResults.Add(af);
                            }
                        }

                        mAFEventFrameAttributeCriteria = dialog.AFAttributeCriteria;
                        if (mAFEventFrameAttributeCriteria != null)
                        {
                            mAFEventFrameAttributeCriteria.SaveCriteria(kEventFrameAttributeName);
                        }
                        attributeCriteria = mAFEventFrameAttributeCriteria;
                    }
                }
            }
            catch (Exception e1)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, e1);
            }
            return searchResults;
        }

        /// <summary>
        /// Runs the event frame attribute search with the designer form as the owner window. An
        /// empty result shows a message. Otherwise the attributes are wrapped in an attribute
        /// search that carries the confirmed criteria and is filed under the event frame searches
        /// collection.
        /// </summary>
        private void GetEventFrameAttributeResults()
        {
            AFAttributeCriteria atCriteria;

            IAFList results = EventFrameAttributeSearch(DesignerForm, Database, out atCriteria);

            if (results != null)
            {
                AFSearchBase searchResults = new AFAttributeSearch(atCriteria.Database, true);
                // The results are set here only to check their count. They are set again after the
                // name and criteria are assigned.
                searchResults.SetSearchResults(results, true);

                if (searchResults.SearchResults != null)
                {
                    if (searchResults.SearchResults.Count <= 0)
                    {
                        MessageBox.Show(Resources.MSG_NoAttributesFound, Resources.TITLE_FindAttributes);
                        return;
                    }
                    
                    searchResults.Name = Resources.LABEL_EventFrameAttributeSearchResults;
                    searchResults.Text = Resources.LABEL_EventFrameAttributeSearchResults;
                    searchResults.BaseSearchCriteria = atCriteria;
                    searchResults.SetSearchResults(results, true);
                    AFTreeNode searchNode = GetNode(Resources.TITLE_EventFrameSearches, searchResults);
                    TreeNode searchResultNode = DesignerForm.AFBrowser.Create(searchNode, searchResults);
                    if (searchResultNode != null)
                    {
                        DesignerForm.AFBrowser.SelectedNode = searchResultNode;
                        searchResultNode.Expand();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors EventFrameAttributeSearch with nested transfer criteria, its own stored field
        /// and key, and TransferAttributeSearchDialog.
        /// </summary>
        internal static AFNamedCollectionList<AFAttribute> TransferAttributeSearch(IWin32Window window, AFDatabase database, out AFAttributeCriteria attributeCriteria)
        {
            AFNamedCollectionList<AFAttribute> searchResults = null;
            attributeCriteria = null;
            try
            {
                if (mAFTransferAttributeCriteria == null)
                {
                    mAFTransferAttributeCriteria = new AFAttributeCriteria(database);
                    mAFTransferAttributeCriteria.TransferCriteria = new AFTransferCriteria(database);
                    mAFTransferAttributeCriteria.RestoreCriteria(kTransferAttributeName);
                }
                attributeCriteria = mAFTransferAttributeCriteria.Clone() as AFAttributeCriteria;
                attributeCriteria.Database = database;

                using (TransferAttributeSearchDialog dialog = new TransferAttributeSearchDialog(false))
                {
                    dialog.EnablePISystem = false;
                    dialog.EnableDatabase = false;
                    dialog.Database = database;
                    dialog.AFAttributeCriteria = attributeCriteria;
                    dialog.MultiSelect = true;

                    DialogResult result = dialog.ShowDialog(window);
                    if (result == DialogResult.OK)
                    {
                        searchResults = new AFNamedCollectionList<AFAttribute>(AFIdentities.AFAttribute, dialog.Database);
                        if (dialog.Attributes != null)
                        {
                            foreach (AFAttribute af in dialog.Attributes)
                            {
                                if (AFHelper.AFValid(af))
                                    searchResults.Add(af);
                            }
                        }

                        mAFTransferAttributeCriteria = dialog.AFAttributeCriteria;
                        if (mAFTransferAttributeCriteria != null)
                        {
                            mAFTransferAttributeCriteria.SaveCriteria(kTransferAttributeName);
                        }
                        attributeCriteria = mAFTransferAttributeCriteria;
                    }
                }
            }
            catch (Exception e1)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, e1);
            }
            return searchResults;
        }

        /// <summary>
        /// The transfer counterpart of GetEventFrameAttributeResults. Its results are filed under
        /// the transfer searches collection.
        /// </summary>
        private void GetTransferAttributeResults()
        {
            AFAttributeCriteria atCriteria;

            IAFList results = TransferAttributeSearch(DesignerForm, Database, out atCriteria);

            if (results != null)
            {
                AFSearchBase searchResults = new AFAttributeSearch(atCriteria.Database, true);
                searchResults.SetSearchResults(results, true);

                if (searchResults.SearchResults != null)
                {
                    if (searchResults.SearchResults.Count <= 0)
                    {
                        MessageBox.Show(Resources.MSG_NoAttributesFound, Resources.TITLE_FindAttributes);
                        return;
                    }
                    // The count check used a separate object. A new search is built here, and it
                    // is named and filled from the same results.
                    searchResults = new AFAttributeSearch(atCriteria.Database, true);
                    searchResults.Name = Resources.LABEL_TransferAttributeSearchResults;
                    searchResults.Text = Resources.LABEL_TransferAttributeSearchResults;
                    searchResults.BaseSearchCriteria = atCriteria;
                    searchResults.SetSearchResults(results, true);

                    AFTreeNode searchNode = GetNode(Resources.TITLE_TransferSearches, searchResults);

                    TreeNode searchResultNode = DesignerForm.AFBrowser.Create(searchNode, searchResults);
                    if (searchResultNode != null)
                    {
                        DesignerForm.AFBrowser.SelectedNode = searchResultNode;
                        searchResultNode.Expand();
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches to the event frame or the transfer attribute search.
        /// </summary>
        public void SearchForAttributes(bool eventFrame)
        {
            if (eventFrame)
                GetEventFrameAttributeResults();
            else
                GetTransferAttributeResults();

        }

        /// <summary>
        /// Loads again only while this navigator is active. Load itself does work only while
        /// resetDatabase is set.
        /// </summary>
        public override AFDatabase Database
        {
            set
            {
                base.Database = value;
                if (IsActive)
                    Load();
            }
        }


        /// <summary>
        /// When the navigator becomes active, it loads the tree and then limits the host's template
        /// palette to transfers before activating it. The host is cast to AssetsExplorerPlugIn, so
        /// another host type throws InvalidCastException there.
        /// </summary>
        public override void OnSelected(object sender, EventArgs e)
        {
            base.OnSelected(sender, e);

            if (IsActive)
            {
                Load();

                ((AssetsExplorerPlugIn)HostPlugIn).ElementTemplatePalette.ShowTransfersOnly = true;
                ((AssetsExplorerPlugIn)HostPlugIn).ElementTemplatePalette.Activate();
            }
        }

        /// <summary>
        /// The organizations are saved before base closing runs, while the form and browser are
        /// still available.
        /// </summary>
        public override void OnClosed(object sender, EventArgs e)
        {
            SaveState();

            base.OnClosed(sender, e);
        }
    }
}
