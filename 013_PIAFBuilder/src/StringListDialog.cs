using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;

namespace PIAFBuilder
{
	public partial class StringListDialog
	{

		private const int kMargin = 3;
		private Collection<string> mErrorList = null;
		private Collection<int> mRowList = null;
		private Worksheet currentWorksheet;
		private List<ListViewItem> mItems = null;

		public StringListDialog() : this(null, null)
		{

		}
		#region internals
		internal StringListDialog(Collection<string> errCol, Collection<int> rowCol)
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();

			// Set the default settings location to PIAFBuilder
			SetDefaultRegistryKey();

			afListView.OwnerDraw = true;

			mErrorList = errCol;
			mRowList = rowCol;
		}

		internal Collection<string> ErrorList
		{
			get { return mErrorList; }
		}

		internal Collection<int> RowList
		{
			get { return mRowList; }
		}

		internal Worksheet CurrentWorksheet
		{
			get { return currentWorksheet; }
			set { currentWorksheet = value; }
		}
		#endregion

		#region Utility Methods

		private void AddItem(string str, int row)
		{
			if (!string.IsNullOrEmpty(str))
			{
				// remove any extra carriage returns or trailing line feeds
				string displayVal = str.Replace("\r\n", "");
				displayVal = displayVal.Replace("\n", "");

				// create the item
				ListViewItem lvItem = new ListViewItem(displayVal);
				AFDisabledListViewItem disabledItem = new AFDisabledListViewItem(row)
				{
					ReadOnly = false,
				};
				lvItem.Tag = disabledItem;

				// add item to our array first
				if (mItems == null)
				{
					mItems = new List<ListViewItem>();
				}
				mItems.Add(lvItem);
			}
		}

		#endregion

		#region Overrides
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			// load the lost of errors found
			if (mErrorList != null && mErrorList.Count > 0)
			{
				//For performance improvements suggested by MSFT for ListView 
				//http://support.microsoft.com/kb/813791
				//Setting the imagelists to null.
				afListView.SmallImageList = null;
				afListView.LargeImageList = null;
				afListView.DetermineMinimumTextWidth = true;
				try
				{
					afListView.SuspendLayout();
					int i = 0;
					foreach (string errStr in mErrorList)
					{
						if (!string.IsNullOrEmpty(errStr))
						{
							int row = 0;
							if (mErrorList.Count == mRowList.Count)
							{
								row = mRowList[i];
							}
							AddItem(errStr, row);
						}
						++i;
					}
					if (mItems != null && mItems.Count > 0)
					{
						// load all the items 
						afListView.Items.AddRange(mItems.ToArray());
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					afListView.ResumeLayout();
					mItems = null;
				}
			}

			// force the controls to be adjusted for localization
			this.AdjustControlsForLocalization = true;
		}

		//Subscribed to ItemSelectionChanged Event
		private void afListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			// handle clicks that select an item
			if (e != null 
				&& e.IsSelected 
				&& e.Item != null 
				&& e.Item.Tag != null 
				&& e.Item.Tag is AFDisabledListViewItem)
			{
				AFDisabledListViewItem item = e.Item.Tag as AFDisabledListViewItem;
				if (item != null 
					&& item.Tag != null
					&& item.Tag is int)
				{
					// the tag holds the worksheet row of the item
					int r = (int)item.Tag;
					if (currentWorksheet != null && r > 0)
					{
						currentWorksheet.Cells[r, 1].EntireRow.Select();
					}
				}
			}
		}

		// help
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			AFHelp.ShowHelpTopic(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "89308.htm");
			// Mark the help request as handled
			if (hevent != null)
			{
				hevent.Handled = true;
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// explicit save to preserve the width and height
			SaveTheWindowState();
			this.Hide();
		}

		//copy all the text in the listview to the clipboard
		private void CopyInfoBtn_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			try
			{
				StringBuilder sb = new StringBuilder();
				if (sb != null)
				{
					foreach (ListViewItem lvi in afListView.Items)
					{
						if (lvi != null
							&& !string.IsNullOrEmpty(lvi.Text))
						{
							sb.AppendLine(lvi.Text);
						}
					}
					if (sb.Length > 0)
					{
						Clipboard.SetText(sb.ToString());
					}
				}
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
		}
		

		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
			this.AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Since attempts to 'move' controls with anchroing (left clamped) moves only the innermost control
		/// This method is used to reposition adjust their placement according to their left, right clamped
		/// sizes if the localization warrants.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();
			if (Initializing)
			{
				return;
			}

			if (!AutoLayoutChildren)
			{
				return;
			}

			try
			{
				Initializing = true;
				// suspend the layout while the controls are shifted
				this.SuspendLayout();

				// The following area deals with the OK button and the CopyInfoBtn
				System.Windows.Forms.Control[] controlHorzLocations = { btnOK, CopyInfoBtn };

				// if they overlap, move the OK button to the left of the CopyInfoBtn,
				// otherwise right align the CopyInfoBtn with the Listview
				if (OSIsoft.AF.UI.DrawingHelper.OverlappingHorizontalControlsExist(controlHorzLocations, true))
				{
					btnOK.Left = Math.Max(afListView.Left, CopyInfoBtn.Left - btnOK.Width - kMargin);
				}
				else if (CopyInfoBtn.Right != afListView.Right)
				{
					CopyInfoBtn.Left = afListView.Right - CopyInfoBtn.Width;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// restore the suspended layout to perform the shifting atomically
				this.ResumeLayout();
				this.Initializing = false;
			}
		}

		#endregion
	}
}
