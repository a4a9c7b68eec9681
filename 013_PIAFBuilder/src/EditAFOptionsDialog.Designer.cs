namespace PIAFBuilder
{
    partial class EditAFOptionsDialog
    {
        /// <summary>
        /// <see cref="Form.Dispose(Boolean)">
        /// <see cref="Form.Dispose(Boolean)"/>
        /// </see>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditAFOptionsDialog));
            this.editOptionsOkBtn = new System.Windows.Forms.Button();
            this.editOptionsCancelBtn = new System.Windows.Forms.Button();
            this.editModeComboBox = new System.Windows.Forms.ComboBox();
            this.editModeLabel = new System.Windows.Forms.Label();
            this.AutomaticallyCreateCategoriesCheckBox = new System.Windows.Forms.CheckBox();
            this.EditOrCreatePITagsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // editOptionsOkBtn
            // 
            resources.ApplyResources(this.editOptionsOkBtn, "editOptionsOkBtn");
            this.editOptionsOkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.editOptionsOkBtn.Name = "editOptionsOkBtn";
            this.editOptionsOkBtn.UseVisualStyleBackColor = true;
            // 
            // editOptionsCancelBtn
            // 
            resources.ApplyResources(this.editOptionsCancelBtn, "editOptionsCancelBtn");
            this.editOptionsCancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.editOptionsCancelBtn.Name = "editOptionsCancelBtn";
            this.editOptionsCancelBtn.UseVisualStyleBackColor = true;
            // 
            // editModeComboBox
            // 
            resources.ApplyResources(this.editModeComboBox, "editModeComboBox");
            this.editModeComboBox.FormattingEnabled = true;
            this.editModeComboBox.Name = "editModeComboBox";
            // 
            // editModeLabel
            // 
            resources.ApplyResources(this.editModeLabel, "editModeLabel");
            this.editModeLabel.Name = "editModeLabel";
            // 
            // AutomaticallyCreateCategoriesCheckBox
            // 
            resources.ApplyResources(this.AutomaticallyCreateCategoriesCheckBox, "AutomaticallyCreateCategoriesCheckBox");
            this.AutomaticallyCreateCategoriesCheckBox.Name = "AutomaticallyCreateCategoriesCheckBox";
            this.AutomaticallyCreateCategoriesCheckBox.UseVisualStyleBackColor = true;
            // 
            // EditOrCreatePITagsCheckBox
            // 
            resources.ApplyResources(this.EditOrCreatePITagsCheckBox, "EditOrCreatePITagsCheckBox");
            this.EditOrCreatePITagsCheckBox.Name = "EditOrCreatePITagsCheckBox";
            this.EditOrCreatePITagsCheckBox.UseVisualStyleBackColor = true;
            // 
            // EditAFOptionsDialog
            // 
            this.AcceptButton = this.editOptionsOkBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.editOptionsCancelBtn;
            this.Controls.Add(this.AutomaticallyCreateCategoriesCheckBox);
            this.Controls.Add(this.EditOrCreatePITagsCheckBox);
            this.Controls.Add(this.editOptionsCancelBtn);
            this.Controls.Add(this.editOptionsOkBtn);
            this.Controls.Add(this.editModeLabel);
            this.Controls.Add(this.editModeComboBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditAFOptionsDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button editOptionsOkBtn;
        private System.Windows.Forms.Button editOptionsCancelBtn;
        private System.Windows.Forms.ComboBox editModeComboBox;
        private System.Windows.Forms.Label editModeLabel;
        private System.Windows.Forms.CheckBox AutomaticallyCreateCategoriesCheckBox;
        private System.Windows.Forms.CheckBox EditOrCreatePITagsCheckBox;
    }
}
