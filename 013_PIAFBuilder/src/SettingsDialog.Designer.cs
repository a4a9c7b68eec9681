using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using PIAFBuilder;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
    partial class SettingsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Reference to which operations the options dialog is being shown for - import, export, etc.
        /// </summary>
        private BuilderOperation optionType;

        /// <summary>
        /// Reference to the ExportOptions that need to be modified by this form.
        /// </summary>
        private ExportSettings exportOpts;
        /// <summary>
        /// Reference to the ImportOptions that need to be modified by this form.
        /// </summary>
        private ImportSettings importOpts;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.ExportOptionsTabPage = new System.Windows.Forms.TabPage();
            this.ExportOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.AutomaticallyCreateCategoriesCheckBox = new System.Windows.Forms.CheckBox();
            this.EditOrCreatePITagsCheckBox = new System.Windows.Forms.CheckBox();
            this.EditModeLabel = new System.Windows.Forms.Label();
            this.EditModeComboBox = new System.Windows.Forms.ComboBox();
            this.DeleteOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.EnableDeleteCheckBox = new System.Windows.Forms.CheckBox();
            this.ImportOptionsTabPage = new System.Windows.Forms.TabPage();
            this.CellContentOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.ShowSimplifiedConfigStringsCheckBox = new System.Windows.Forms.CheckBox();
            this.AppendUOMsCheckBox = new System.Windows.Forms.CheckBox();
            this.ShadeNACellsCheckBox = new System.Windows.Forms.CheckBox();
            this.ColumnOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.AutoExpandColumnsCheckBox = new System.Windows.Forms.CheckBox();
            this.AlwaysPromptForColumnsCheckBox = new System.Windows.Forms.CheckBox();
            this.WorksheetOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.ClearEntireWorksheetRadioButton = new System.Windows.Forms.RadioButton();
            this.ClearToEmptyCellBoundaryRadioButton = new System.Windows.Forms.RadioButton();
            this.OverwriteAddEmptyCellBoundaryRadioButton = new System.Windows.Forms.RadioButton();
            this.ClearWorksheetLabel = new System.Windows.Forms.Label();
            this.PromptToOverwriteCheckBox = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.ExportOptionsTabPage.SuspendLayout();
            this.ExportOptionsGroupBox.SuspendLayout();
            this.DeleteOptionsGroupBox.SuspendLayout();
            this.ImportOptionsTabPage.SuspendLayout();
            this.CellContentOptionsGroupBox.SuspendLayout();
            this.ColumnOptionsGroupBox.SuspendLayout();
            this.WorksheetOptionsGroupBox.SuspendLayout();
            this.SuspendLayout();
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
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.ExportOptionsTabPage);
            this.tabControl1.Controls.Add(this.ImportOptionsTabPage);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // ExportOptionsTabPage
            // 
            this.ExportOptionsTabPage.Controls.Add(this.ExportOptionsGroupBox);
            this.ExportOptionsTabPage.Controls.Add(this.DeleteOptionsGroupBox);
            resources.ApplyResources(this.ExportOptionsTabPage, "ExportOptionsTabPage");
            this.ExportOptionsTabPage.Name = "ExportOptionsTabPage";
            this.ExportOptionsTabPage.UseVisualStyleBackColor = true;
            // 
            // ExportOptionsGroupBox
            // 
            resources.ApplyResources(this.ExportOptionsGroupBox, "ExportOptionsGroupBox");
            this.ExportOptionsGroupBox.Controls.Add(this.AutomaticallyCreateCategoriesCheckBox);
            this.ExportOptionsGroupBox.Controls.Add(this.EditOrCreatePITagsCheckBox);
            this.ExportOptionsGroupBox.Controls.Add(this.EditModeLabel);
            this.ExportOptionsGroupBox.Controls.Add(this.EditModeComboBox);
            this.ExportOptionsGroupBox.Name = "ExportOptionsGroupBox";
            this.ExportOptionsGroupBox.TabStop = false;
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
            // EditModeLabel
            // 
            resources.ApplyResources(this.EditModeLabel, "EditModeLabel");
            this.EditModeLabel.Name = "EditModeLabel";
            // 
            // EditModeComboBox
            // 
            resources.ApplyResources(this.EditModeComboBox, "EditModeComboBox");
            this.EditModeComboBox.FormattingEnabled = true;
            this.EditModeComboBox.Name = "EditModeComboBox";
            // 
            // DeleteOptionsGroupBox
            // 
            resources.ApplyResources(this.DeleteOptionsGroupBox, "DeleteOptionsGroupBox");
            this.DeleteOptionsGroupBox.Controls.Add(this.EnableDeleteCheckBox);
            this.DeleteOptionsGroupBox.Name = "DeleteOptionsGroupBox";
            this.DeleteOptionsGroupBox.TabStop = false;
            // 
            // EnableDeleteCheckBox
            // 
            resources.ApplyResources(this.EnableDeleteCheckBox, "EnableDeleteCheckBox");
            this.EnableDeleteCheckBox.Name = "EnableDeleteCheckBox";
            this.EnableDeleteCheckBox.UseVisualStyleBackColor = true;
            // 
            // ImportOptionsTabPage
            // 
            this.ImportOptionsTabPage.Controls.Add(this.CellContentOptionsGroupBox);
            this.ImportOptionsTabPage.Controls.Add(this.ColumnOptionsGroupBox);
            this.ImportOptionsTabPage.Controls.Add(this.WorksheetOptionsGroupBox);
            resources.ApplyResources(this.ImportOptionsTabPage, "ImportOptionsTabPage");
            this.ImportOptionsTabPage.Name = "ImportOptionsTabPage";
            this.ImportOptionsTabPage.UseVisualStyleBackColor = true;
            // 
            // CellContentOptionsGroupBox
            // 
            resources.ApplyResources(this.CellContentOptionsGroupBox, "CellContentOptionsGroupBox");
            this.CellContentOptionsGroupBox.Controls.Add(this.ShowSimplifiedConfigStringsCheckBox);
            this.CellContentOptionsGroupBox.Controls.Add(this.AppendUOMsCheckBox);
            this.CellContentOptionsGroupBox.Controls.Add(this.ShadeNACellsCheckBox);
            this.CellContentOptionsGroupBox.Name = "CellContentOptionsGroupBox";
            this.CellContentOptionsGroupBox.TabStop = false;
            // 
            // ShowSimplifiedConfigStringsCheckBox
            // 
            resources.ApplyResources(this.ShowSimplifiedConfigStringsCheckBox, "ShowSimplifiedConfigStringsCheckBox");
            this.ShowSimplifiedConfigStringsCheckBox.Name = "ShowSimplifiedConfigStringsCheckBox";
            this.ShowSimplifiedConfigStringsCheckBox.UseVisualStyleBackColor = true;
            // 
            // AppendUOMsCheckBox
            // 
            resources.ApplyResources(this.AppendUOMsCheckBox, "AppendUOMsCheckBox");
            this.AppendUOMsCheckBox.Name = "AppendUOMsCheckBox";
            this.AppendUOMsCheckBox.UseVisualStyleBackColor = true;
            // 
            // ShadeNACellsCheckBox
            // 
            resources.ApplyResources(this.ShadeNACellsCheckBox, "ShadeNACellsCheckBox");
            this.ShadeNACellsCheckBox.Name = "ShadeNACellsCheckBox";
            this.ShadeNACellsCheckBox.UseVisualStyleBackColor = true;
            // 
            // ColumnOptionsGroupBox
            // 
            resources.ApplyResources(this.ColumnOptionsGroupBox, "ColumnOptionsGroupBox");
            this.ColumnOptionsGroupBox.Controls.Add(this.AutoExpandColumnsCheckBox);
            this.ColumnOptionsGroupBox.Controls.Add(this.AlwaysPromptForColumnsCheckBox);
            this.ColumnOptionsGroupBox.Name = "ColumnOptionsGroupBox";
            this.ColumnOptionsGroupBox.TabStop = false;
            // 
            // AutoExpandColumnsCheckBox
            // 
            resources.ApplyResources(this.AutoExpandColumnsCheckBox, "AutoExpandColumnsCheckBox");
            this.AutoExpandColumnsCheckBox.Name = "AutoExpandColumnsCheckBox";
            this.AutoExpandColumnsCheckBox.UseVisualStyleBackColor = true;
            // 
            // AlwaysPromptForColumnsCheckBox
            // 
            resources.ApplyResources(this.AlwaysPromptForColumnsCheckBox, "AlwaysPromptForColumnsCheckBox");
            this.AlwaysPromptForColumnsCheckBox.Name = "AlwaysPromptForColumnsCheckBox";
            this.AlwaysPromptForColumnsCheckBox.UseVisualStyleBackColor = true;
            // 
            // WorksheetOptionsGroupBox
            // 
            resources.ApplyResources(this.WorksheetOptionsGroupBox, "WorksheetOptionsGroupBox");
            this.WorksheetOptionsGroupBox.Controls.Add(this.ClearEntireWorksheetRadioButton);
            this.WorksheetOptionsGroupBox.Controls.Add(this.ClearToEmptyCellBoundaryRadioButton);
            this.WorksheetOptionsGroupBox.Controls.Add(this.OverwriteAddEmptyCellBoundaryRadioButton);
            this.WorksheetOptionsGroupBox.Controls.Add(this.ClearWorksheetLabel);
            this.WorksheetOptionsGroupBox.Controls.Add(this.PromptToOverwriteCheckBox);
            this.WorksheetOptionsGroupBox.Name = "WorksheetOptionsGroupBox";
            this.WorksheetOptionsGroupBox.TabStop = false;
            // 
            // ClearEntireWorksheetRadioButton
            // 
            resources.ApplyResources(this.ClearEntireWorksheetRadioButton, "ClearEntireWorksheetRadioButton");
            this.ClearEntireWorksheetRadioButton.Name = "ClearEntireWorksheetRadioButton";
            this.ClearEntireWorksheetRadioButton.TabStop = true;
            this.ClearEntireWorksheetRadioButton.UseVisualStyleBackColor = true;
            // 
            // ClearToEmptyCellBoundaryRadioButton
            // 
            resources.ApplyResources(this.ClearToEmptyCellBoundaryRadioButton, "ClearToEmptyCellBoundaryRadioButton");
            this.ClearToEmptyCellBoundaryRadioButton.Name = "ClearToEmptyCellBoundaryRadioButton";
            this.ClearToEmptyCellBoundaryRadioButton.TabStop = true;
            this.ClearToEmptyCellBoundaryRadioButton.UseVisualStyleBackColor = true;
            // 
            // OverwriteAddEmptyCellBoundaryRadioButton
            // 
            resources.ApplyResources(this.OverwriteAddEmptyCellBoundaryRadioButton, "OverwriteAddEmptyCellBoundaryRadioButton");
            this.OverwriteAddEmptyCellBoundaryRadioButton.Name = "OverwriteAddEmptyCellBoundaryRadioButton";
            this.OverwriteAddEmptyCellBoundaryRadioButton.TabStop = true;
            this.OverwriteAddEmptyCellBoundaryRadioButton.UseVisualStyleBackColor = true;
            // 
            // ClearWorksheetLabel
            // 
            resources.ApplyResources(this.ClearWorksheetLabel, "ClearWorksheetLabel");
            this.ClearWorksheetLabel.Name = "ClearWorksheetLabel";
            // 
            // PromptToOverwriteCheckBox
            // 
            resources.ApplyResources(this.PromptToOverwriteCheckBox, "PromptToOverwriteCheckBox");
            this.PromptToOverwriteCheckBox.Name = "PromptToOverwriteCheckBox";
            this.PromptToOverwriteCheckBox.UseVisualStyleBackColor = true;
            // 
            // SettingsDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.RestoreLocation = true;
            this.tabControl1.ResumeLayout(false);
            this.ExportOptionsTabPage.ResumeLayout(false);
            this.ExportOptionsGroupBox.ResumeLayout(false);
            this.ExportOptionsGroupBox.PerformLayout();
            this.DeleteOptionsGroupBox.ResumeLayout(false);
            this.DeleteOptionsGroupBox.PerformLayout();
            this.ImportOptionsTabPage.ResumeLayout(false);
            this.CellContentOptionsGroupBox.ResumeLayout(false);
            this.CellContentOptionsGroupBox.PerformLayout();
            this.ColumnOptionsGroupBox.ResumeLayout(false);
            this.ColumnOptionsGroupBox.PerformLayout();
            this.WorksheetOptionsGroupBox.ResumeLayout(false);
            this.WorksheetOptionsGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The button control for accepting the dialog ("OK" button).
        /// </summary>
        private System.Windows.Forms.Button btnOK;

        /// <summary>
        /// The button control for cancelling changes in the dialog ("Cancel" button).
        /// </summary>
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// The TabControl used to exhibit the categories for the dialog's options.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;

        /// <summary>
        /// The CheckBox for the dialog option that determines worksheet overwriting behavior.
        /// </summary>
        private System.Windows.Forms.CheckBox PromptToOverwriteCheckBox;

        /// <summary>
        /// The GroupBox containing the CheckBox option for whether the user should be prompted for clear options.
        /// </summary>
        private System.Windows.Forms.GroupBox WorksheetOptionsGroupBox;

        /// <summary>
        /// The RadioButton for the "Clear Entire Worksheet..." option on the Import Clear Options option group.
        /// </summary>
        private System.Windows.Forms.RadioButton ClearEntireWorksheetRadioButton;

        /// <summary>
        /// The RadioButton for the "Clear to Empty Cell Boundary Only..." option on the Import Clear Options option group.
        /// </summary>
        private System.Windows.Forms.RadioButton ClearToEmptyCellBoundaryRadioButton;

        /// <summary>
        /// The RadioButton for the "Overwite and Add to Empty Cell Boundary..." option on the Import Clear Options option group.
        /// </summary>
        private System.Windows.Forms.RadioButton OverwriteAddEmptyCellBoundaryRadioButton;

        /// <summary>
        /// The label for the Import Clear Options option group.
        /// </summary>
        private System.Windows.Forms.Label ClearWorksheetLabel;

        /// <summary>
        /// The tabpage for viewing and editing the export options.
        /// </summary>
        private System.Windows.Forms.TabPage ExportOptionsTabPage;

        /// <summary>
        /// The groupbox that contains the "Enable Delete" export option.
        /// </summary>
        private System.Windows.Forms.GroupBox DeleteOptionsGroupBox;

        /// <summary>
        /// The groupbox that contains the general export options.
        /// </summary>
        private System.Windows.Forms.GroupBox ExportOptionsGroupBox;

        /// <summary>
        /// The checkbox control used to configure the Enable Delete option.
        /// </summary>
        private System.Windows.Forms.CheckBox EnableDeleteCheckBox;

        /// <summary>
        /// The tabpage for viewing and editing the import options.
        /// </summary>
        private System.Windows.Forms.TabPage ImportOptionsTabPage;

        /// <summary>
        /// The groupbox that contains the cell content import options.
        /// </summary>
        private System.Windows.Forms.GroupBox CellContentOptionsGroupBox;

        /// <summary>
        /// The checkbox control used to configure the Show Simplified Config Strings option.
        /// </summary>
        private System.Windows.Forms.CheckBox ShowSimplifiedConfigStringsCheckBox;

        /// <summary>
        /// The checkbox control used to configure the Append UOMs to Values option.
        /// </summary>
        private System.Windows.Forms.CheckBox AppendUOMsCheckBox;

        /// <summary>
        /// The checkbox control used to configure the Shade NA Cells option.
        /// </summary>
        private System.Windows.Forms.CheckBox ShadeNACellsCheckBox;

        /// <summary>
        /// The groupbox that contains the column import options.
        /// </summary>
        private System.Windows.Forms.GroupBox ColumnOptionsGroupBox;

        /// <summary>
        /// The checkbox control used to configure the Auto Expand Columns option.
        /// </summary>
        private System.Windows.Forms.CheckBox AutoExpandColumnsCheckBox;

        /// <summary>
        /// The checkbox control used to configure the Always Prompt For Columns option.
        /// </summary>
        private System.Windows.Forms.CheckBox AlwaysPromptForColumnsCheckBox;

        /// <summary>
        /// The label control used to caption the export edit mode combo box.
        /// </summary>
        private System.Windows.Forms.Label EditModeLabel;

        /// <summary>
        /// The combo box control used to configure the Edit Mode export option.
        /// </summary>
        private System.Windows.Forms.ComboBox EditModeComboBox;

        /// <summary>
        /// The checkbox control used to configure the Automatically Create Categories option.
        /// </summary>
        private System.Windows.Forms.CheckBox AutomaticallyCreateCategoriesCheckBox;

        /// <summary>
        /// The checkbox control used to configure the Create or Update PI Points option.
        /// </summary>
        private System.Windows.Forms.CheckBox EditOrCreatePITagsCheckBox;
    }
}
