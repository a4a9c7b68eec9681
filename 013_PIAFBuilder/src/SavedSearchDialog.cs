using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
	public partial class SavedSearchDialog
	{
		private AFDatabase db;
		private AFIdentity listIdentity;

		public SavedSearchDialog() : this(null, AFIdentity.None)
		{

		}

		#region internals
		internal SavedSearchDialog(AFDatabase dbToUse, AFIdentity searchResultIdentity)
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();

			// Set the default settings location to PIAFBuilder
			SetDefaultRegistryKey();

			if (dbToUse == null)
			{
				PISystems piSystems = new PISystems();
				if (piSystems != null)
				{
					PISystem piSys = piSystems.DefaultPISystem;
					if (piSys != null && piSys.Databases != null)
					{
						db = piSys.Databases.DefaultDatabase;
					}
				}
			}
			else
			{
				db = dbToUse;
			}
			ListIdentity = searchResultIdentity;
		}

		// list identity - can be an event frame or a transfer
		internal AFIdentity ListIdentity
		{
			get { return listIdentity; }
			set
			{
				listIdentity = value;
				switch (listIdentity)
				{
					// want event frames
					case AFIdentity.EventFrame:
						searchListLabel.Text = PIAFBuilder.Properties.Resources.LABEL_SavedEventFrameSearches;
						break;

					// want transfers
					case AFIdentity.Transfer:
						searchListLabel.Text = PIAFBuilder.Properties.Resources.LABEL_SavedTransferSearches;
						break;
				}
			}
		}

		internal IAFList SelectedResults
		{
			get
			{
				if (searchResultsViewControl != null)
				{
					// Try the selection first
					object searchResultObj = searchResultsViewControl.AFSelection;
					IAFList retValue = null;
					if (searchResultObj == null)
					{
						// That failed, try contents
						retValue = searchResultsViewControl.AFObject as IAFList;
					}
					else
					{
						// See what the widget gave us
						retValue = searchResultsViewControl.AFSelection as IAFList;

						// That failed, try to create one
						if (retValue == null)
						{
							// This supports event frames and transfers
							switch (listIdentity)
							{
								case AFIdentity.Transfer:
									AFTransfer transfer = searchResultObj as AFTransfer;
									AFNamedCollectionList<AFTransfer> transferList = new AFNamedCollectionList<AFTransfer>();
									if (transferList != null && transfer != null)
									{
										transferList.Add(transfer);
									}
									retValue = transferList;
									break;

								case AFIdentity.EventFrame:
									AFEventFrame eventFrame = searchResultObj as AFEventFrame;
									AFNamedCollectionList<AFEventFrame> eventFrameList = new AFNamedCollectionList<AFEventFrame>();
									if (eventFrameList != null && eventFrame != null)
									{
										eventFrameList.Add(eventFrame);
									}
									retValue = eventFrameList;
									break;
							}
						}
					}
					return retValue;
				}
				return null;
			}
		}
		#endregion
		#region overrides

		protected override void OnLoad(System.EventArgs e)
		{
			try
			{
				// show a wait cursor
				Cursor = Cursors.WaitCursor;

				base.OnLoad(e);

				// load the list of searches
				PopulateSearchList();

				// clear the search results list
				ClearSearchResultsList();

				// disable the OK button
				btnOK.Enabled = false;

				// open our custom context menu for saved searches
				AFMenu searchMenu = this.searchesViewControl.ContextMenuStrip as AFMenu;
				if (searchMenu != null)
				{
					searchMenu.BeforeOpening += new System.ComponentModel.CancelEventHandler(this.searchContextMenu_BeforeOpening);
				}
				// open our custom context menu
				AFMenu menu = this.searchResultsViewControl.ContextMenuStrip as AFMenu;
				if (menu != null)
				{
					menu.BeforeOpening += new System.ComponentModel.CancelEventHandler(this.resultContextMenu_BeforeOpening);
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		// searchcontextmenu block
		private void searchContextMenu_BeforeOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stop the menu from appearing
			AFMenu addRemoveAttributeMenu = sender as AFMenu;
			if (addRemoveAttributeMenu!=null && e!=null)
			{
				e.Cancel = true;
			}
		}

		// this stops the context menu during event frame or transfer results
		private void resultContextMenu_BeforeOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stop the menu from appearing
			AFMenu addRemoveAttributeMenu = sender as AFMenu;
			if (addRemoveAttributeMenu!=null && e!=null)
			{
				e.Cancel = true;
			}
		}

		// refresh btn click
		private void refreshSearchesBtn_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				// load the list of created searches
				PopulateSearchList();
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		// a search was selected in the list of searches
		private void searchesViewControl_ItemSelected(object sender, SelectionChangeEventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				AFSearchBase afSearch = e.SelectedObject as AFSearchBase;
				if (afSearch != null)
				{
					executeSearchBtn.Enabled = true;
					if (afSearch.SearchExecuted)
					{
						executeSearchBtn.Text = Resources.LABEL_SearchAgain;
						btnOK.Enabled = true;
					}
					else
					{
						executeSearchBtn.Text = Resources.LABEL_Search;
						btnOK.Enabled = false;
					}
					searchResultsViewControl.AFSetObject(afSearch.SearchResults, null, null, null);
				}
				else
				{
					ClearSearchResultsList();
					executeSearchBtn.Enabled = false;
					btnOK.Enabled = false;
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		// the search execute btn
		private void executeSearchBtn_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				AFSearchBase afSearch = searchesViewControl.AFSelection as AFSearchBase;
				if (afSearch != null)
				{
					afSearch.Database = db;
					afSearch.DoSearch(false, new SearchUpdatedEventArgs(this));
					IAFList retValue = afSearch.SearchResults;
					searchResultsViewControl.AFSetObject(retValue, null, null, null);
					searchResultsViewControl.AFSelection = null;
					executeSearchBtn.Text = Resources.LABEL_SearchAgain;

					if (retValue == null)
					{
						btnOK.Enabled = false;
					}
					else
					{
						if (retValue.Count == 0)
						{
							btnOK.Enabled = false;
						}
						else
						{
							btnOK.Enabled = true;
						}
					}
				}
				else
				{
					ClearSearchResultsList();
					btnOK.Enabled = false;
				}

			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			string helppage = "IntroductiontotheAFBuilder.htm";
			if (listIdentity == AFIdentity.EventFrame)
			{
				helppage = "93236.htm";
			}
			else if (listIdentity == AFIdentity.Transfer)
			{
				helppage = "93243.htm";
			}
			AFHelp.ShowHelpTopic(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), helppage);

			// Mark the help request as handled
			if (hevent != null)
			{
				hevent.Handled = true;
			}
		}
		#endregion
		#region Utility Methods

		// loads the list with all the saved searches for transfers or event frames
		private void PopulateSearchList()
		{
			if (db != null)
			{
				AFIdentity searchType = this.ListIdentity;

				// clear any existing items
				searchesViewControl.AFSetObject(null, null, null, null);
				List<string> valColl = UserSettings.GetSearchCollectionNames(searchType);
				if (valColl != null && valColl.Count > 0)
				{
					object searchCollObj = null;

					// We support transfer and event frame searches
					switch (searchType)
					{
						case AFIdentity.Transfer:
							AFTransferSearches transferSearches = new AFTransferSearches(valColl[0], db);
							if (transferSearches != null)
							{
								transferSearches.LoadPersistedSearches(db);
								searchCollObj = transferSearches;
							}
							break;

						case AFIdentity.EventFrame:
							AFEventFrameSearches eventFrameSearches = new AFEventFrameSearches(valColl[0], db);
							if (eventFrameSearches != null)
							{
								eventFrameSearches.LoadPersistedSearches(db);
								searchCollObj = eventFrameSearches;
							}
							break;
					}

					if (searchCollObj != null)
					{
						searchesViewControl.MultiSelect = false;
						searchesViewControl.ReadOnly = true;
						searchesViewControl.AFSetObject(searchCollObj, null, null, null);
					}
				}
			}
		}

		// clears the search result list
		private void ClearSearchResultsList()
		{
			// create an empty list for search results widget: event frames or transfers
			if (ListIdentity == AFIdentity.EventFrame)
			{
				AFNamedCollectionList<AFEventFrame> emptyColl = new AFNamedCollectionList<AFEventFrame>();
				searchResultsViewControl.AFSetObject(emptyColl, null, null, null);
			}
			else if (ListIdentity == AFIdentity.Transfer)
			{
				AFNamedCollectionList<AFTransfer> emptyColl = new AFNamedCollectionList<AFTransfer>();
				searchResultsViewControl.AFSetObject(emptyColl, null, null, null);
			}
		}
		#endregion
	}
}
