using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
    /// <summary>
    /// Dialog box for editing the AF Builder Options.
    /// </summary>
    public partial class EditAFOptionsDialog : AFFormBase
    {
        #region Private Members

        private ExportSettings exportOpts;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public EditAFOptionsDialog()
        {
            InitializeComponent();
            
            SetDefaultRegistryKey();
        }

        #endregion

        #region Internal
        internal ExportSettings ExportOpts
        {
            get { return exportOpts; }
        }

        #endregion

        /// <summary>
        /// <see cref="Control.OnLoad(EventArgs)"/>
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            editModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_CreateAndEdit, PIImportMode.CreateAndEditIfExists));
            editModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_CreateOnly, PIImportMode.CreateIfNotExist));
            editModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_EditOnly, PIImportMode.EditIfExists));

            if (exportOpts == null)
            {
                //if this instance was created without loading the settings
                //  then we need to load them now.
                exportOpts = new ExportSettings(NonTranslatable.LABEL_ExcelExportOptionsRegKey);
                if (exportOpts != null)
                {
                    PopulateExportOptionControls();
                }
            }
        }

        /// <summary>
        /// <see cref="Control.OnHelpRequested(HelpEventArgs)"/>
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "94288.htm");
            if (hevent != null)
                hevent.Handled = true;  // Don't call help in parent.
        }

        /// <summary>
        /// <see cref="AFFormBase.EndShowDialog(DialogResult)"/>
        /// </summary>
        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);
            if (dr == DialogResult.OK && exportOpts != null)
            {
                UpdateExportOptions();
            }
        }


        /// <summary>
        /// Private helper method that updates the options dialog with current settings.
        /// </summary>
        protected void PopulateExportOptionControls()
        {
            if (exportOpts != null)
            {
                EditOrCreatePITagsCheckBox.Checked = exportOpts.CreateOrUpdatePIPoints;
                AutomaticallyCreateCategoriesCheckBox.Checked = exportOpts.AutomaticallyCreateCategories;

                foreach (object item in editModeComboBox.Items)
                {
                    AFImportOptionItem modeItem = item as AFImportOptionItem;
                    if (modeItem != null && modeItem.ImportMode == ExportOpts.EditMode)
                    {
                        editModeComboBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Private helper method that gets current setting values from the options dialog.
        /// </summary>
        protected void UpdateExportOptions()
        {
            if (exportOpts != null)
            {
                exportOpts.CreateOrUpdatePIPoints = EditOrCreatePITagsCheckBox.Checked;
                exportOpts.AutomaticallyCreateCategories = AutomaticallyCreateCategoriesCheckBox.Checked;

                AFImportOptionItem importMode = editModeComboBox.SelectedItem as AFImportOptionItem;
                if (importMode != null)
                {
                    exportOpts.EditMode = importMode.ImportMode;
                }

                exportOpts.Save();
            }
        }
    }
}
