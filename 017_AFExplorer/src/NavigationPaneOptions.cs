/*
 * Shows each navigation button in a checkbox list so the user can choose which buttons stay in the
 * navigator, and reports each button's resulting state through GetItemState. OnLoad fills the list
 * from NavigationButtons, asks BrowserSpine for each button's current state, and caches that
 * state. Buttons that were placed outside the navigator by sizing get their tag wrapped in an
 * AFDisabledListViewItem. When the user checks a wrapped item, its tag is unwrapped. GetItemState
 * decides the outcome from the check mark and from whether the tag is still wrapped.
 * NavigationButtons must be set before the form loads, or the list stays empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using OSIsoft.AF.UI;

namespace AFExplorer
{
    public class NavigationPaneOptions : AFFormBase
    {
        BrowserSpine mBrowserSpine;
        List<ToolStripItem> mNavigationButtons;
        /// <summary>
        /// Holds each button's state as read during OnLoad. It stays null until OnLoad runs with a
        /// non-null button list.
        /// </summary>
        Dictionary<ToolStripItem, MovableItemState> mItemState;
        private System.ComponentModel.IContainer components;
        private AFListView afListView;
        private ColumnHeader columnHeaderButtonName;
        private Label label1;
        private Button btnCancel;
        private Button btnOK;

        public NavigationPaneOptions() 
        {
            InitializeComponent();
            afListView.ItemChecked += new ItemCheckedEventHandler(afListView_ItemChecked);
            SetDefaultRegistryKey();
        }

        /// <summary>
        /// Stays false while OnLoad sets check marks, so the ItemChecked events raised by those
        /// assignments are ignored.
        /// </summary>
        bool FullyLoaded { get; set; }

        /// <summary>
        /// When the user checks an item whose tag is wrapped, this puts the bare button back as its
        /// tag. A later uncheck is then reported as UserAddedThroughDialog rather than as a sizing
        /// state.
        /// </summary>
        void afListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (FullyLoaded == false) { return; }
            if ((e.Item.Tag is AFDisabledListViewItem) && e.Item.Checked)
            {
                object cachedTagInfo = ((AFDisabledListViewItem)e.Item.Tag).Tag;
                e.Item.Tag = cachedTagInfo;
            }
        }

        internal BrowserSpine BrowserSpine
        {
            get { return mBrowserSpine; }
            set { mBrowserSpine = value; }
        }

        public List<ToolStripItem> NavigationButtons
        {
            get { return mNavigationButtons; }
            set { mNavigationButtons = value; }
        }

        /// <summary>
        /// A checked item, or a button with no list item, counts as InNavigator. An unchecked item
        /// that is still wrapped returns its cached state, or UserAddedDueToSplitterSizing if no
        /// state was cached. An unchecked item with a plain tag was unchecked by the user. Example:
        /// a button loaded as AddedDueToControlSizing, then checked and unchecked again, ends up
        /// with a plain tag and yields UserAddedThroughDialog.
        /// </summary>
        internal MovableItemState GetItemState(ToolStripItem button)
        {
            MovableItemState retVal = MovableItemState.InNavigator;

            ListViewItem listItem = afListView.FindTag(button);
            if ((listItem != null) && (listItem.Checked == false))
            {
                if (listItem.Tag is AFDisabledListViewItem)
                {
                    if ((mItemState != null) &&
                         mItemState.ContainsKey(button))
                    {
                        retVal = mItemState[button];
                    }
                    else
                    {
                        retVal = MovableItemState.UserAddedDueToSplitterSizing;
                    }
                }
                else
                {
                    retVal = MovableItemState.UserAddedThroughDialog;
                }
            }
            return retVal;
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (mNavigationButtons != null)
            {
                mItemState = new Dictionary<ToolStripItem, MovableItemState>();
                foreach (ToolStripItem button in mNavigationButtons)
                {
                    if (button != null)
                    {
                        ListViewItem listItem = afListView.Items.Add(button.Text);
                        if (listItem != null)
                        {
                            listItem.Tag = button;
                            MovableItemState state = MovableItemState.InNavigator;
                            if (this.BrowserSpine != null)
                            {
                                state = this.BrowserSpine.GetItemState(button);
                            }
                            mItemState[button] = state;
                            // Only InNavigator buttons start checked. Both sizing states start
                            // unchecked and are wrapped below.
                            listItem.Checked = (state == MovableItemState.InNavigator);
                            object originalTag = listItem.Tag;
                            if (originalTag is AFDisabledListViewItem)
                            {
                                originalTag = ((AFDisabledListViewItem)listItem.Tag).Tag;
                            }
                            if ((state == MovableItemState.UserAddedDueToSplitterSizing) ||
                                (state == MovableItemState.AddedDueToControlSizing))
                            {
                                // The wrapper keeps the button as its own Tag, so
                                // afListView_ItemChecked can restore it if the user checks the
                                // item.
                                originalTag = new AFDisabledListViewItem(listItem.Tag,false,CheckBoxState.UncheckedPressed);
                            }
                            listItem.Tag = originalTag;
                        }
                    }
                }
            }
            FullyLoaded = true;
        }

        private void afListView_Resize(object sender, EventArgs e)
        {
            // Stretches the single column to the list's client width. A zero width is skipped, so
            // the column is never set to nothing.
            Size tempSize = afListView.ClientSize;
            if(tempSize.Width > 0)
            {
                columnHeaderButtonName.Width = afListView.ClientSize.Width  ;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds an owner-drawn checkbox list in details view with one headerless column, plus OK
        /// and Cancel buttons bound to AcceptButton and CancelButton. Text and layout come from the
        /// form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavigationPaneOptions));
            this.afListView = new AFListView();
            this.columnHeaderButtonName = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // afListView
            // 
            resources.ApplyResources(this.afListView, "afListView");
            this.afListView.CheckBoxes = true;
            this.afListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderButtonName});
            this.afListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.afListView.HideSelection = false;
            this.afListView.MultiSelect = false;
            this.afListView.Name = "afListView";
            this.afListView.OwnerDraw = true;
            this.afListView.ShowItemToolTips = true;
            this.afListView.UseCompatibleStateImageBehavior = false;
            this.afListView.View = System.Windows.Forms.View.Details;
            this.afListView.Resize += new System.EventHandler(this.afListView_Resize);
            // 
            // columnHeaderButtonName
            // 
            resources.ApplyResources(this.columnHeaderButtonName, "columnHeaderButtonName");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // NavigationPaneOptions
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.afListView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NavigationPaneOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
