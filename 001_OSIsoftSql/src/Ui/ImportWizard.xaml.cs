/*
 * Drives the import wizard by moving through its panes and passing data from one pane to the next.
 * On Next, the current pane's Execute must return true before anything happens. The file path from
 * the input-file pane and the tree models from the available-objects pane are saved into fields.
 * Those values are then injected into the next pane before it is prepared and shown, so the fields
 * carry state across clicks.
 */
namespace OSIsoft.Sql.Ui
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    internal class ImportWizard : WpfWizardBase
    {
        /// <summary>
        /// Path saved when the input-file pane is left with Next, and later handed to the
        /// available-objects pane; null until then.
        /// </summary>
        string fileName;
        /// <summary>
        /// Starts as an empty list, so the import pane receives an empty collection rather than
        /// null if the available-objects pane was never left.
        /// </summary>
        List<TreeViewModel> treeViewModelCollection = new List<TreeViewModel>();

        public ImportWizard() : base()
        {
            this.Title = "Custom Database Object Import";
        }

        protected override void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            // With no panes there is nothing to execute or advance to.
            if (this.wizardPanes.Count == 0)
            {
                return;
            }

            WizardPaneBase wizardPaneBase = this.wizardPanes.GetCurrent();
            // A false result from Execute keeps the wizard on the current pane and captures
            // nothing.
            if (wizardPaneBase.Execute())
            {
                if (wizardPaneBase is ImportWizardPaneInputFile)
                {
                    fileName = (wizardPaneBase as ImportWizardPaneInputFile).textboxFileLocation.Text;
                }

                if (wizardPaneBase is ImportWizardPaneAvailableObjects)
                {
                    treeViewModelCollection = (wizardPaneBase as ImportWizardPaneAvailableObjects).ImportDataModelCollection;
                }


                // SetNext changes the current pane, so the old pane's values must be read before
                // this call and injected into the new pane after it.
                wizardPaneBase = this.wizardPanes.SetNext();

                if (wizardPaneBase is ImportWizardPaneAvailableObjects)
                {
                    (wizardPaneBase as ImportWizardPaneAvailableObjects).FileName = fileName;
                }

                if (wizardPaneBase is ImportWizardPaneImport)
                {
                    (wizardPaneBase as ImportWizardPaneImport).treeViewModelCollection = treeViewModelCollection;
                }

                // Prepare runs after injection so the new pane can use FileName or the tree
                // models; the pane then replaces whatever the container showed.
                wizardPaneBase.Prepare();
                this.gridWizardPaneContainer.Children.Clear();
                this.gridWizardPaneContainer.Children.Add(wizardPaneBase);
                this.SetButtonVisibility();
            }
        }
    }
}
