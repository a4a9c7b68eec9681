/*
 * Shows a database's elements in the browser tree of a designer form, runs quick and advanced
 * element and model searches, and saves the tree organization in the registry. Setting Database or
 * selecting the navigator calls Load. Load does work only while the resetDatabase flag is set. It
 * puts a loading placeholder root in the tree and starts a background worker. When the worker
 * completes, the placeholder is swapped for the real elements root. The AFCurrentState setter
 * waits on the shared backgroundTaskPending flag so navigation does not run against the
 * placeholder. The designer form is built lazily, and on first access its menus are trimmed to
 * element features.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Controls;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.ElectronicSignatures;

namespace AFPlugInAssets
{
	/// <summary>
	/// Lists, separated by semicolons, the AF object types this navigator is declared to display.
	/// </summary>
	[AFDisplaysType("OSIsoft.AF.Asset.AFElement;OSIsoft.AF.Modeling.AFModel;OSIsoft.AF.Asset.AFAttribute;OSIsoft.AF.Modeling.AFLayer")]
	class ElementNavigatorPlugIn : BaseNavigatorPlugIn
	{
		/// <summary>
		/// Passes the module key "Elements", its title, its image and its merge index to the base
		/// navigator.
		/// </summary>
		public ElementNavigatorPlugIn(OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn parent) : base(parent, "Elements", Properties.Resources.TITLE_Elements, Properties.Resources.IMAGE_asset, NavigationMergeIndexElements)
		{
		}

		#region State

		/// <summary>
		/// Reads the saved organization under \AFExplorer, using the current value as the default.
		/// The value is parsed case-insensitively; an unknown or unreadable value is ignored and
		/// the organization stays unchanged.
		/// </summary>
		private void LoadState()
		{
			try
			{
				string val = OSIsoft.AF.UI.UserSettings.GetRegistryString(@"\AFExplorer", "ElementOrganization", DesignerForm.AFBrowser.ElementOrganization.ToString());
				DesignerForm.AFBrowser.ElementOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), val, true);
			}
			catch { }
		}

		/// <summary>
		/// Registry write failures are ignored so closing is never interrupted.
		/// </summary>
		private void SaveState()
		{
			try
			{
				OSIsoft.AF.UI.UserSettings.SaveRegistryString(@"\AFExplorer", "ElementOrganization", DesignerForm.AFBrowser.ElementOrganization.ToString());
			}
			catch { }
		}

		#endregion

		#region Load

		/// <summary>
		/// Assigned by Load from Database.Elements when a database is present.
		/// </summary>
		private AFElements elements;
		/// <summary>
		/// True from just before the worker starts until its completion handler runs; polled by the
		/// AFCurrentState setter.
		/// </summary>
		private bool backgroundTaskPending = false;

		/// <summary>
		/// Calls Load first when a reload is pending, so callers such as the searches get the
		/// current database's collection; returns null if no database was ever loaded.
		/// </summary>
		internal AFElements Elements
		{
			get
			{
				if (resetDatabase)
					Load();
				return elements;
			}
		}

		/// <summary>
		/// Runs only while resetDatabase is set. Clearing the flag first means nested calls, such
		/// as the Elements getter during loading, return at once. On an exception the flag is
		/// restored so the next call retries, and the finally block always restores the cursor.
		/// </summary>
		override protected void Load()
		{
			if (resetDatabase)
			{
				try
				{
					HostPlugIn.ParentForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					resetDatabase = false;     // Set flag to prevent re-entrancy

					if (Database != null)
					{
						// A database with no security object is treated as read-only, as is one
						// that does not allow writing.
						readOnly = (Database.Security == null || !Database.Security.CanWrite);
						DesignerForm.ReadOnly = readOnly;

						elements = Database.Elements;

						// Put together the root of the tree
						DesignerForm.AFViewer.AFSetObject(null, null, null, null);    // start with an empty viewer

						// Create a "Elements" Tree and handle the rest in a background task
						DesignerForm.AFBrowser.SetAFRoot(Properties.Resources.LABEL_ElementsLoading, null, null);
						// The placeholder node made by SetAFRoot; it is passed to the worker and
						// compared on completion to detect a stale load.
						TreeNode node = DesignerForm.AFBrowser.Nodes[0];
						node.SelectedImageKey = AFImageList.GetStatelessImageKey(DesignerForm.AFBrowser.ImageList, elements);

						// Set before RunWorkerAsync so a navigation arriving immediately already
						// sees the load as pending.
						backgroundTaskPending = true;
						System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
						bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);
						bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
						bw.RunWorkerAsync(node);
					}
					else
					{               // Close connection and empty the tree
						DesignerForm.AFBrowser.SetAFRoot(null, null, null);
						DesignerForm.AFViewer.AFSetObject(null, null, null, null);    // start with an empty viewer
					}
				}
				catch (Exception ex)
				{
					resetDatabase = true;
					DrawingHelper.DisplayErrorMessage(HostPlugIn.ParentForm, null, null, ex);
				}
				finally
				{
					HostPlugIn.ParentForm.Cursor = System.Windows.Forms.Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Raised on the UI thread that started the worker, so the tree can be changed here.
		/// </summary>
		void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			AFTreeView browser = DesignerForm.AFBrowser;

			// Unsubscribe from the event
			System.ComponentModel.BackgroundWorker bw = sender as System.ComponentModel.BackgroundWorker;
			if (bw != null)
			{
				// A new delegate for the same target and method compares equal, so these lines
				// remove the handlers added in Load.
				bw.DoWork -= new System.ComponentModel.DoWorkEventHandler(bw_DoWork);
				bw.RunWorkerCompleted -= new System.ComponentModel.RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
			}

			// If another Load replaced the root while this worker ran, Nodes[0] is a different
			// node and this result is dropped. For example, switching databases twice quickly
			// leaves the first worker's placeholder no longer first, so only the second load
			// installs its root.
			if (browser.Nodes[0] == e.Result)
			{
				// When the placeholder is the only top-level node, SetAFRoot is used; when other
				// top-level nodes exist, such as result nodes added by the searches, ReplaceAFRoot
				// is used.
				if (browser.Nodes.Count == 1)
					browser.SetAFRoot(elements, null, null);
				else
					browser.ReplaceAFRoot(elements, null, null);
			}

			backgroundTaskPending = false;
		}

		/// <summary>
		/// Exceptions from the count are swallowed so the completion handler still runs and clears
		/// the pending flag.
		/// </summary>
		void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			try
			{
				// Perform a count - this will cause data to be instantiated on a background thread - only if the elements database is not null
				if (elements != null)
				{
					int descriptionNodeCount = elements.Count;
				}
			}
			catch (Exception)
			{
			}

			e.Result = e.Argument;      // Pass the node through as the result so the completed method can decide how to handle the result
		}
		#endregion

		#region DesignerForm

		/// <summary>
		/// Built once; the menu and toolbar trimming and LoadState run only on the first access.
		/// </summary>
		override protected AssetsDesignerForm DesignerForm
		{
			get
			{
				if (designerForm == null)
				{
					designerForm = new AssetsDesignerForm(this);

					AFTreeView browser = designerForm.AFBrowser;
					browser.ShowLayers = true;

					// Customize the UI - Elements View Will NOT have Transfers
					MenuStrip menu = this.DesignerForm.Controls["menuStrip1"] as MenuStrip;
					if (menu != null)
					{
						ToolStripMenuItem file = menu.Items["fileToolStripMenuItem"] as ToolStripMenuItem;
						if (file != null)
						{
							// RemoveByKey does nothing when no item has the key, so missing items
							// cause no error.
							file.DropDownItems.RemoveByKey("menuItemNewCategory");
							file.DropDownItems.RemoveByKey("menuItemNewElementTemplate");
							file.DropDownItems.RemoveByKey("menuItemNewEnumerationSet");
							file.DropDownItems.RemoveByKey("menuItemNewReferenceType");
							file.DropDownItems.RemoveByKey("menuItemNewTable");
							file.DropDownItems.RemoveByKey("menuItemNewTransfer");
							file.DropDownItems.RemoveByKey("menuItemNewEventFrame");
						}
						
						ToolStripMenuItem edit = menu.Items["editToolStripMenuItem"] as ToolStripMenuItem;
						if (edit != null)
						{
							edit.DropDownItems.RemoveByKey("menuItemSearchCategories");
							edit.DropDownItems.RemoveByKey("menuItemSearchElementTemplates");
							edit.DropDownItems.RemoveByKey("menuItemSearchEnumerations");
							edit.DropDownItems.RemoveByKey("menuItemSearchTables");
							edit.DropDownItems.RemoveByKey("menuItemSearchTransfers");
							edit.DropDownItems.RemoveByKey("menuItemSearchEventFrames");
							edit.DropDownItems.RemoveByKey("menuItemEventFrameAttributeSearch");
							edit.DropDownItems.RemoveByKey("menuItemTransferAttributeSearch");
							edit.DropDownItems.RemoveByKey("menuItemSearchAnalysisTemplates");
							// IndexOfKey returns -1 when the item is absent, and in that case
							// nothing is made visible.
							int index = edit.DropDownItems.IndexOfKey("menuItemElementAttributeSearch");
							if (index >= 0)
								edit.DropDownItems[index].Visible = true;
						}
					}

					ToolStrip toolstrip = this.DesignerForm.Controls["toolStrip1"] as ToolStrip;
					if (toolstrip != null)
					{
						toolstrip.Items.RemoveByKey("btnNewLibrary");
						toolstrip.Items.RemoveByKey("btnNewTransfer");
						toolstrip.Items.RemoveByKey("btnNewEventFrame");
						ToolStripSplitButton searchButton = toolstrip.Items["btnSearch"] as ToolStripSplitButton;
						if (searchButton != null)
						{
							searchButton.DropDownItems.RemoveByKey("btnSearchCategories");
							searchButton.DropDownItems.RemoveByKey("btnSearchElementTemplates");
							searchButton.DropDownItems.RemoveByKey("btnSearchEnumerations");
							searchButton.DropDownItems.RemoveByKey("btnSearchTables");
							searchButton.DropDownItems.RemoveByKey("btnSearchTransfers");
							searchButton.DropDownItems.RemoveByKey("btnSearchEventFrames");
							searchButton.DropDownItems.RemoveByKey("btnSearchAnalysisTemplates");
							searchButton.DropDownItems.RemoveByKey("btnEventFrameAttributeSearch");
							searchButton.DropDownItems.RemoveByKey("btnTransferAttributeSearch");

							// Marks element search as the checked choice of the search split
							// button.
							ToolStripMenuItem sender = searchButton.DropDownItems["btnSearchElements"] as ToolStripMenuItem;
							if (sender != null)
								sender.Checked = true;

							int index = searchButton.DropDownItems.IndexOfKey("btnElementAttributeSearch");
							if (index >= 0)
								searchButton.DropDownItems[index].Visible = true;
						}
					}

					// Runs after the browser exists because it reads and sets
					// AFBrowser.ElementOrganization.
					LoadState();
				}

				return designerForm;
			}
		}
		#endregion

		#region Search

		/// <summary>
		/// Searches element names under the browser root, or with a null root element when the root
		/// is not an element. The search options turn the query into a name filter, choose the
		/// field and depth, and cap the count; results are sorted by name. An empty result shows a
		/// message and adds no node. Otherwise a top-level result node is created, selected and
		/// expanded.
		/// </summary>
		public void ElementTextSearch(string simpleQueryString, SearchOptions searchOptions)
		{
			AFElement currentElement = this.DesignerForm.AFBrowser.AFRoot as AFElement;
			AFElements currentElements = this.Elements;
			if (currentElements != null)
			{
				AFElementCriteria searchCriteria = new AFElementCriteria(currentElements.Database);
				searchCriteria.RootElement = currentElement;
				searchCriteria.NameFilter = searchOptions.ApplySearchOption(simpleQueryString);
                searchCriteria.TextSearchField = searchOptions.AFSearchField;
				searchCriteria.SearchFullHierarchy = searchOptions.IncludeChildren;
                searchCriteria.SortField = AFSortField.Name;
                searchCriteria.SortOrder = AFSortOrder.Ascending;
				searchCriteria.MaximumQueryCount = searchOptions.MaxCount;

				AFSearchResult searchItem = new AFSearchResult(searchCriteria, true);
				searchItem.SetSearchResults(searchCriteria.QuickSearch(), true);
				if (searchItem.SearchResults == null || searchItem.SearchResults.Count <= 0)
				{
					MessageBox.Show(Properties.Resources.MSG_NoElementsFound, Properties.Resources.TITLE_FindElements);
					return;
				}

				searchItem.Text = string.Format(Properties.Resources.LABEL_QuickElementSearchResults, simpleQueryString);
				TreeNode node = this.DesignerForm.AFBrowser.Create(null, searchItem);
				if (node != null)
				{
					this.DesignerForm.AFBrowser.SelectedNode = node;
					node.Expand();
				}
			}
		}

		/// <summary>
		/// Same flow as ElementTextSearch, but it finds models through AFModel.FindModels with the
		/// same root, filter, field, depth, sort and cap.
		/// </summary>
		public void ModelTextSearch(string simpleQueryString, SearchOptions searchOptions)
		{
			AFElement currentElement = this.DesignerForm.AFBrowser.AFRoot as AFElement;
			AFElements currentElements = this.Elements;
			if (currentElements != null)
			{
				AFSearchResult searchItem = new AFSearchResult(currentElements.Database, true);
				IAFList results = AFModel.FindModels(currentElements.Database, currentElement, searchOptions.ApplySearchOption(simpleQueryString), searchOptions.AFSearchField, searchOptions.IncludeChildren, AFSortField.Name, AFSortOrder.Ascending, searchOptions.MaxCount);
				searchItem.SetSearchResults(results, true);
				if (searchItem.SearchResults == null || searchItem.SearchResults.Count <= 0)
				{
					MessageBox.Show(Properties.Resources.MSG_NoModelsFound, Properties.Resources.TITLE_FindModels);
					return;
				}
				searchItem.Text = string.Format(Properties.Resources.LABEL_QuickModelSearchResults, simpleQueryString);
				TreeNode node = this.DesignerForm.AFBrowser.Create(null, searchItem);
				if (node != null)
				{
					this.DesignerForm.AFBrowser.SelectedNode = node;
					node.Expand();
				}
			}
		}
		
		/// <summary>
		/// Uses the selected object as the root element when it resolves to an element. A null
		/// result from the dialog, meaning cancel or error, shows nothing; an empty result shows
		/// the no-elements message.
		/// </summary>
		public void AdvancedSearch()
		{
			Form window = (this.HostPlugIn != null) ? this.HostPlugIn.ParentForm : null;
			AFElement currentElement = this.DesignerForm.AFBrowser.AFRoot as AFElement;
			AFElementCriteria criteria = null;
			IAFList results = AdvancedSearch(window, this.Elements.Database, OSIsoft.AF.UI.AFHelper.GetTransactableObject(this.DesignerForm.AFBrowser.AFSelection) as AFElement, out criteria);
			if (results != null)
			{
				AFSearchResult searchItem = new AFSearchResult(criteria, true);
				searchItem.SetSearchResults(results, true);
				if (searchItem.SearchResults != null)
				{
					if (searchItem.SearchResults.Count <= 0)
					{
						MessageBox.Show(Properties.Resources.MSG_NoElementsFound, Properties.Resources.TITLE_FindElements);
						return;
					}
					else
					{ 
						searchItem.Text = Properties.Resources.LABEL_AdvancedSearchResults;
						TreeNode node = this.DesignerForm.AFBrowser.Create(null, searchItem);
						if (node != null)
						{
							// The node text is set again after Create so the node shows the
							// advanced-results label.
							node.Text = Properties.Resources.LABEL_AdvancedSearchResults;
							this.DesignerForm.AFBrowser.SelectedNode = node;
							node.Expand();
						}
					}					
				}
			}
		}

		/// <summary>
		/// Shows the search dialog modally and returns its elements and criteria only when the user
		/// presses OK. With a null database no dialog is shown and both outputs stay null. Errors
		/// are shown over window, and the dialog is always disposed.
		/// </summary>
		internal static AFNamedCollectionList<AFElement> AdvancedSearch(IWin32Window window, AFDatabase database, AFElement rootElement, out AFElementCriteria elementCriteria)
		{
			elementCriteria = null;
			AFNamedCollectionList<AFElement> results = null;
			ElementSearchDialog form = null;
			try
			{
				// Open the editing dialog
				form = new ElementSearchDialog();
				if (database != null)
				{
					form.PISystem = database.PISystem;
					form.Database = database;
					form.RootElement = rootElement;
					if (form.ShowDialog() == DialogResult.OK)
					{
						results = form.Elements;
						elementCriteria = form.GetElementCriteria();
					}
				}
			}
			catch (Exception ex)
			{
				DrawingHelper.DisplayErrorMessage(window, null, null, ex);
			}
			finally
			{
				if (form != null)
				{
					form.Dispose();
					form = null;
				}
			}

			return results;
		}
        #endregion

		#region Navigation

		/// <summary>
		/// Only non-null states wait. DoEvents keeps pumping messages so the worker's completion
		/// handler can run and clear the flag. For example, a load finishing after 3 seconds ends
		/// the loop then; after 10 seconds the state is applied anyway.
		/// </summary>
		public override AFHistoryItem AFCurrentState
        {
            get
            {
                return base.AFCurrentState;
            }
            set
            {
                // wait up to 10 seconds to let the background task complete - if it takes longer we will lock up the app
                if (value != null)
                {
                    DateTime waitTill = DateTime.UtcNow.AddSeconds(10);
                    while (backgroundTaskPending && waitTill >= DateTime.UtcNow)
                    {
                        Application.DoEvents();
                    }
                }
                base.AFCurrentState = value;
            }
        }

        #endregion

		#region Events

		/// <summary>
		/// Update all objects that hold dependencies based on the AFDatabase.
		/// </summary>
		override public AFDatabase Database
		{
			// Reloads immediately only while this navigator is active; otherwise the load happens
			// through OnSelected when it becomes active.
			set
			{
				base.Database = value;
				if (this.IsActive)
					Load();
			}
		}

		/// <summary>
		/// After loading, the host is cast to AssetsExplorerPlugIn, so this navigator must be
		/// hosted by one. The element template palette is limited to elements and activated.
		/// </summary>
		override public void OnSelected(object sender, EventArgs e)
		{
			base.OnSelected(sender, e);
			if (this.IsActive)
			{
				Load();
				AssetsExplorerPlugIn rmPlugIn = (AssetsExplorerPlugIn)this.HostPlugIn;
				rmPlugIn.ElementTemplatePalette.ShowElementsOnly = true;
				rmPlugIn.ElementTemplatePalette.Activate();
			}
		}

		override public void OnClosed(object sender, EventArgs e)
		{
			// Saved before the base close runs, while the designer form and browser are still
			// reachable.
			SaveState();
			base.OnClosed(sender, e);
		}

		#endregion		
	}
}
