/*
 * Runs the event frame transpose function wizard. Each Next click runs the current pane's Execute,
 * copies that pane's results into wizard fields, moves forward, and hands the gathered values to
 * the pane now current. Only then does it prepare and show that pane. Template data feeds the path
 * pane; template names and chosen functions feed the options pane; all values feed the summary.
 * The create pane gets one TransposeFunctionModel for each function and template pair. If Execute
 * returns false the wizard stays on the current pane, and Done closes with a true dialog result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
    internal class EventFramesTVFWizard : WpfWizardBase
    {
        /// <summary>
        /// These start as empty lists, so a pane that receives them before the template pane has
        /// run gets empty lists rather than null.
        /// </summary>
        List<string> templateIds = new List<string>();
        List<string> templateNames = new List<string>();

        /// <summary>
        /// Set when the path and options panes are left. Until then they keep their default values,
        /// null or false.
        /// </summary>
        string path;
        bool includeSubtree;
        string namePattern;
        bool createTVFTable;
        bool valuesAsVariant;

        List<string> transposeFunctions = new List<string>();
        /// <summary>
        /// Rebuilt from scratch each time the create pane is reached.
        /// </summary>
        List<TransposeFunctionModel> transposeFunctionModelCollection;

        public EventFramesTVFWizard()
        {
            Title = "Transpose Function Wizard";
        }

        protected override void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            // no wizard panes yet, return immediately
            if (this.wizardPanes.Count == 0) return;

            WizardPaneBase current = wizardPanes.GetCurrent();
            // The wait cursor is reset in finally, so an exception thrown by a pane still restores
            // it.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                if (((WizardPaneBase)current).Execute())
                {
                    if (current is EventFrameTemplates)
                    {
                        templateIds = (current as EventFrameTemplates).TemplateIds;
                        templateNames = (current as EventFrameTemplates).TemplateNames;
                    }

                    if (current is EventFramePathes)
                    {
                        path = (current as EventFramePathes).lbAttributePath.SelectedValue.ToString();
                        includeSubtree = (current as EventFramePathes).cbIncludeSubtree.IsChecked.Value;
                    }

                    if (current is EventFrameTransposeFunctions)
                    {
                        transposeFunctions = (current as EventFrameTransposeFunctions).TransposeFunctions;
                    }

                    if (current is EventFrameAdditionalOptions)
                    {
                        namePattern = (current as EventFrameAdditionalOptions).tbTVFName.Text;
                        createTVFTable = (current as EventFrameAdditionalOptions).cbCreateFunctionTable.IsChecked.Value;
                        valuesAsVariant = (current as EventFrameAdditionalOptions).cbValuesAsVariant.IsChecked.Value;
                    }

                    // SetNext advances the pane list and returns the new current pane, so the type
                    // checks below hand data to the next pane, not the one just executed.
                    current = wizardPanes.SetNext();

                    if (current is EventFramePathes)
                    {
                        (current as EventFramePathes).TemplateIds = templateIds.ToArray<string>();
                    }

                    if (current is EventFrameAdditionalOptions)
                    {
                        (current as EventFrameAdditionalOptions).TemplateNames = templateNames;
                        (current as EventFrameAdditionalOptions).TransposeFunctions = transposeFunctions;
                    }

                    if (current is EventFrameSummary)
                    {
                        (current as EventFrameSummary).TemplateNames = templateNames;
                        (current as EventFrameSummary).Path = path;
                        (current as EventFrameSummary).IncludeSubtree = includeSubtree;
                        (current as EventFrameSummary).TransposeFunctions = transposeFunctions;
                        (current as EventFrameSummary).NamePattern = namePattern;
                        (current as EventFrameSummary).CreateTVFTable = createTVFTable;
                        (current as EventFrameSummary).ValuesAsVariant = valuesAsVariant;
                    }

                    if (current is CreateEventFrameTransposeFunctions)
                    {
                        transposeFunctionModelCollection = new List<TransposeFunctionModel>();

                        // Functions form the outer loop and templates the inner one, giving
                        // functions × templates models. For example, functions [A, B] and
                        // templates [T1, T2] give A/T1, A/T2, B/T1, B/T2.
                        for (int i = 0; i < transposeFunctions.Count; i++)
                        {
                            for (int j = 0; j < templateNames.Count; j++)
                            {
                                transposeFunctionModelCollection.Add(new TransposeFunctionModel(templateNames[j], path, transposeFunctions[i],
                                    includeSubtree, createTVFTable, valuesAsVariant));
                            }
                        }

                        (current as CreateEventFrameTransposeFunctions).NamePattern = namePattern;
                        (current as CreateEventFrameTransposeFunctions).transposeFunctionModelCollection = transposeFunctionModelCollection;
                    }
                    
                    // Prepare runs after the pane's inputs are assigned, so it sees the wizard's
                    // values. Its return value is not checked.
                    current.Prepare();

                    // The container holds only one pane at a time; the previous pane is removed
                    // before the new one is added.
                    this.gridWizardPaneContainer.Children.Clear();
                    this.gridWizardPaneContainer.Children.Add(current);
                    SetButtonVisibility();
                }
            }
            finally
            {
                this.Cursor = null;
            }
        }

        protected override void buttonDone_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true tells the caller the wizard completed, rather than
            // being cancelled.
            DialogResult = true;
            Close();
        }
    }
}
