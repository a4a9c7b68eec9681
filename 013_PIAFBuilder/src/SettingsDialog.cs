/*
 * Lets the user view and change the add-in's import and export settings objects. OnLoad fills the
 * edit-mode combo box, takes the settings objects from Globals.ThisAddIn if none are held yet, and
 * copies their values into the controls. It then picks which tabs to show, either from OptionType
 * or from the tab name saved in the registry. When the dialog ends with OK, the Update methods
 * copy the control states back into each settings object and call Save. On every close the
 * selected tab's name is written to the registry so the next opening can restore it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using PIAFBuilder.Properties;


namespace PIAFBuilder
{
    /// <summary>
    /// The settings dialog used to set options for the add-in.
    /// </summary>
    public partial class SettingsDialog : AFFormBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SettingsDialog() : base()
        {
            InitializeComponent();
            // This runs in the constructor, so it comes before OnLoad and EndShowDialog, which
            // both read and write the tab name under RegistryKey.
            SetDefaultRegistryKey();
        }


        /// <summary>
        /// Set this before showing the dialog. None keeps both tabs and restores the saved tab;
        /// Import, Export, Delete or Export|Delete narrows the dialog to one tab.
        /// </summary>
        internal BuilderOperation OptionType
        {
            get { return optionType; }
            set { optionType = value; }
        }


        /// <summary>
        /// Stays null until OnLoad fetches the add-in's export settings, and stays null if the
        /// add-in has none.
        /// </summary>
        internal ExportSettings ExportOpts
        {
            get { return exportOpts; }
        }


        internal ImportSettings ImportOpts
        {
            get { return importOpts; }
        }

        
        /// <summary>
        /// Displays the help topic for what is currently being viewed.
        /// </summary>
        /// <param name="hevent">The event information associated with the user request.</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Fallback topic, used when neither options tab is selected.
            string topic = @"IntroductiontotheAFBuilder.htm";
            
            if (tabControl1.SelectedTab == ExportOptionsTabPage)
            {
                topic = @"93187.htm";
            }
            else if (tabControl1.SelectedTab == ImportOptionsTabPage)
            {
                topic = @"93181.htm";
            }

            AFHelp.ShowHelpTopic(AFHelp.FindHelpFile(@"PIAFBuilderUserGuide.chm"), topic);

            // Marking the request handled stops WinForms from passing the same help request on to
            // parent controls.
            if (null != hevent)
            {
                hevent.Handled = true;
            }
        }


        #region Property Pages


        /// <summary>
        /// Event handler for the OnLoad event.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The items must exist before PopulateExportOptionControls runs, because it selects
            // the item whose PIImportMode equals the saved EditMode. For example,
            // AllowCreate|AllowEdit matches the first item.
            EditModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_CreateAndEdit, PIImportMode.AllowCreate | PIImportMode.AllowEdit));
            EditModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_CreateOnly, PIImportMode.AllowCreate));
            EditModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_EditOnly, PIImportMode.AllowEdit));

            // Settings are fetched only when none are held. If the add-in returns null, the
            // controls keep their designer defaults and EndShowDialog skips saving that side.
            if (null == importOpts)
            {
                importOpts = Globals.ThisAddIn.ImportOpts;
                if (null != importOpts)
                {
                    PopulateImportOptionControls();
                }
            }

            if (null == exportOpts)
            {
                exportOpts = Globals.ThisAddIn.ExportOpts;
                if (null != exportOpts)
                {
                    PopulateExportOptionControls();
                }
            }

            if (BuilderOperation.None != OptionType)
            {
                switch (OptionType)
                {
                    case BuilderOperation.Delete :
                    case BuilderOperation.Export :
                    // Covers both single flags and the combined value. The Delete group is shown
                    // only when the Delete bit is set: Export alone hides it, while Delete or
                    // Export|Delete shows it.
                    case BuilderOperation.Export | BuilderOperation.Delete :
                        tabControl1.SelectedTab = ExportOptionsTabPage;
                        tabControl1.TabPages.Remove(ImportOptionsTabPage);
                        DeleteOptionsGroupBox.Visible = (BuilderOperation.Delete == (OptionType & BuilderOperation.Delete));
                        break;
                    case BuilderOperation.Import :
                        tabControl1.SelectedTab = ImportOptionsTabPage;
                        tabControl1.TabPages.Remove(ExportOptionsTabPage);
                        break;
                    // Any other combination, such as Import|Export, leaves both tabs visible on
                    // the designer's default tab.
                    default:
                        break;
                }
            }
            else
            {
                // The saved value is the Name of a tab page, compared case-insensitively. An empty
                // or unknown name leaves SelectedIndex at 0, which is the export tab.
                string pageName = UserSettings.GetRegistryString(RegistryKey, NonTranslatable.LABEL_SelectedOptionsTabRegValue, String.Empty);
                if (false == String.IsNullOrEmpty(pageName))
                {
                    if (String.Equals(pageName, ExportOptionsTabPage.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        tabControl1.SelectedTab = ExportOptionsTabPage;
                    }
                    else if (String.Equals(pageName, ImportOptionsTabPage.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        tabControl1.SelectedTab = ImportOptionsTabPage;
                    }
                }
            }
        }


        /// <summary>
        /// This method is called when the dialog closes. Inform the main add-in that the user has changed the options.
        /// </summary>
        /// <param name="dr">The DialogResult returned to the caller of the dialog.</param>
        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);
            
            // Cancel leaves both settings objects untouched, but the selected tab is still
            // remembered below.
            if (System.Windows.Forms.DialogResult.OK == dr)
            {
                if (null != importOpts)
                {
                    UpdateImportOptions();
                }

                if (null != exportOpts)
                {
                    UpdateExportOptions();
                }
            }

            // If OnLoad removed one tab, the remaining tab's name is the one saved.
            UserSettings.SaveRegistryString(RegistryKey, 
                                            NonTranslatable.LABEL_SelectedOptionsTabRegValue, 
                                            tabControl1.SelectedTab.Name);
        }


        protected void PopulateImportOptionControls()
        {
            if (null != importOpts)
            {
                PromptToOverwriteCheckBox.Checked = importOpts.PromptForOverwrite;
                // Any unrecognised value selects OverwriteAddEmptyCellBoundary, the same fallback
                // UpdateImportOptions uses, so a round trip through the dialog settles on it.
                switch (importOpts.OverwriteOption)
                {
                    case WorksheetOverwriteOptions.ClearToEmptyCellBoundary:
                        ClearToEmptyCellBoundaryRadioButton.Checked = true;
                        break;
                    case WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary:
                        OverwriteAddEmptyCellBoundaryRadioButton.Checked = true;
                        break;
                    case WorksheetOverwriteOptions.ClearWorksheet:
                        ClearEntireWorksheetRadioButton.Checked = true;
                        break;
                    default:
                        OverwriteAddEmptyCellBoundaryRadioButton.Checked = true;
                        break;
                }
                AlwaysPromptForColumnsCheckBox.Checked = importOpts.AlwaysPromptForColumnSelections;
                AutoExpandColumnsCheckBox.Checked = importOpts.AutoExpandColumns;
                ShadeNACellsCheckBox.Checked = importOpts.ShadeNonApplicableCells;
                AppendUOMsCheckBox.Checked = importOpts.AppendUOMsToValues;
                ShowSimplifiedConfigStringsCheckBox.Checked = importOpts.ShowSimplifiedConfigStrings;
            }
        }


        protected void UpdateImportOptions()
        {
            if (null != importOpts)
            {
                importOpts.PromptForOverwrite = PromptToOverwriteCheckBox.Checked;
                // The three radio buttons share one group box, so at most one is checked. If none
                // is checked, the else branch stores OverwriteAddEmptyCellBoundary.
                if (ClearToEmptyCellBoundaryRadioButton.Checked)
                {
                    importOpts.OverwriteOption = WorksheetOverwriteOptions.ClearToEmptyCellBoundary;
                }
                else if (OverwriteAddEmptyCellBoundaryRadioButton.Checked)
                {
                    importOpts.OverwriteOption = WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary;
                }
                else if (ClearEntireWorksheetRadioButton.Checked)
                {
                    importOpts.OverwriteOption = WorksheetOverwriteOptions.ClearWorksheet;
                }
                else
                {
                    importOpts.OverwriteOption = WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary;
                }
                importOpts.AlwaysPromptForColumnSelections = AlwaysPromptForColumnsCheckBox.Checked;
                importOpts.AutoExpandColumns = AutoExpandColumnsCheckBox.Checked;
                importOpts.ShadeNonApplicableCells = ShadeNACellsCheckBox.Checked;
                importOpts.AppendUOMsToValues = AppendUOMsCheckBox.Checked;
                importOpts.ShowSimplifiedConfigStrings = ShowSimplifiedConfigStringsCheckBox.Checked;

                // Save runs only after every property has been assigned, so the stored settings
                // reflect the full dialog state.
                importOpts.Save();
            }
        }


        protected void PopulateExportOptionControls()
        {
            if (null != exportOpts)
            {
                EnableDeleteCheckBox.Checked = exportOpts.EnableDeletion;
                EditOrCreatePITagsCheckBox.Checked = exportOpts.CreateOrUpdatePIPoints;
                AutomaticallyCreateCategoriesCheckBox.Checked = exportOpts.AutomaticallyCreateCategories;
                // Stops at the first item whose mode equals EditMode. If no item matches, the
                // combo box keeps no selection, and UpdateExportOptions will then leave EditMode
                // unchanged.
                foreach (Object item in EditModeComboBox.Items)
                {
                    AFImportOptionItem imOpt = item as AFImportOptionItem;
                    if (null != imOpt)
                    {
                        if (imOpt.ImportMode == ExportOpts.EditMode)
                        {
                            EditModeComboBox.SelectedItem = item;
                            break;
                        }
                    }
                }
            }
        }


        protected void UpdateExportOptions()
        {
            if (null != exportOpts)
            {
                exportOpts.EnableDeletion = EnableDeleteCheckBox.Checked;
                exportOpts.CreateOrUpdatePIPoints = EditOrCreatePITagsCheckBox.Checked;
                exportOpts.AutomaticallyCreateCategories = AutomaticallyCreateCategoriesCheckBox.Checked;
                // The cast gives null when nothing is selected, in which case the previous
                // EditMode is kept.
                AFImportOptionItem imOpt = EditModeComboBox.SelectedItem as AFImportOptionItem;
                if (null != imOpt)
                {
                    exportOpts.EditMode = imOpt.ImportMode;
                }
                // Save runs after all export properties are set. It is reached only from
                // EndShowDialog on OK.
                exportOpts.Save();
            }
        }
        #endregion
    }
}
