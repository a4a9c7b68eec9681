/*
 * Modal prompt for a function view whose name already exists. SetParams fills the message and
 * resets the choice. Skip and Overwrite record their choice and close with OK; Stop closes with
 * Cancel and leaves the stop value. GetResult returns the choice as flags, adding apply-to-all
 * only to skip or overwrite.
 */
using System;
using System.Windows.Forms;

namespace pifunctiontool
{
	/// <summary>
	/// Asks what to do with a function view that already exists.
	/// </summary>
	public class FormDuplicateName : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each choice is a separate bit, so APPLY_TO_ALL can be OR-ed onto a choice.
		/// </summary>
		private const int		SKIP = 1;
		private const int		OVERWRITE = 2;
		private const int		STOP = 4;
		private const int		APPLY_TO_ALL = 8;
		private System.Windows.Forms.Label		m_lblMessage;
		private System.Windows.Forms.CheckBox	m_chkApplyToAll;
		private System.Windows.Forms.Button		m_btnSkip;
		private System.Windows.Forms.Button		m_btnOverwrite;
		private System.Windows.Forms.Button		m_btnStop;
		private int				m_iResult;

		public FormDuplicateName()
		{
			// Stop is the default, so closing the form without a choice reads as stop.
			m_iResult = STOP;
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_lblMessage = new System.Windows.Forms.Label();
			this.m_chkApplyToAll = new System.Windows.Forms.CheckBox();
			this.m_btnSkip = new System.Windows.Forms.Button();
			this.m_btnOverwrite = new System.Windows.Forms.Button();
			this.m_btnStop = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_lblMessage
			// 
			this.m_lblMessage.Location = new System.Drawing.Point(8, 8);
			this.m_lblMessage.Name = "m_lblMessage";
			this.m_lblMessage.Size = new System.Drawing.Size(336, 48);
			// 
			// m_chkApplyToAll
			// 
			this.m_chkApplyToAll.Location = new System.Drawing.Point(8, 56);
			this.m_chkApplyToAll.Name = "m_chkApplyToAll";
			this.m_chkApplyToAll.Size = new System.Drawing.Size(336, 20);
			this.m_chkApplyToAll.TabIndex = 3;
			this.m_chkApplyToAll.Text = "Do the same for all remaining duplicate names";
			// 
			// m_btnSkip
			// 
			this.m_btnSkip.Location = new System.Drawing.Point(88, 84);
			this.m_btnSkip.Name = "m_btnSkip";
			this.m_btnSkip.Size = new System.Drawing.Size(80, 24);
			this.m_btnSkip.TabIndex = 0;
			this.m_btnSkip.Text = "Skip";
			this.m_btnSkip.Click += new System.EventHandler(this.m_btnSkip_Click);
			// 
			// m_btnOverwrite
			// 
			this.m_btnOverwrite.Location = new System.Drawing.Point(176, 84);
			this.m_btnOverwrite.Name = "m_btnOverwrite";
			this.m_btnOverwrite.Size = new System.Drawing.Size(80, 24);
			this.m_btnOverwrite.TabIndex = 1;
			this.m_btnOverwrite.Text = "Overwrite";
			this.m_btnOverwrite.Click += new System.EventHandler(this.m_btnOverwrite_Click);
			// 
			// m_btnStop
			// 
			this.m_btnStop.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnStop.Location = new System.Drawing.Point(264, 84);
			this.m_btnStop.Name = "m_btnStop";
			this.m_btnStop.Size = new System.Drawing.Size(80, 24);
			this.m_btnStop.TabIndex = 2;
			this.m_btnStop.Text = "Stop";
			// 
			// FormDuplicateName
			// 
			this.CancelButton = this.m_btnStop;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 116);
			this.Controls.Add(this.m_lblMessage);
			this.Controls.Add(this.m_chkApplyToAll);
			this.Controls.Add(this.m_btnSkip);
			this.Controls.Add(this.m_btnOverwrite);
			this.Controls.Add(this.m_btnStop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Name = "FormDuplicateName";
			this.Text = "Duplicate Function View";
			this.ResumeLayout(false);
		}
		#endregion

		// shows the function whose view name already exists
		public void SetParams(string strName, string strResult, string strArguments)
		{
			m_lblMessage.Text = "A function view named " + strName + " already exists.\n" +
				"Function: " + strResult + " " + strName + "(" + strArguments + ")";
			m_chkApplyToAll.Checked = false;
			// Resetting here lets one form be reused for each duplicate without carrying over the
			// last answer.
			m_iResult = STOP;
		}

		// bit set: 1 skip, 2 overwrite, 4 stop, 8 apply to all remaining
		public int GetResult()
		{
			// Overwrite with the box checked gives 2 | 8 = 10; Stop with the box checked still
			// gives 4.
			if(m_iResult != STOP && m_chkApplyToAll.Checked)
				return m_iResult | APPLY_TO_ALL;
			return m_iResult;
		}

		private void m_btnSkip_Click(object sender, System.EventArgs e)
		{
			m_iResult = SKIP;
			// Setting DialogResult closes the modal form.
			DialogResult = DialogResult.OK;
		}

		private void m_btnOverwrite_Click(object sender, System.EventArgs e)
		{
			m_iResult = OVERWRITE;
			DialogResult = DialogResult.OK;
		}
	}
}
