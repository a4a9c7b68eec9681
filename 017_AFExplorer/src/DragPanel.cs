/*
 * Hosts plug-in palettes in one panel, with a header strip (close button, dropdown and title
 * label) above a read-only info box and a content area. Choosing a dropdown entry whose Tag is an
 * AFPalettePlugIn first hides every plug-in's control and unchecks its palette and main-menu
 * items. It then checks, notifies and shows the chosen plug-in, and copies its caption, image and
 * InfoText into the header and info box. Showing the panel again re-notifies the checked plug-in,
 * and the close button defers to the hosting frmAFExplorer.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF.UI.AFExplorer;

namespace AFExplorer
{
    /// <summary>
    /// A palette panel with a header strip, an information box and a content area.
    /// </summary>
    internal class DragPanel : UserControl
    {
        /// <summary>
        /// Owns ilSmallImages, so Dispose releases it together with the control.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList ilSmallImages;
        private System.Windows.Forms.ToolStripPanel BottomToolStripPanel;
        private System.Windows.Forms.ToolStripPanel TopToolStripPanel;
        private System.Windows.Forms.ToolStripPanel RightToolStripPanel;
        private System.Windows.Forms.ToolStripPanel LeftToolStripPanel;
        private System.Windows.Forms.ToolStripContentPanel ContentPanel;
        private HeaderStrip stripPalette;
        private System.Windows.Forms.ToolStripDropDownButton dropdownPalette;
        private System.Windows.Forms.TextBox txtInfo;
        private System.Windows.Forms.ToolStripLabel labelPalette;
        private System.Windows.Forms.ToolStripButton btnClosePalette;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem toolStripItemShowInfo;
        private System.Windows.Forms.Panel palettePanel;

        /// <summary>
        /// Initializes a new instance of the DragPanel class.
        /// </summary>
        public DragPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the information text box is visible.
        /// </summary>
        public bool ShowInfoBox
        {
            get 
            { 
                return txtInfo.Visible; 
            }
            set
            {
                txtInfo.Visible = value;
                // Re-runs layout so the docked siblings take up or give back the info box's space.
                PerformLayout();
            }
        }

        /// <summary>
        /// Handles the OnVisibleChanged event.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Runs every time the panel becomes visible, so the checked plug-in gets OnSelected
            // again with the current form; unchecked items and items without a plug-in Tag are
            // skipped.
            if (Visible)
            {
                foreach (ToolStripItem tsi in dropdownPalette.DropDownItems)
                {
                    ToolStripMenuItem tsmi = tsi as ToolStripMenuItem;
                    AFPalettePlugIn p2 = tsi.Tag as AFPalettePlugIn;
                    if (p2 != null && tsmi != null && tsmi.Checked)
                       p2.OnSelected(this.FindForm(), EventArgs.Empty);
                }
            }
        }


        private void dropdownPalette_DropDownOpening(object sender, EventArgs e)
        {
            // The box can also be toggled through ShowInfoBox, so the check mark is read back from
            // it just before the menu opens.
            toolStripItemShowInfo.Checked = txtInfo.Visible;
        }

        private void toolStripItemShowInfo_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked by the time Click fires, so the new state
            // is applied as it stands.
            ShowInfoBox = ((ToolStripMenuItem)sender).Checked;
        }
        

        private void btnClosePalette_Click(object sender, EventArgs e)
        {
            var f = this.FindForm() as frmAFExplorer;
            // Outside a frmAFExplorer the button does nothing.
            if (f != null)
                f.ShowPaletteAndChangeSetting(false);
        }

        private void dropdownPalette_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem tsmi = e.ClickedItem as ToolStripMenuItem;
            // Clicks on the separator or the info-box item carry no plug-in Tag and fall through
            // untouched.
            if (tsmi != null && tsmi.Tag is AFPalettePlugIn)
            {
                // Everything is cleared first so that, once the chosen plug-in is checked below,
                // only its items stay checked and only its control stays visible.
                foreach (ToolStripItem tsi in dropdownPalette.DropDownItems)
                {
                    AFPalettePlugIn p = tsi.Tag as AFPalettePlugIn;
                    if (p != null)
                    {
                        p.PaletteControl.Visible = false;
                        ToolStripMenuItem tsmi2 = p.PaletteItem as ToolStripMenuItem;
                        if (tsmi2 != null)
                            tsmi2.Checked = false;
                        ToolStripMenuItem tsmi3 = p.MainMenuItem as ToolStripMenuItem;
                        if (tsmi3 != null)
                            tsmi3.Checked = false;
                    }
                }

                AFPalettePlugIn p2 = tsmi.Tag as AFPalettePlugIn;
                {
                    ToolStripMenuItem tsmi2 = p2.PaletteItem as ToolStripMenuItem;
                    if (tsmi2 != null)
                        tsmi2.Checked = true;
                    ToolStripMenuItem tsmi3 = p2.MainMenuItem as ToolStripMenuItem;
                    if (tsmi3 != null)
                        tsmi3.Checked = true;
                    p2.OnSelected(this.FindForm(), EventArgs.Empty);

                    if (labelPalette != null)
                    {
                        labelPalette.Text = tsmi.Text;
                        labelPalette.Image = tsmi.Image;

                        txtInfo.Text = p2.InfoText;


                        p2.PaletteControl.BringToFront();
                        p2.PaletteControl.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of Controls.Add sets the z-order, which decides the order in which
        /// palettePanel, txtInfo and stripPalette claim space when docked; the separator and
        /// info-box item get MergeIndex 99999 so they sort after lower-indexed entries when strips
        /// are merged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DragPanel));
            this.ilSmallImages = new System.Windows.Forms.ImageList(this.components);
            this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.palettePanel = new System.Windows.Forms.Panel();
            this.stripPalette = new HeaderStrip();
            this.btnClosePalette = new System.Windows.Forms.ToolStripButton();
            this.dropdownPalette = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripItemShowInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.labelPalette = new System.Windows.Forms.ToolStripLabel();
            this.stripPalette.SuspendLayout();
            this.SuspendLayout();
            // 
            // ilSmallImages
            // 
            this.ilSmallImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSmallImages.ImageStream")));
            this.ilSmallImages.TransparentColor = System.Drawing.Color.Magenta;
            for (int i = 0; i < 9; i++)
                this.ilSmallImages.Images.SetKeyName(i, "");
            // 
            // BottomToolStripPanel
            // 
            resources.ApplyResources(this.BottomToolStripPanel, "BottomToolStripPanel");
            this.BottomToolStripPanel.Name = "BottomToolStripPanel";
            this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // TopToolStripPanel
            // 
            resources.ApplyResources(this.TopToolStripPanel, "TopToolStripPanel");
            this.TopToolStripPanel.Name = "TopToolStripPanel";
            this.TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // RightToolStripPanel
            // 
            resources.ApplyResources(this.RightToolStripPanel, "RightToolStripPanel");
            this.RightToolStripPanel.Name = "RightToolStripPanel";
            this.RightToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // LeftToolStripPanel
            // 
            resources.ApplyResources(this.LeftToolStripPanel, "LeftToolStripPanel");
            this.LeftToolStripPanel.Name = "LeftToolStripPanel";
            this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // ContentPanel
            // 
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // txtInfo
            // 
            this.txtInfo.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.txtInfo, "txtInfo");
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.TabStop = false;
            // 
            // palettePanel
            // 
            this.palettePanel.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.palettePanel, "palettePanel");
            this.palettePanel.Name = "palettePanel";
            // 
            // stripPalette
            // 
            resources.ApplyResources(this.stripPalette, "stripPalette");
            this.stripPalette.CanOverflow = false;
            this.stripPalette.ForeColor = System.Drawing.Color.Black;
            this.stripPalette.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.stripPalette.HeaderStyle = AreaHeaderStyle.Small;
            this.stripPalette.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.btnClosePalette,
                this.dropdownPalette,
                this.labelPalette});
            this.stripPalette.Name = "stripPalette";
            // 
            // btnClosePalette
            // 
            this.btnClosePalette.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnClosePalette.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnClosePalette.Image = global::AFExplorer.Properties.Resources.close;
            resources.ApplyResources(this.btnClosePalette, "btnClosePalette");
            this.btnClosePalette.Name = "btnClosePalette";
            this.btnClosePalette.Click += new System.EventHandler(this.btnClosePalette_Click);
            // 
            // dropdownPalette
            // 
            this.dropdownPalette.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.dropdownPalette.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.dropdownPalette.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.toolStripSeparator2,
                this.toolStripItemShowInfo});
            resources.ApplyResources(this.dropdownPalette, "dropdownPalette");
            this.dropdownPalette.MergeIndex = 9999;
            this.dropdownPalette.Name = "dropdownPalette";
            this.dropdownPalette.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.dropdownPalette.DropDownOpening += new System.EventHandler(this.dropdownPalette_DropDownOpening);
            this.dropdownPalette.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.dropdownPalette_DropDownItemClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.MergeIndex = 99999;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripItemShowInfo
            // 
            this.toolStripItemShowInfo.Checked = true;
            this.toolStripItemShowInfo.CheckOnClick = true;
            this.toolStripItemShowInfo.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripItemShowInfo.MergeIndex = 99999;
            this.toolStripItemShowInfo.Name = "toolStripItemShowInfo";
            resources.ApplyResources(this.toolStripItemShowInfo, "toolStripItemShowInfo");
            this.toolStripItemShowInfo.Click += new System.EventHandler(this.toolStripItemShowInfo_Click);
            // 
            // labelPalette
            // 
            this.labelPalette.Name = "labelPalette";
            this.labelPalette.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            resources.ApplyResources(this.labelPalette, "labelPalette");
            // 
            // DragPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.palettePanel);
            this.Controls.Add(this.txtInfo);
            this.Controls.Add(this.stripPalette);
            this.Name = "DragPanel";
            this.stripPalette.ResumeLayout(false);
            this.stripPalette.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
