/*
 * Drives the export wizard. On each Next click the current pane checks itself through Execute.
 * Only if that succeeds does the wizard copy that pane's choices into its own fields and move on.
 * The output-location pane supplies the target file name and whether a SQL script is wanted, and
 * the available-objects pane supplies the selected tree nodes. Both sets of values are handed to
 * the export pane, so those panes must come before it. On Done, SqlFileName is set only if the
 * user asked to open the script, and it is derived from the chosen file name.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// Wizard to select the database objects that will be saved in an xml file.
    /// </summary>
    public class ExportWizard : WpfWizardBase
    {
        public String SqlFileName { get; internal set; }
        public String XmlFileName { get; internal set; }

        /// <summary>
        /// Holds the nodes selected on the available-objects pane. It starts as an empty list, so
        /// the export pane always receives a list.
        /// </summary>
        internal List<TreeViewModel> treeViewModelCollection = new List<TreeViewModel>();
        private bool createSqlFile;
        private String defaultFileName;

        public ExportWizard()
        {
            base.Title = "Custom Database Object Export";
        }

        #region WpfWizardBase Event Handlers
        protected override void buttonNext_Click(Object sender, RoutedEventArgs e)
        {
            if (this.wizardPanes.Count == 0)
            {
                return;
            }

            WizardPaneBase paneBase = this.wizardPanes.GetCurrent();

            if (paneBase.Execute())
            {
                if (paneBase is ExportWizardPaneOutputLocation)
                {
                    // These values are captured only after Execute returns true, so a refused
                    // overwrite prompt keeps the earlier choice.
                    this.createSqlFile = (paneBase as ExportWizardPaneOutputLocation).checkboxSQL.IsChecked.Value;
                    this.defaultFileName = (paneBase as ExportWizardPaneOutputLocation).textboxFileLocation.Text;
                }
                if (paneBase is ExportWizardPaneAvailableObjects)
                {
                    this.treeViewModelCollection = (paneBase as ExportWizardPaneAvailableObjects).TreeViewModelCollection;
                }
                // SetNext returns the pane now shown. The export pane is configured here, before
                // its Prepare runs, because Prepare builds the grid from treeViewModelCollection.
                paneBase = this.wizardPanes.SetNext();
                if (paneBase is ExportWizardPaneExport)
                {
                    (paneBase as ExportWizardPaneExport).treeViewModelCollection = this.treeViewModelCollection;
                    (paneBase as ExportWizardPaneExport).CreateSqlFile = this.createSqlFile;
                    (paneBase as ExportWizardPaneExport).FileName = this.defaultFileName;
                    // The open-script checkbox appears only when a script is written. A bottom
                    // margin of 23 leaves room for it, and a margin of 0 lets the grid fill that
                    // space when the checkbox is hidden.
                    if (this.createSqlFile)
                    {
                        (paneBase as ExportWizardPaneExport).checkboxOpenSqlFile.Visibility = Visibility.Visible;
                        (paneBase as ExportWizardPaneExport).datagridExport.Margin = new Thickness(12, 90, 0, 23);
                    }
                    else
                    {
                        (paneBase as ExportWizardPaneExport).checkboxOpenSqlFile.Visibility = Visibility.Collapsed;
                        (paneBase as ExportWizardPaneExport).datagridExport.Margin = new Thickness(12, 90, 0, 0);
                    }
                }
                
                paneBase.Prepare();
                
                // The pane is placed in the container only after Prepare, so it is shown already
                // bound to its data.
                this.gridWizardPaneContainer.Children.Clear();
                this.gridWizardPaneContainer.Children.Add(paneBase);

                this.SetButtonVisibility();
            }
        }

        protected override void buttonDone_Click(Object sender, RoutedEventArgs e)
        {
            // check if sql file s going to be opened (selected as selected by user) and if it was opened set sql file name to the value written by the user
            WizardPaneBase paneBase = this.wizardPanes.GetCurrent();
            // HasValue guards against an indeterminate checkbox before Value is read.
            if ((paneBase as ExportWizardPaneExport).checkboxOpenSqlFile.IsChecked.HasValue && (paneBase as ExportWizardPaneExport).checkboxOpenSqlFile.IsChecked.Value)
            {
                this.SqlFileName = this.defaultFileName;
                // This follows the export pane's rule: a .xml choice means the script was written
                // beside it with a .sql extension, e.g. C:\out\a.xml gives C:\out\a.sql. Any other
                // extension is kept as chosen.
                if (Path.GetExtension(this.SqlFileName) == ".xml")
                {
                    this.SqlFileName = Path.ChangeExtension(this.SqlFileName, ".sql");
                }
            }

            base.DialogResult = true;
            base.Close();
        }
        #endregion
    }
}
