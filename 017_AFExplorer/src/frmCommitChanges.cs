/*
 * Modal prompt whose buttons close it with Yes (check in), No, Abort (undo) or Cancel as the
 * DialogResult, for the caller to act on. On load, it applies the dialog font, rescales, and
 * centers the four buttons in one row. If the Cancel button still runs past the client area, the
 * form is widened and the row is centered again. The first tab-stop control is found before these
 * changes and receives focus afterward.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using OSIsoft.AF.UI;

namespace AFExplorer
{
    public class frmCommitChanges : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCheckIn;
        private System.Windows.Forms.Button btnNo;
        private System.Windows.Forms.Button btnUndo;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtMessage;

        public frmCommitChanges()
        {
            InitializeComponent();
        }

        protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "CheckingWorkInAndOut.htm");
            hevent.Handled = true;
        }

        /// <summary>
        /// Walks the tab order from the start and skips controls that have TabStop false. Returns
        /// null when there is none, or the last control reached if the walk throws.
        /// </summary>
        private Control GetFirstTabbedControl()
        {
            Control ctrlTab = null;
            try
            {
                ctrlTab = GetNextControl(null, true);
                while (ctrlTab != null && !ctrlTab.TabStop)
                {
                    ctrlTab = GetNextControl(ctrlTab, true);
                }
            }
            catch (Exception) {}

            return ctrlTab;
        }

        private void SetFocus(Control control)
        {
            try
            {
                if (control != null)
                {
                    control.Focus();
                }
            }
            catch (Exception) {}
        }

        protected override void OnLoad(EventArgs e) 
        {
            // Taken before the font and layout change, so focus lands on the first tab stop once
            // loading ends.
            Control originalControlWithFocus = GetFirstTabbedControl();

            try
            {
                if (!DesignMode)
                {
                    Font = OSIsoft.AF.UI.DrawingHelper.GetDialogFont(Font);
                }

                // Runs after the font swap, so control sizes rescale to the new font.
                PerformAutoScale();

                base.OnLoad(e);

                Control[] controls = new Control[] {btnCheckIn, btnNo, btnUndo, btnCancel};
                OSIsoft.AF.UI.DrawingHelper.CenterAndLayout(controls, ClientSize.Width, false);
                
                if (btnCancel.Right > ClientSize.Width)
                {
                    // For example, Right 410 with a client width of 400 widens the form by 12,
                    // which includes a 2-pixel margin, and then the buttons are centered again.
                    int dWidth = btnCancel.Right - ClientSize.Width + 2;
                    Width = Width + dWidth;
                    OSIsoft.AF.UI.DrawingHelper.CenterAndLayout(controls, ClientSize.Width, false);
                }
            }
            finally
            {
                // In finally, so focus is restored even if the layout throws.
                if (originalControlWithFocus != null)
                {
                    SetFocus(originalControlWithFocus);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFExplorer.frmCommitChanges));
            this.btnCheckIn = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnUndo = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnCheckIn
            // 
            resources.ApplyResources(this.btnCheckIn, "btnCheckIn");
            this.btnCheckIn.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnCheckIn.Name = "btnCheckIn";
            this.btnCheckIn.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            resources.ApplyResources(this.btnNo, "btnNo");
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Name = "btnNo";
            this.btnNo.UseVisualStyleBackColor = true;
            // 
            // btnUndo
            // 
            resources.ApplyResources(this.btnUndo, "btnUndo");
            this.btnUndo.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.btnUndo.Name = "btnUndo";
            this.btnUndo.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // txtMessage
            // 
            resources.ApplyResources(this.txtMessage, "txtMessage");
            this.txtMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            // 
            // frmCommitChanges
            // 
            this.AcceptButton = this.btnCheckIn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnUndo);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnCheckIn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCommitChanges";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
