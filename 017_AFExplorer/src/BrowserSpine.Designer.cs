namespace AFExplorer
{
    using System.Collections.Generic;

    partial class BrowserSpine
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFExplorer.BrowserSpine));
            this.splitNavigator = new OSIsoft.AF.UI.AFSplitContainer();
            this.browserPanel = new System.Windows.Forms.Panel();
            this.stripHeader = new AFExplorer.HeaderStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.stripNavigator = new AFExplorer.StackStrip();
            this.toolStripOverflow = new AFExplorer.GradientToolStrip();
            this.splitNavigator.Panel1.SuspendLayout();
            this.splitNavigator.Panel2.SuspendLayout();
            this.splitNavigator.SuspendLayout();
            this.stripHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitNavigator
            // 
            this.splitNavigator.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.splitNavigator, "splitNavigator");
            this.splitNavigator.Name = "splitNavigator";
            // 
            // splitNavigator.Panel1
            // 
            this.splitNavigator.Panel1.Controls.Add(this.browserPanel);
            this.splitNavigator.Panel1.Controls.Add(this.stripHeader);
            // 
            // splitNavigator.Panel2
            // 
            this.splitNavigator.Panel2.Controls.Add(this.stripNavigator);
            this.splitNavigator.Panel2.Controls.Add(this.toolStripOverflow);
            this.splitNavigator.TabStop = false;
            this.splitNavigator.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitNavigator_SplitterMoved);
            this.splitNavigator.Paint += new System.Windows.Forms.PaintEventHandler(this.splitNavigator_Paint);
            // 
            // browserPanel
            // 
            this.browserPanel.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.browserPanel, "browserPanel");
            this.browserPanel.Name = "browserPanel";
            this.browserPanel.TabStop = true;
            // 
            // stripHeader
            // 
            resources.ApplyResources(this.stripHeader, "stripHeader");
            this.stripHeader.CanOverflow = false;
            this.stripHeader.ForeColor = System.Drawing.Color.White;
            this.stripHeader.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.stripHeader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1});
            this.stripHeader.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.stripHeader.Name = "stripHeader";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // stripNavigator
            // 
            resources.ApplyResources(this.stripNavigator, "stripNavigator");
            this.stripNavigator.CanOverflow = false;
            this.stripNavigator.DisplayTheBottomLine = false;
            this.stripNavigator.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.stripNavigator.IgnoreNoCheckedItems = false;
            this.stripNavigator.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.stripNavigator.Name = "stripNavigator";
            this.stripNavigator.Tag = "Read";
            this.stripNavigator.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(this.StripItemAdded);
            this.stripNavigator.ItemRemoved += new System.Windows.Forms.ToolStripItemEventHandler(this.StripItemRemoved);
            // 
            // toolStripOverflow
            // 
            this.toolStripOverflow.AllowDrop = true;
            resources.ApplyResources(this.toolStripOverflow, "toolStripOverflow");
            this.toolStripOverflow.BackColor = System.Drawing.SystemColors.Window;
            this.toolStripOverflow.CanOverflow = false;
            this.toolStripOverflow.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripOverflow.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripOverflow.Name = "toolStripOverflow";
            this.toolStripOverflow.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(this.StripItemAdded);
            this.toolStripOverflow.ItemRemoved += new System.Windows.Forms.ToolStripItemEventHandler(this.StripItemRemoved);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.splitNavigator);
            this.Name = "BrowserSpine";
            this.splitNavigator.Panel1.ResumeLayout(false);
            this.splitNavigator.Panel2.ResumeLayout(false);
            this.splitNavigator.ResumeLayout(false);
            this.stripHeader.ResumeLayout(false);
            this.stripHeader.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private OSIsoft.AF.UI.AFSplitContainer splitNavigator;
        private AFExplorer.HeaderStrip stripHeader;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private AFExplorer.StackStrip stripNavigator;
        private System.Windows.Forms.Panel browserPanel;
        private AFExplorer.GradientToolStrip toolStripOverflow;
    }

}
