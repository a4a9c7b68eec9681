namespace AFExplorer
{
    using System;
    using System.Collections.Generic;

    [System.ComponentModel.Designer(typeof(System.Windows.Forms.Design.ParentControlDesigner))]
    partial class BrowserSpine : OSIsoft.AF.UI.AFBaseUserControl, OSIsoft.AF.UI.NavigatorParent
    {
        public BrowserSpine()
        {
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            InitializeComponent();
            if (null != this.stripNavigator)
            {
                this.stripNavigator.CausesValidation = true;
            }
            this.splitNavigator.Panel2MinSize = this.toolStripOverflow.Height;
            this.toolStripOverflow.VisibleChanged += new EventHandler(toolStripOverflow_VisibleChanged);
            this.splitNavigator.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitNavigator_SplitterMoving);
            this.toolStripOverflow.BackColor = System.Windows.Forms.ProfessionalColors.MenuStripGradientBegin;
        }

        #region Add/Remove Buttons
        void AddToNavigatorStrip(System.Windows.Forms.ToolStripItem item)
        {
            if (null == item)
            {
                return;
            }
            if (this.mButtons.Contains(item))
            {
                if (!this.stripNavigator.Items.Contains(item) && !this.toolStripOverflow.Items.Contains(item))
                {
                    this.stripNavigator.Items.Add(item);
                }
            }
        }

        void InsertToNavigatorStrip(int index, System.Windows.Forms.ToolStripItem item)
        {
            if (null == item)
            {
                return;
            }
            if (this.mButtons.Contains(item))        
            {
                if (!this.stripNavigator.Items.Contains(item) && !this.toolStripOverflow.Items.Contains(item))
                {
                    this.stripNavigator.Items.Insert(index, item);
                }
            }
        }

        void RemoveFromStrips(System.Windows.Forms.ToolStripItem item)
        {
            if (null == item)
            {
                return;
            }
            if (!this.mButtons.Contains(item))
            {
                if (this.stripNavigator.Items.Contains(item))
                {
                    this.stripNavigator.Items.Remove(item);
                }

                if (this.toolStripOverflow.Items.Contains(item))
                {
                    this.toolStripOverflow.Items.Remove(item);
                }
            }
        }

        public void Add(System.Windows.Forms.ToolStripItem item)
        {
            this.AddItem(item);
            this.AddToNavigatorStrip(item);
        }

        public void Insert(int index, System.Windows.Forms.ToolStripItem item)
        {
            if (null == this.mButtons)
            {
                this.mButtons = new List<System.Windows.Forms.ToolStripItem>();
            }
            this.mButtons.Insert(index, item);
            this.InsertToNavigatorStrip(index, item);
        }

        public void Remove(System.Windows.Forms.ToolStripItem item)
        {
            if (null == this.mButtons)
            {
                return;
            }
            this.mButtons.Remove(item);
            this.RemoveFromStrips(item);
        }

        public void RemoveAt(int index)
        {
            if (null == this.mButtons)
            {
                return;
            }
            if (index < 0 || index >= this.mButtons.Count)
            {
                return;
            }
            
            System.Windows.Forms.ToolStripItem item = this.mButtons[index];
            this.mButtons.RemoveAt(index);
            this.RemoveFromStrips(item);
        }

        #endregion
        #region Properties 

        public List<System.Windows.Forms.ToolStripItem> ToolStripItems
        {
            get
            {
                if (null == this.mButtons)
                {
                    this.mButtons = new List<System.Windows.Forms.ToolStripItem>();
                }
                return this.mButtons;
            }
        }

        // Set to true when we know the caller moved the splitter.
        bool UserMovedSplitter
        {
            get
            {
                return this.mUserMovedSplitter;
            }

            set
            {
                this.mUserMovedSplitter = value;
            }
        }
        #endregion

        #region SplitterOverride
        private void splitNavigator_SplitterMoving(object sender, System.Windows.Forms.SplitterCancelEventArgs e)
        {
            this.UserMovedSplitter = true;
        }
        #endregion

        #region Events

        void toolStripOverflow_VisibleChanged(object sender, EventArgs e)
        {
            this.stripNavigator.DisplayTheBottomLine = this.toolStripOverflow.Visible;
            this.stripNavigator.Invalidate();
            this.splitNavigator.Panel2MinSize = this.OverflowHeight();
        }

        #endregion
        #region Public Methods

        public List<System.Windows.Forms.ToolStripItem> Buttons
        {
            get
            {
                return this.mButtons;
            }
        }

        private void AddItem(System.Windows.Forms.ToolStripItem item)
        {
            if (null == item)
            {
                return;
            }

            if (null == this.mButtons)
            {
                this.mButtons = new List<System.Windows.Forms.ToolStripItem>();
            }
            if (!this.mButtons.Contains(item))
            {
                this.mButtons.Add(item);
            }
        }

        private void AddButtons(System.Windows.Forms.ToolStripItemCollection collection)
        {
            if (null == collection || collection.Count <= 0)
            {
                return;
            }

            if (null == this.mButtons)
            {
                this.mButtons = new List<System.Windows.Forms.ToolStripItem>();
            }

            foreach (System.Windows.Forms.ToolStripItem item in collection)
            {
                System.Windows.Forms.ToolStripButton toolStripButton = item as System.Windows.Forms.ToolStripButton;
                if (null != toolStripButton && !this.mButtons.Contains(toolStripButton))
                {
                    this.mButtons.Add(toolStripButton);
                }
            }
        }

        public MovableItemState GetItemState(System.Windows.Forms.ToolStripItem item)
        {
            MovableItemState state = MovableItemState.InNavigator;
            if (null == item)
            {
                return state;
            }
            else if (null != this.mItemState && this.mItemState.ContainsKey(item))
            {
                state = this.mItemState[item];
            }
            else if (this.toolStripOverflow.Items.Contains(item))
            {
                return MovableItemState.AddedDueToControlSizing;
            }
            return state;
        }

        // Used for Customize, 
        public System.Windows.Forms.ToolStripButton CheckedButton
        {
            get
            {
                return this.stripNavigator.CheckedButton;
            }
        }
        #endregion
        #region Private Methods 

        private void ReorderItems()
        {
            // sort the buttons by their "MergeIndex", so that they appear in the user specified
            // order.
            this.ReorderItems(this.stripNavigator.Items);
            this.ReorderItems(this.toolStripOverflow.Items);
            this.CheckVisible(this.stripNavigator);
        }

        private void splitNavigator_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            System.Windows.Forms.ProfessionalColorTable colors = new System.Windows.Forms.ProfessionalColorTable();
            System.Drawing.Rectangle sr = (sender as System.Windows.Forms.SplitContainer).SplitterRectangle;
            const int maxDots = 9;
            const int dotIncrement = 4;
            const int dotSize = 2;
            int leftEdgeX;
            if (sr.Width > 0 && sr.Height > 0)
            {
                System.Drawing.Graphics graphs = e.Graphics;
                System.Drawing.Color dotGradientBegin = colors.OverflowButtonGradientMiddle;
                System.Drawing.Color dotGradientEnd = colors.OverflowButtonGradientEnd;
                using (System.Drawing.Brush dotGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(sr, dotGradientBegin, dotGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    graphs.FillRectangle(dotGradientBrush, sr);
                }

                if (sr.Width > dotIncrement && sr.Height > dotIncrement)
                {
                    leftEdgeX = System.Math.Min(sr.Width / dotIncrement, maxDots);
                    int moveOver = (sr.Width - leftEdgeX * dotIncrement)/2;
                    int topEdgeY = (sr.Y) +1;
                    System.Drawing.Brush dotBrushDark = new System.Drawing.SolidBrush(colors.GripDark);
                    System.Drawing.Brush dotBrushLight = new System.Drawing.SolidBrush(colors.ToolStripBorder);
                    System.Drawing.Brush dotBrushBackGround = new System.Drawing.SolidBrush(colors.ToolStripDropDownBackground);
                    for (int i = 0; i < leftEdgeX; ++i)
                    {
                        graphs.FillRectangle(dotBrushDark, moveOver, topEdgeY, dotSize, dotSize);
                        graphs.FillRectangle(dotBrushBackGround, moveOver+1, topEdgeY+1, dotSize, dotSize);
                        graphs.FillRectangle(dotBrushLight, moveOver+1, topEdgeY+1, 1, 1);
                        moveOver += dotIncrement;
                    }
                    dotBrushDark.Dispose();
                    dotBrushLight.Dispose();
                    dotBrushBackGround.Dispose();
                }
            }
        }

        private void ReorderItems(System.Windows.Forms.ToolStripItemCollection collection)
        {
            if (null == collection || collection.Count <= 1)
            {
                return;
            }

            try
            {
                this.IgnoreAddAndDeletes = true;
                for (int i = collection.Count - 1; i >= 0; --i )
                {
                    for (int j = 1; j < collection.Count; j++)
                    {
                        int right = j - 1;
                        System.Windows.Forms.ToolStripItem left = collection[right];
                        System.Windows.Forms.ToolStripItem right2 = collection[j];
                        if (null != left && null != right2)
                        {
                            if (left.MergeIndex > right2.MergeIndex)
                            {
                                // swap the two values
                                collection.Remove(left);
                                if (j < collection.Count)
                                {
                                    collection.Insert(j, left);
                                }
                                else
                                {
                                    collection.Add(left);
                                }

                                collection.Remove(right2);
                                if (right < collection.Count)
                                {
                                    collection.Insert(right, right2);
                                }
                                else
                                {
                                    collection.Add(right2);
                                }
                                left.Visible = true;
                                right2.Visible = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.IgnoreAddAndDeletes = false;
            }
        }

         // Ensure the two panels don't get too small
        private int GetPanel1MinSize()
        {
            if (kMinimumPanel1Height <= this.splitNavigator.Panel1MinSize)
            {
                return this.splitNavigator.Panel1MinSize;
            }
            return kMinimumPanel1Height;
        }

       private void SetPane1MinSize(int minimumSize)
        {

            if (minimumSize < kMinimumPanel1Height)
            {
                minimumSize = kMinimumPanel1Height;
            }
            // Never just want to catch all exceptions like this.
            // I hit an exception here when debugging that would send everything into a tailspin.
            // Therefore always guarantee that we are at min size or more.
            try
            {
                this.splitNavigator.Panel1MinSize = minimumSize;
            }
            catch (System.Exception )
            {
            }
            finally
            {
                if (this.splitNavigator.SplitterDistance < kMinimumPanel1Height)
                {
                    this.splitNavigator.SplitterDistance = kMinimumPanel1Height;
                }
            }
        }

        private void SetPanel2MinSize(int minimumSize)
        {
            if (minimumSize < this.toolStripOverflow.Height)
            {
                minimumSize = this.toolStripOverflow.Height;
            }
            this.splitNavigator.Panel2MinSize = minimumSize;
        }

        private int GetNavigatorAllowableItemCount(int height)
        {
            if (height <= 0)
            {
                return 0;
            }
            int itemHeight = this.GetItemHeight();
            if (itemHeight <= 0)
            {
                return 0;
            }
            int borderHeight = 0;
            if (this.stripNavigator.Items.Count > 0)
            {
                int actualHeight = this.PreferredHeight();
                borderHeight = System.Math.Max(actualHeight - (itemHeight * this.stripNavigator.Items.Count), borderHeight);
            }

            int allowableHeight = ((height - borderHeight) / itemHeight);
            if (allowableHeight < 0)
            {
                allowableHeight = 0;
            }
            if (allowableHeight > this.MaxToolStripCount)
            {
                allowableHeight = this.MaxToolStripCount;
            }
            return allowableHeight;
        }

        private int OverflowHeight()
        {
            bool allowOverflow = this.toolStripOverflow.Items.Count > 0 || this.toolStripOverflow.Visible;
            int overflowHeight = !allowOverflow ? (0) : (this.toolStripOverflow.Height);
            return overflowHeight;
        }
        #endregion
        #region ToolStrip Event Handling

        // Do not call OnNavigatorSelected if we are ignoring add/delete events
        bool IgnoreAddAndDeletes
        {
            get;
            set; 
        }

        private void StripItemAdded(object sender, System.Windows.Forms.ToolStripItemEventArgs e)
        {
            this.AddItem(e.Item);
            this.CheckVisible(sender as System.Windows.Forms.ToolStrip);

            if (this.IgnoreAddAndDeletes)
            {
                return;
            }
            System.Windows.Forms.ToolStripButton tsb = e.Item as System.Windows.Forms.ToolStripButton;
            if (null != tsb)
            {
                tsb.Click += new System.EventHandler(this.OnNavigateButtonClick);
                tsb.CheckedChanged += new System.EventHandler(this.OnNavigateButtonCheckedChanged);
            }
            this.DoTheSplitterAdjustment = true;
        }

        private void StripItemRemoved(object sender, System.Windows.Forms.ToolStripItemEventArgs e)
        {
            this.CheckVisible(sender as System.Windows.Forms.ToolStrip);

            if (this.IgnoreAddAndDeletes)
            {
                return;
            }

            System.Windows.Forms.ToolStripButton tsb = e.Item as System.Windows.Forms.ToolStripButton;
            if (null != tsb)
            {
                tsb.Click -= new System.EventHandler(this.OnNavigateButtonClick);
                tsb.CheckedChanged -= new System.EventHandler(this.OnNavigateButtonCheckedChanged);
            }
        }

        private void CheckVisible(System.Windows.Forms.ToolStrip strip)
        {
            if (null == strip)
            {
                return;
            }
            if (strip.Items.Count <= 0)
            {
                strip.Visible = false;
            }
            strip.Visible = strip.Items.Count > 0;
        }

        #endregion
        #region Control Sizing

        int LastValidItemHeight
        {
            get;
            set;
        }

        protected bool DoTheSplitterAdjustment
        {
            get
            {
                return this.mDoTheSplitterAdjustment;
            }

            set
            {
                this.mDoTheSplitterAdjustment = value;
                if (value)
                {
                    // post a message to the end of the GUI messages (fire off delayed sizing)
                    this.SetPostProcessEvent();
                }
            }
        }

        private int GetItemHeight()
        {
            int itemHeight = this.stripNavigator.ItemHeight;
            if (itemHeight <= 0 && this.LastValidItemHeight > 0)
            {
                itemHeight = this.LastValidItemHeight;
            }
            else if (itemHeight > 0)
            {
                this.LastValidItemHeight = itemHeight;
            }
            return itemHeight;
        }

        private bool ControlVisible(System.Windows.Forms.Control control)
        {
            if (null == control)
            {
                return false;
            }
            // if this part of the container is invisible...return false
            if ((this.Visible) && (!control.Visible))
            {
                return false;
            }
            return true;   
        }

        bool IgnoreDoLayout
        {
            get;
            set;
        }
        void DoLayout()
        {
            if (this.IgnoreDoLayout || !this.IsHandleCreated)
            {
                return;
            }

            System.Drawing.Size sizePanel2 = this.splitNavigator.Panel2.ClientSize;
            int overflowHeight = this.toolStripOverflow.Height;
            bool overflowVisible = this.ControlVisible(this.toolStripOverflow);
            bool stripvisible = this.ControlVisible(this.stripNavigator);
            int height = 0;
            if (overflowVisible)
            {
                int stripHeight = stripvisible ? this.PreferredHeight(): 0;
                if (stripHeight > 0)
                {
                    height = stripHeight + 1;
                }
                else
                {
                    height = 0;
                }

                this.toolStripOverflow.Location = new System.Drawing.Point(0, height);
                this.toolStripOverflow.Size = new System.Drawing.Size(sizePanel2.Width, overflowHeight);
                this.stripNavigator.Location = new System.Drawing.Point(0, 0);
                height = stripHeight;
            }
            else
            {
                height = sizePanel2.Height;
            }

            if (height > 0)
            {
                this.stripNavigator.Visible = true;
                this.stripNavigator.Size = new System.Drawing.Size(sizePanel2.Width, height);
            }
            else
            {
                this.stripNavigator.Visible = false;
            }
        }

        bool FullyLoaded
        {
            get;
            set;
        }
        protected override void OnLoad(EventArgs e)
        {
            // Ignore Ontick errors until we are ready
            this.DoTheSplitterAdjustment = false;
            this.AdjustTheToolStripButtons = false;
            this.splitNavigator.MinimumSize = new System.Drawing.Size(0, kMinimumPanel1Height + this.toolStripOverflow.Height);
            // Stop ignoring errors
            base.OnLoad(e);
            // make access to the buttons quicker and easier
            if (null == this.mButtons)
            {
                this.AddButtons(this.stripNavigator.Items);
                this.AddButtons(this.toolStripOverflow.Items);
            }
            // Hide the navigator box if nesssary
            this.CheckVisible(this.stripNavigator);

            if (this.toolStripOverflow.OverflowButton != null)
            {
                this.toolStripOverflow.OverflowButton.Visible = true;
            }

            this.AlternateRelayout();
            this.AdjustTheToolStripButtons = true;
        }

        // The splitter is initially a fairly big object and in the past we have had 
        // a problem getting it right on initialization.  This complicated mechanism
        // is here to make sure we have the correct initial splitter control.
        // Basically it is fired on the first PostProcessEvent after the BrowserSpine has
        // been displayed.  Later the PostProcessEvent is used to adjust the size of
        // the toolstrip buttons and splitter configuration.
        protected bool InitializeTheSplitter
        {
            get
            {
                return this.mInitializeTheSplitter;
            }
            set
            {
                this.mInitializeTheSplitter = value;
                if (value)
                {
                    // post a message to the end of the GUI messages (fire off delayed sizing)
                    this.SetPostProcessEvent();
                }
            }
        }

        private void InitializeSplitter()
        {
            if (this.InitializingSplitter)
            {
                return;
            }
            // Make sure we don't try to do this twice
            try
            {
                this.InitializingSplitter = true;
                // Make sure we are in the right place to start
                this.AlternateRelayout();
                this.DoSplitterAdjustment();
                this.DoLayout();
            }
            finally
            {
                this.InitializingSplitter = false;
            }
        }

        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs e)
        {
            base.OnLayout(e);
            this.splitNavigator.PerformLayout();
        }

        protected bool InitializingSplitter
        {
            get { return this.mInitializingSplitter; }
            set { this.mInitializingSplitter = value; }
        }

        bool HandleLayoutAdjustment()
        {
            // Check if we are in a safe place to start
            if (!this.InitialPaintCalled ||         // make sure paint has happened
                !this.RelayoutComplete ||          // make sure we aren't in the middle of relayout
                this.InitializingSplitter)         // or that we are in the middle of a real size
            {
                return false;
            } 

            bool adjustLayout = false;
            if (this.AdjustTheToolStripButtons && !this.Resizing)
            {
                this.AdjustTheToolStripButtons = false;
                this.DoTheSplitterAdjustment = false;
                // In the event that the Size or ItemHeights have changed
                // fire off the SplitterAdjustment routine.  In that situation
                // we don't want to adjust to make sure the DoTheSplitterAdjustment fires off
                // since AdjustTheToolStripButtons likes to maintain the splitter's last
                // position, which we don't care about there.
                // Theoretically it shouldn't hurt anything to call DoTheSplitterAdjustment, but 
                // splitter changes cause spurious log events which we aren't interested in really.
                this.AdjustToolStripButtons();
                this.DoTheAlternateLayout = true;
                this.mDoTheSplitterAdjustment = true;
                if (this.UserMovedSplitter)
                {
                    this.UserMovedSplitter = false;
                }
                adjustLayout = true;
            }

            // adjust the vertical spacing based on whether we have yet to complete relayout
            if (this.DoTheAlternateLayout)
            {
                this.DoTheAlternateLayout = false;
                this.AlternateRelayout();
                adjustLayout = true;
            }

            if (this.DoTheSplitterAdjustment)
            {
                this.DoTheSplitterAdjustment = false;
                this.DoSplitterAdjustment();
                adjustLayout = true;
            }

            if (adjustLayout)
            {
                this.DoLayout();
            }
            // return true when the check passed.
            return true;
        }

        protected override void HandlePostProcessEvent()
        {
            base.HandlePostProcessEvent();
            if (this.InitializeTheSplitter)
            {
                this.InitializeTheSplitter = false;
                this.InitializeSplitter();
            }
            // adjust the toolstrip buttons or the splitter configuration
            this.HandleLayoutAdjustment();
        }

        protected bool DoTheAlternateLayout
        {
            get
            {
                return this.mDoTheAlternateLayout;
            }

            set
            {
                this.mDoTheAlternateLayout = value;
                if (value)
                {
                    // post a message to the end of the GUI messages (fire off delayed sizing)
                    this.SetPostProcessEvent();
                }
            }
        }

        public bool AdjustTheToolStripButtons
        {
            get
            {
                return this.mAdjustTheToolStripButtons;
            }
            set
            {
                if (this.IgnoreAddAndDeletes || this.IgnoreDoLayout)
                {
                    return;
                }
                this.mAdjustTheToolStripButtons = value;
                if (value)
                {
                    // post a message to the end of the GUI messages (fire off delayed sizing)
                    this.SetPostProcessEvent();
                }
            }
        }

        bool InitialPaintCalled
        {
            get;
            set;
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            // If we weren't ready for the paint when OnLoad was called, we should initialize after paint.
            if (!this.RelayoutComplete)
            {
                this.InitializeTheSplitter = true;
            }
            this.InitialPaintCalled = true;
        }

        #endregion
        #region Normal Sizing

        int LastHeight
        {
            get;
            set;
        }

        int HeightChange
        {
            get
            {
                int amountChanged = this.Height - this.LastHeight;
                return amountChanged;
            }
        }

        bool Growing
        {
            get
            {
                return this.HeightChange > 0;
            }
        }

        // Gather together splitter set, since it is CPU intensive.
        // If already setting, just bail
        private void SetSplitterDistance(int splitterDistance)
        {
            if (this.mCurrentlySettingSplitter)
            {
                return;
            }

            int minSize = kMinimumPanel1Height;
            if (splitterDistance < minSize)
            {
                splitterDistance = minSize;
            }
            try
            {
                if (this.splitNavigator.SplitterDistance != splitterDistance)
                {
                    this.mCurrentlySettingSplitter = true;
                    this.splitNavigator.SplitterDistance = splitterDistance;
                    // altering splitter distance doesn't always work right when the spine is made too small by a user
                    this.splitNavigator.Panel2.Location = new System.Drawing.Point(0, this.splitNavigator.SplitterDistance + this.splitNavigator.SplitterWidth);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.mCurrentlySettingSplitter = false;
            }
        }

        bool Resizing
        {
            get;
            set;
        }

        private bool PrepareMaximumPanel2Size()
        {
            int splitterDistance = this.splitNavigator.SplitterDistance - this.GetItemHeight() - this.splitNavigator.SplitterWidth;
            if (splitterDistance > kMinimumPanel1Height)
            {
                this.SetPane1MinSize(kMinimumPanel1Height);
                this.SetSplitterDistance(splitterDistance);
                return true;
            }
            return false;
        }

        protected override void OnResize(EventArgs e)
        {
            bool growing = this.Growing;
            // If we are growing, we let the base class resize first, then 
            // we press the splitter back into place.  This keeps the hidden
            // portion from getting bigger.  For shrinking, the splitter gets
            // set out of the way first so that we don't start out capped
            // by our spine height.
            try
            {
                this.Resizing = true;
                if (!growing)
                {
                    // SetMax/min to avoide odd edge cases.  If the splitter has
                    // roughly 300 units of wiggle room, a 600+ resize will trigger
                    // a net 1px change.
                    this.SetPane1MinSize(this.splitNavigator.Panel1MinSize);
                    this.SetSplitterDistance(this.splitNavigator.SplitterDistance);
                }
            }
            catch (System.Exception )
            {
            }
            finally
            {
                try
                {
                    base.OnResize(e);
                }
                finally
                {
                    this.AdjustTheToolStripButtons = true;
                }
                this.LastHeight = this.Height;
                this.Resizing = false;
            }
        }

        #endregion
        #region Initialization

        bool RelayoutComplete
        {
            get;
            set;
        }

        protected int OverFlowCount
        {
            get
            {
                return this.toolStripOverflow.Items.Count;
            }
        }

        // Should try to get the same heights by taking splitter distance measurements
        private int GetAvailablePanel1Height()
        {
            this.splitNavigator.PerformLayout();

            // Take into account the size of the lowest box
            int lowerHeight = this.OverflowHeight();

            // How much room in the lower box for items
            int heightForItems = this.splitNavigator.Panel2.Height - lowerHeight;

            // Should we try to force an expansion?  This allow the overall height of the
            // stripnavigator panel to grow to encompass more items.  This hoses the drag splitter
            // operation, so it is only run on initial resize.
            if (!this.UserMovedSplitter)
            {
                heightForItems = this.splitNavigator.Height - kMinimumPanel1Height - this.splitNavigator.SplitterWidth - lowerHeight;
                // Keep it so that we always leave room for one row where overflow items might go
                if (0 == lowerHeight)
                {
                    heightForItems -= this.GetItemHeight();
                }
                heightForItems = System.Math.Max(0, heightForItems);
            }
            return heightForItems;
        }

         private void AdjustToolStripButtons()
        {
            if (!this.IsHandleCreated || !this.FullyLoaded || !this.RelayoutComplete || !this.InitialPaintCalled)
            {
                return;
            }
            bool layoutChanged = false;
            bool lastIgnoreState = this.IgnoreAddAndDeletes;
            try
            {
                this.IgnoreAddAndDeletes = true;

                // If we are gaining overflow buttons, go ahead and try show the overflow box before sizing
                int heightForItems = this.GetAvailablePanel1Height();
                int allowableItems = this.GetNavigatorAllowableItemCount(heightForItems);
                if (!this.UserMovedSplitter && !this.toolStripOverflow.Visible && allowableItems < this.MaxToolStripCount)
                {
                    this.toolStripOverflow.Visible = true;
                    heightForItems = this.GetAvailablePanel1Height();
                    allowableItems = this.GetNavigatorAllowableItemCount(heightForItems);
                }
                if (allowableItems < this.stripNavigator.Items.Count)
                {
                    // Iterate over the current items and put remove extras into the overflow box
                    for (int i = this.stripNavigator.Items.Count - 1; i >= allowableItems; --i)
                    {
                        System.Windows.Forms.ToolStripItem item = this.stripNavigator.Items[i];
                        if (!this.toolStripOverflow.Items.Contains(item))
                        {
                            this.stripNavigator.Items.Remove(item);
                            item.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                            this.toolStripOverflow.Items.Add(item);
                            MovableItemState itemState = MovableItemState.InNavigator; 
                            if (this.UserMovedSplitter)
                            {
                                itemState = MovableItemState.UserAddedDueToSplitterSizing;
                            }
                            else
                            {
                                itemState = MovableItemState.AddedDueToControlSizing;
                            }
                            this.UpdateItemState(item, itemState);
                            layoutChanged = true;
                        }
                    }
                }
                else if (allowableItems > this.stripNavigator.Items.Count)
                {
                    // This array is a little kludgy, but we need it to determine items that *used* to be
                    // in the nav strip and shouldn't get back in there unless the user initiates it.
                    int overflowCount = this.OverFlowCount;
                    int stripItemsToMove = System.Math.Min(allowableItems - this.stripNavigator.Items.Count, overflowCount);
                    List<System.Windows.Forms.ToolStripItem> movableItems = new List<System.Windows.Forms.ToolStripItem>();
                    // Iterate through the overflow toolstrip buttons and move the ones over
                    // that we can while they will still fit.
                    for (int i = 0; i < this.toolStripOverflow.Items.Count; ++i)
                    {
                        if (stripItemsToMove <= 0)
                        {
                            break;
                        }

                        System.Windows.Forms.ToolStripItem toolStripItem = this.toolStripOverflow.Items[i];
                        if (!this.stripNavigator.Items.Contains(toolStripItem))
                        {
                            if ((!this.UserMovedSplitter && this.AddedDueToControlSizing(toolStripItem)) ||
                                (this.UserMovedSplitter && this.Movable(toolStripItem)))
                            {
                                // Only remove as many items as need to be moved
                                --stripItemsToMove;
                                movableItems.Add(toolStripItem);
                            }
                        }
                    }
                    foreach (System.Windows.Forms.ToolStripItem item in movableItems)
                    {
                        this.toolStripOverflow.Items.Remove(item);
                        item.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
                        this.stripNavigator.Items.Add(item);
                        this.UpdateItemState(item, MovableItemState.InNavigator);
                        layoutChanged = true;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.IgnoreAddAndDeletes = lastIgnoreState;
            }
            if (layoutChanged)
            {
                this.ReorderItems();
            }
            // Hide the navigator box if having no items
            this.CheckVisible(this.stripNavigator);
            this.CheckVisible(this.toolStripOverflow);
        }

        private void AlternateRelayout()
        {
            if (null == this.splitNavigator || !this.IsHandleCreated || !this.InitialPaintCalled)
            {
                return;
            }
            try
            {
                this.splitNavigator.Panel2.PerformLayout();

                // Get the height of one button
                int itemHeight = this.GetItemHeight();
                // Get the grow count
                int growCount = this.GrowCount();
                // Get the total height of the growable items
                int growHeight = growCount * itemHeight;
                // Get the height of the non-growable items
                int preferredHeight = this.PreferredHeight();
                // Get the overflow Height
                int overflowHeight = this.OverflowHeight();
                // Get the height of the items that are non grow
                int heightNeeded = System.Math.Max(0, growHeight + preferredHeight + overflowHeight);
                int panel1MinSize = this.splitNavigator.Height - this.splitNavigator.SplitterWidth - heightNeeded;
                panel1MinSize = System.Math.Min(this.splitNavigator.Height - this.splitNavigator.SplitterWidth, panel1MinSize);
                // make sure a negative number doesn't get here (no place to put it)
                panel1MinSize = System.Math.Max(this.splitNavigator.SplitterWidth, panel1MinSize);
                // Fix for room to grow, but we couldn't
                if (panel1MinSize != this.GetPanel1MinSize())
                {
                    if (itemHeight > 0)
                    {
                        this.SetPane1MinSize(panel1MinSize);
                    }
                }
                // Splitter size was reset by user - reset it back to symmetrical rows
                if (itemHeight > 0 && this.splitNavigator.SplitterIncrement != itemHeight)
                {
                    this.splitNavigator.SplitterIncrement = itemHeight;
                }
            }
            finally
            {
                this.RelayoutComplete = true;
            }
        }

        private int PreferredHeight()
        {
            int preferredHeight = 0;
            if (this.stripNavigator.Items.Count > 0)
            {
                preferredHeight = this.stripNavigator.GetPreferredSize(this.splitNavigator.Size).Height;
            }
            return preferredHeight;
        }

        private bool Movable(System.Windows.Forms.ToolStripItem item)
        {
            if (null == item)
            {
                return false;
            }
            if (null == this.mItemState || !this.mItemState.ContainsKey(item))
            {
                return false;
            }
            return ((this.mItemState[item] != MovableItemState.UserAddedThroughDialog) && (this.mItemState[item] != MovableItemState.InNavigator));
        }

        // If we have room to grow by moving a tool.  Loop through the overflow items
        // and return a count of those can be moved to free up room at the top.
        private int GrowCount()
        {
            int count = 0;
            foreach (System.Windows.Forms.ToolStripItem item in this.toolStripOverflow.Items)
            {
                if (null == item)
                {
                    continue;
                }
                if (null == this.mItemState || !this.mItemState.ContainsKey(item))
                {
                    continue;
                }
                if (this.mItemState[item] != MovableItemState.UserAddedThroughDialog)
                {
                    ++count;
                }
            }
            return count;
        }

        private void DoSplitterAdjustment()
        {
            if (!this.IsHandleCreated)
            {
                return;
            }
            try
            {
                // Since we may want to fire this indirectly, we may not want to do relayout again,
                // since that would occur in the OnLayout already
                this.IgnoreDoLayout = true;
                int itemHeight = this.GetItemHeight();
                if (itemHeight > 0)
                {
                    int itemCount = this.stripNavigator.Items.Count;
                    int panel1Height = 0;
                    if (itemCount > 0)
                    {
                        panel1Height = this.PreferredHeight();
                    }
                    int panel2Height = panel1Height + this.OverflowHeight() + this.splitNavigator.SplitterWidth;

                    // Make sure we don't have our splitter set into a bad place. The upper part
                    // contains the browser and the lower part has the Navigator toolstrips which
                    // we want to show in their entirety unless the overflow box needs to be used.
                    // Find the "right" location for the splitter
                    int desiredSplitterDistance;
                    {
                        System.Drawing.Size panel1Size = this.splitNavigator.ClientSize;
                        desiredSplitterDistance = panel1Size.Height - panel2Height;
                    }
                    // find the bottom bound for the splitter
                    int bottomDistance;
                    {
                        System.Drawing.Size panel1size = this.splitNavigator.Size;
                        bottomDistance = panel1size.Height - this.splitNavigator.Panel2MinSize;
                    }
                    // find the top bound for the splitter
                    int minPanel1Height = this.GetPanel1MinSize();
                    // If the desiredSplitterDistance is outside this range
                    // change the toolstrip buttons first, to make sure all the
                    // buttons can be properly displayed.
                    if (desiredSplitterDistance < minPanel1Height || desiredSplitterDistance > bottomDistance)
                    {
                        this.AdjustTheToolStripButtons = true;
                        if (desiredSplitterDistance <= minPanel1Height)
                        {
                            // If the panel is too small to display the page, make it slightly bigger.
                            // if it jumps down, a two line splitter shows up and we get both the horizontal
                            // scroll and vertical scroll, and don't have enough room to display the whole
                            // panel.
                            desiredSplitterDistance = minPanel1Height + 1;
                        }
                        // The toolstrip buttons were bigger.  This is the "Clean up" we need.
                        if (desiredSplitterDistance >= bottomDistance)
                        {
                            // We will try to set the bottom box controls at least one 
                            // item down and one item up
                            int newPanel2Height = this.splitNavigator.Panel2MinSize - itemHeight;
                            while (newPanel2Height > bottomDistance)
                            {
                                // Shrink the bottom box down
                                newPanel2Height -= itemHeight;
                                if (newPanel2Height <= 0)
                                {
                                    break;
                                }
                            }
                            // If it shrank down below zero, resize it to the 
                            // overflowHeight, since we always stay big enough
                            // to show the overflow box.
                            if (newPanel2Height < 0)
                            {
                                newPanel2Height = this.OverflowHeight();
                            }
                            this.SetPanel2MinSize(newPanel2Height);
                            // If we still didn't get it down far enough
                            // exit until next time
                            if (newPanel2Height > bottomDistance)
                            {
                                return;
                            }
                        }
                    }

                    // Make sure we always have a splitter distance 
                    if (desiredSplitterDistance > 0 && this.splitNavigator.SplitterDistance != desiredSplitterDistance)
                    {
                        this.SetSplitterDistance(desiredSplitterDistance);
                    }

                    // Fixup the visible control to just cover the region
                    if (panel1Height > 0)
                    {
                        if (this.stripNavigator.Size.Height != panel1Height)
                        {
                            this.stripNavigator.Size = new System.Drawing.Size(this.stripNavigator.Width, panel1Height);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.IgnoreDoLayout = false;
            }
        }

 
        #endregion
        #region UpdateItems

        internal System.Collections.Generic.Dictionary<System.Windows.Forms.ToolStripItem, MovableItemState> ItemState
        {
            get
            {
                return this.mItemState;
            }
        }

        private bool DialogPlacedInOverflow(System.Windows.Forms.ToolStripItem item)
        {
            bool addedThroughDialog = false;
            if (null != item && null != this.mItemState && this.mItemState.Count > 0)
            {
                if (this.mItemState.ContainsKey(item))
                {
                    addedThroughDialog = (this.mItemState[item] == MovableItemState.UserAddedThroughDialog);
                }
            }
            return addedThroughDialog;
        }

        private bool AddedDueToControlSizing(System.Windows.Forms.ToolStripItem item)
        {
            bool addedThroughControlSizing = false;
            if (null != item && null != this.mItemState && this.mItemState.Count > 0)
            {
                if (this.mItemState.ContainsKey(item))
                {
                    addedThroughControlSizing = (this.mItemState[item] == MovableItemState.AddedDueToControlSizing);
                }
            }
            return addedThroughControlSizing;
        }

        private void UpdateItemState(System.Windows.Forms.ToolStripItem item, MovableItemState state)
        {
            if (null == item)
            {
                return;
            }
            if (null == this.mItemState)
            {
                this.mItemState = new System.Collections.Generic.Dictionary<System.Windows.Forms.ToolStripItem, MovableItemState>();
            }
            this.mItemState[item] = state;

        }

        private bool IsMovableType(System.Windows.Forms.ToolStripItem item, MovableItemState state)
        {
            if (null == item)
            {
                return false;
            }
            if (null == this.mItemState || !this.mItemState.ContainsKey(item))
            {
                if (state == MovableItemState.InNavigator)
                {
                    return true;
                }
                return false;
            }
            MovableItemState currentState = this.mItemState[item];
            return (currentState == state);
        }

        public void UpdateItems(System.Collections.Generic.Dictionary<System.Windows.Forms.ToolStripItem, MovableItemState> itemState, bool dialogChange)
        {
            if (null == itemState || itemState.Count <= 0)
            {
                if (null != this.mItemState)
                {
                    this.mItemState = null;
                }
                return;
            }
            bool changed = false;
            try
            {
                this.IgnoreAddAndDeletes = true;
                this.mItemState = new System.Collections.Generic.Dictionary<System.Windows.Forms.ToolStripItem, MovableItemState>();
                foreach (System.Collections.Generic.KeyValuePair<System.Windows.Forms.ToolStripItem, MovableItemState> kvp in itemState)
                {
                    System.Windows.Forms.ToolStripItem toolStripItem = kvp.Key;
                    if (null == toolStripItem)
                    {
                        continue;
                    }
                    MovableItemState updatedState = kvp.Value;

                    if (updatedState != MovableItemState.InNavigator)
                    {
                        // if it isn't supposed to be in the naviagtor, it should be in overflow
                        if (!this.toolStripOverflow.Items.Contains(toolStripItem))
                        {
                            this.stripNavigator.Items.Remove(toolStripItem);
                            toolStripItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                            this.toolStripOverflow.Items.Add(toolStripItem);
                            toolStripItem.Visible = true;
                            changed = true;
                        }
                        this.mItemState[toolStripItem] = updatedState;
                    }
                    else
                    {
                        // otherwise it should be moved into the navigator
                        if (!this.stripNavigator.Items.Contains(toolStripItem))
                        {
                            this.toolStripOverflow.Items.Remove(toolStripItem);
                            toolStripItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
                            this.stripNavigator.Items.Add(toolStripItem);
                            toolStripItem.Visible = true;
                            changed = true;
                        }
                        this.mItemState[toolStripItem] = MovableItemState.InNavigator;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.IgnoreAddAndDeletes = false;
                this.FullyLoaded = true;
                this.AdjustTheToolStripButtons = true;
            }
            if (changed)
            {
                this.ReorderItems();
            }
        }
        #endregion

        #region Clicking
        int MaxToolStripCount
        {
            get
            {
                int maxToolStripCount = 0;
                if (null != this.mButtons)
                {
                    maxToolStripCount = this.mButtons.Count;
                }
                return maxToolStripCount;
            }
        }

        private bool ApplyFormChanges(System.Windows.Forms.ToolStripButton toolStripButton)
        {
            // Depending on how the Dialog is dismissed this can be called before the Buttons array is 
            // established.
            if (null == this.mButtons || this.mButtons.Count <= 0)
            {
                return false;
            }

            foreach (System.Windows.Forms.ToolStripItem item in this.mButtons)
            {
                System.Windows.Forms.ToolStripButton tsb = item as System.Windows.Forms.ToolStripButton;
                if (null != tsb && tsb.Checked)
                {
                    if (tsb != toolStripButton)
                    {
                        try
                        {
                            frmAFExplorer mainForm = this.FindForm() as frmAFExplorer;
                            if (null != mainForm && (!mainForm.ApplyPendingChanges()))
                            {
                                return true;
                            }
                            try
                            {
                                this.stripNavigator.IgnoreNoCheckedItems = true;
                                tsb.Checked = false;
                            }
                            finally
                            {
                                this.stripNavigator.IgnoreNoCheckedItems = false;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this.FindForm(), null, null, ex);
                        }
                    }
                    else if (tsb == toolStripButton && tsb.Checked)
                    {
                        // if you select a button that is already checked, return false,
                        // since there is no need to apply changes to the right hand side
                        return false;
                    }
                }
            }
            return false;
        }

        private void OnNavigateButtonClick(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ToolStripButton tsb = sender as System.Windows.Forms.ToolStripButton;
            if (null == tsb)
            {
                return;
            }

            // It should be a normal course of events to have
            // checkChanged called when a button is unselected
            if (tsb.Checked)
            {
                return;
            }

            if (this.ApplyFormChanges(tsb))
            {
                return;
            }
            tsb.Checked = true;
        }

        private void OnNavigateButtonCheckedChanged(object sender, System.EventArgs e)
        {
            OSIsoft.AF.UI.AFExplorer.AFNavigatorPlugIn plugIn;
            System.Windows.Forms.ToolStripButton toolStripButton = sender as System.Windows.Forms.ToolStripButton;
            if (null != toolStripButton && !toolStripButton.Checked)
            {
                try
                {
                    plugIn = toolStripButton.Tag as OSIsoft.AF.UI.AFExplorer.AFNavigatorPlugIn;
                    if (null != plugIn)
                    {
                        plugIn.OnDeselected(this.FindForm(), EventArgs.Empty);
                    }
                }    
                catch (System.Exception ex)
                {
                    OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this.FindForm(), null, null, ex);
                }
            }

            // The Navigator will be updated on the new Selection
            if (null != toolStripButton && toolStripButton.Checked)
            {
                try
                {
                    plugIn = toolStripButton.Tag as OSIsoft.AF.UI.AFExplorer.AFNavigatorPlugIn;
                    if (null != plugIn)
                    {
                        plugIn.OnSelected(this.FindForm(), EventArgs.Empty);
                    }
                    if (null != this.stripHeader)
                    {
                        this.stripHeader.Text = toolStripButton.Text;
                    }
                    this.toolStripLabel1.Text = toolStripButton.Text;
                }
                catch (System.Exception ex)
                {
                    OSIsoft.AF.UI.DrawingHelper.DisplayErrorMessage(this.FindForm(), null, null, ex);
                }
            }
        }
        #endregion
        #region OverRides

        #region SplitterMoved
        private void splitNavigator_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            this.mLastSplitterDistance = this.splitNavigator.SplitterDistance;
            // If we are doing a normal resize, or it we aren't either in the handle or paint
            // we don't want to do any of this logic.
            if (this.Resizing || !this.InitialPaintCalled || !this.IsHandleCreated)
            {
                return;
            }
            // If the splitter moved, but I didn't move it, then its movement is.
            // a consequence of my changing the buttons, or it moved
            // as part of splitter limiting code.
            // We don't need to adjust buttons for these conditions.  Only when
            // the changes initiate from arbitrary splitter moves. (Arising from mouse clicks)
            if (this.UserMovedSplitter)
            {
                this.AdjustTheToolStripButtons = true;
            }
        }

        private const int kMinimumPanel1Height = 100;
        #endregion
        #region Disposing

        protected override void Dispose(bool disposing)
        {
            if (disposing && (null != this.components))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #endregion

        #region Member Variables

        System.Collections.Generic.List<System.Windows.Forms.ToolStripItem> mButtons = null;
        bool mUserMovedSplitter;
        bool mDoTheSplitterAdjustment;
        bool mInitializeTheSplitter;
        bool mInitializingSplitter;
        bool mDoTheAlternateLayout;
        bool mAdjustTheToolStripButtons;
        bool mCurrentlySettingSplitter;
        System.Collections.Generic.Dictionary<System.Windows.Forms.ToolStripItem, MovableItemState> mItemState;
         
        #endregion
        int mLastSplitterDistance;
    }
}
