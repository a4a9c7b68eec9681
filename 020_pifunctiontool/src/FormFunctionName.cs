/*
 * Modal dialog that shows a function's signature and asks for a view name, which starts as the
 * function's name; call SetParams before showing it and GetName after it closes.
 */
using System;
using System.Windows.Forms;

namespace pifunctiontool
{
	/// <summary>
	/// Asks for the name of the function view to create.
	/// </summary>
	public class FormFunctionName : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label		m_lblSignature;
		private System.Windows.Forms.Label		m_lblName;
		private System.Windows.Forms.TextBox	m_txtName;
		private System.Windows.Forms.Button		m_btnOK;
		private System.Windows.Forms.Button		m_btnCancel;

		public FormFunctionName()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_lblSignature = new System.Windows.Forms.Label();
			this.m_lblName = new System.Windows.Forms.Label();
			this.m_txtName = new System.Windows.Forms.TextBox();
			this.m_btnOK = new System.Windows.Forms.Button();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblSignature
			// 
			this.m_lblSignature.Location = new System.Drawing.Point(8, 8);
			this.m_lblSignature.Name = "m_lblSignature";
			this.m_lblSignature.Size = new System.Drawing.Size(336, 32);
			// 
			// m_lblName
			// 
			this.m_lblName.Location = new System.Drawing.Point(8, 48);
			this.m_lblName.Name = "m_lblName";
			this.m_lblName.Size = new System.Drawing.Size(72, 20);
			this.m_lblName.Text = "View name:";
			// 
			// m_txtName
			// 
			this.m_txtName.Location = new System.Drawing.Point(88, 46);
			this.m_txtName.Name = "m_txtName";
			this.m_txtName.Size = new System.Drawing.Size(256, 20);
			this.m_txtName.TabIndex = 0;
			// 
			// m_btnOK
			// 
			this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnOK.Location = new System.Drawing.Point(176, 80);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(80, 24);
			this.m_btnOK.TabIndex = 1;
			this.m_btnOK.Text = "OK";
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(264, 80);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(80, 24);
			this.m_btnCancel.TabIndex = 2;
			this.m_btnCancel.Text = "Cancel";
			// 
			// FormFunctionName
			// 
			this.AcceptButton = this.m_btnOK;
			this.CancelButton = this.m_btnCancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 112);
			this.Controls.Add(this.m_lblSignature);
			this.Controls.Add(this.m_lblName);
			this.Controls.Add(this.m_txtName);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(this.m_btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Name = "FormFunctionName";
			this.Text = "Function View Name";
			this.ResumeLayout(false);
		}
		#endregion

		// shows the function and proposes its name as the view name
		public void SetParams(string strName, string strResult, string strArguments)
		{
			m_lblSignature.Text = "Function: " + strResult + " " + strName + "(" + strArguments + ")";
			m_txtName.Text = strName;
		}

		// the view name, or an empty string when the dialog was canceled
		public string GetName()
		{
			// Only the OK button or the Enter key sets OK, so Escape, Cancel or the title-bar
			// close button all give an empty name.
			if(DialogResult != DialogResult.OK)
				return "";
			return m_txtName.Text;
		}
	}
}
