using System;
using System.Windows.Forms;


namespace AFExplorer
{
    public partial class frmAbout : OSIsoft.AF.UI.AFFormBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label txtAFExplorerVersion;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label txtCompany;
        private System.Windows.Forms.Label txtCopyright;
        private System.Windows.Forms.Label txtPIAFVersion;
        private OSIsoft.AF.UI.AFListView lvPlugIns;
        private System.Windows.Forms.ColumnHeader colPlugIn;
        private System.Windows.Forms.ColumnHeader colFileVersion;
        private System.Windows.Forms.ColumnHeader colAssemblyVersion;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ColumnHeader colInitTime;
        private System.Windows.Forms.ColumnHeader colDatabaseTime;
        private System.Windows.Forms.Label txtAFServerVersion;
        private System.Windows.Forms.ColumnHeader colNetVersion;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFExplorer.frmAbout));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtAFExplorerVersion = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.txtPIAFVersion = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.Label();
            this.txtCopyright = new System.Windows.Forms.Label();
            this.lvPlugIns = new OSIsoft.AF.UI.AFListView();
            this.colPlugIn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colFileVersion = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colAssemblyVersion = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colNetVersion = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colInitTime = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colDatabaseTime = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.txtAFServerVersion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.Name = "btnOK";
            // 
            // txtAFExplorerVersion
            // 
            resources.ApplyResources(this.txtAFExplorerVersion, "txtAFExplorerVersion");
            this.txtAFExplorerVersion.Name = "txtAFExplorerVersion";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Name = "panel3";
            // 
            // txtPIAFVersion
            // 
            resources.ApplyResources(this.txtPIAFVersion, "txtPIAFVersion");
            this.txtPIAFVersion.Name = "txtPIAFVersion";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtCompany
            // 
            resources.ApplyResources(this.txtCompany, "txtCompany");
            this.txtCompany.Name = "txtCompany";
            // 
            // txtCopyright
            // 
            resources.ApplyResources(this.txtCopyright, "txtCopyright");
            this.txtCopyright.Name = "txtCopyright";
            // 
            // lvPlugIns
            // 
            resources.ApplyResources(this.lvPlugIns, "lvPlugIns");
            this.lvPlugIns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colPlugIn,
            this.colFileVersion,
            this.colAssemblyVersion,
            this.colNetVersion,
            this.colInitTime,
            this.colDatabaseTime});
            this.lvPlugIns.DetermineMinimumTextWidth = false;
            this.lvPlugIns.HideSelection = false;
            this.lvPlugIns.MultiSelect = false;
            this.lvPlugIns.Name = "lvPlugIns";
            this.lvPlugIns.ShowItemToolTips = true;
            this.lvPlugIns.UseCompatibleStateImageBehavior = false;
            this.lvPlugIns.View = System.Windows.Forms.View.Details;
            // 
            // colPlugIn
            // 
            resources.ApplyResources(this.colPlugIn, "colPlugIn");
            // 
            // colFileVersion
            // 
            resources.ApplyResources(this.colFileVersion, "colFileVersion");
            // 
            // colAssemblyVersion
            // 
            resources.ApplyResources(this.colAssemblyVersion, "colAssemblyVersion");
            // 
            // colNetVersion
            // 
            resources.ApplyResources(this.colNetVersion, "colNetVersion");
            // 
            // colInitTime
            // 
            resources.ApplyResources(this.colInitTime, "colInitTime");
            // 
            // colDatabaseTime
            // 
            resources.ApplyResources(this.colDatabaseTime, "colDatabaseTime");
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // txtAFServerVersion
            // 
            resources.ApplyResources(this.txtAFServerVersion, "txtAFServerVersion");
            this.txtAFServerVersion.Name = "txtAFServerVersion";
            // 
            // frmAbout
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnOK;
            this.CausesValidation = false;
            this.Controls.Add(this.txtAFServerVersion);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.lvPlugIns);
            this.Controls.Add(this.txtCopyright);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.txtAFExplorerVersion);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.txtPIAFVersion);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.frmAbout_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
