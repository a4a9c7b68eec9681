using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI;

namespace PIAFBuilder
{
	public partial class StringListDialog : AFFormBase
	{

		// Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			try
			{
				if ((disposing && components != null))
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		// Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StringListDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.afListView = new OSIsoft.AF.UI.AFListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.CopyInfoBtn = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			//
			// btnOK
			//
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// afListView
			//
			this.afListView.AllowDrop = false;
			this.afListView.AllowSorting = false;
			resources.ApplyResources(this.afListView, "afListView");
			this.afListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1});
			this.afListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.afListView.HideSelection = false;
			this.afListView.LabelEdit = false;
			this.afListView.MultiSelect = false;
			this.afListView.Name = "afListView";
			this.afListView.ReadOnly = true;
			this.afListView.ShowGroups = false;
			this.afListView.ShowItemToolTips = true;
			this.afListView.UseCompatibleStateImageBehavior = false;
			this.afListView.View = System.Windows.Forms.View.Details;
			this.afListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.afListView_ItemSelectionChanged);
			//
			// columnHeader1
			//
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			//
			// CopyInfoBtn
			//
			resources.ApplyResources(this.CopyInfoBtn, "CopyInfoBtn");
			this.CopyInfoBtn.Name = "CopyInfoBtn";
			this.toolTip1.SetToolTip(this.CopyInfoBtn, resources.GetString("CopyInfoBtn.ToolTip"));
			this.CopyInfoBtn.UseVisualStyleBackColor = true;
			this.CopyInfoBtn.Click += new System.EventHandler(this.CopyInfoBtn_Click);
			//
			// StringListDialog
			//
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.Controls.Add(this.CopyInfoBtn);
			this.Controls.Add(this.afListView);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StringListDialog";
			this.RestoreLocation = true;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private Button btnOK;
		private AFListView afListView;
		private ColumnHeader columnHeader1;
		private Button CopyInfoBtn;
		private ToolTip toolTip1;
	}
}
