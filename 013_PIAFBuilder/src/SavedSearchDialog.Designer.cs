using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.UI;

namespace PIAFBuilder
{
	public partial class SavedSearchDialog : AFFormBase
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SavedSearchDialog));
			this.searchesViewControl = new OSIsoft.AF.UI.AFViewControl();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.searchListLabel = new System.Windows.Forms.Label();
			this.searchResultLabel = new System.Windows.Forms.Label();
			this.searchResultsViewControl = new OSIsoft.AF.UI.AFViewControl();
			this.executeSearchBtn = new System.Windows.Forms.Button();
			this.refreshSearchesBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// searchesViewControl
			//
			resources.ApplyResources(this.searchesViewControl, "searchesViewControl");
			this.searchesViewControl.BackColor = System.Drawing.Color.Transparent;
			this.searchesViewControl.DisplayPathLabel = false;
			this.searchesViewControl.HelpContext = 0L;
			this.searchesViewControl.MultiSelect = false;
			this.searchesViewControl.Name = "searchesViewControl";
			this.searchesViewControl.ReadOnly = true;
			this.searchesViewControl.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.searchesViewControl_ItemSelected);
			//
			// btnOK
			//
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.CausesValidation = false;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			//
			// btnCancel
			//
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			// searchListLabel
			//
			resources.ApplyResources(this.searchListLabel, "searchListLabel");
			this.searchListLabel.Name = "searchListLabel";
			//
			// searchResultLabel
			//
			resources.ApplyResources(this.searchResultLabel, "searchResultLabel");
			this.searchResultLabel.Name = "searchResultLabel";
			//
			// searchResultsViewControl
			//
			resources.ApplyResources(this.searchResultsViewControl, "searchResultsViewControl");
			this.searchResultsViewControl.BackColor = System.Drawing.Color.Transparent;
			this.searchResultsViewControl.DisplayPathLabel = false;
			this.searchResultsViewControl.HelpContext = 0L;
			this.searchResultsViewControl.Name = "searchResultsViewControl";
			this.searchResultsViewControl.ReadOnly = true;
			//
			// executeSearchBtn
			//
			resources.ApplyResources(this.executeSearchBtn, "executeSearchBtn");
			this.executeSearchBtn.Name = "executeSearchBtn";
			this.executeSearchBtn.UseVisualStyleBackColor = true;
			this.executeSearchBtn.Click += new System.EventHandler(this.executeSearchBtn_Click);
			//
			// refreshSearchesBtn
			//
			resources.ApplyResources(this.refreshSearchesBtn, "refreshSearchesBtn");
			this.refreshSearchesBtn.Name = "refreshSearchesBtn";
			this.refreshSearchesBtn.UseVisualStyleBackColor = true;
			this.refreshSearchesBtn.Click += new System.EventHandler(this.refreshSearchesBtn_Click);
			//
			// SavedSearchDialog
			//
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.refreshSearchesBtn);
			this.Controls.Add(this.executeSearchBtn);
			this.Controls.Add(this.searchResultsViewControl);
			this.Controls.Add(this.searchResultLabel);
			this.Controls.Add(this.searchListLabel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.searchesViewControl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SavedSearchDialog";
			this.RestoreLocation = true;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private AFViewControl searchesViewControl;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label searchListLabel;
		private System.Windows.Forms.Label searchResultLabel;
		private AFViewControl searchResultsViewControl;
		private System.Windows.Forms.Button executeSearchBtn;
		private System.Windows.Forms.Button refreshSearchesBtn;
	}
}
