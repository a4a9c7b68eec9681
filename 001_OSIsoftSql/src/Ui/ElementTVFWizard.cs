/*
 * Wizard window that drives the element transpose-function panes and carries values between them.
 * On each Next click the current pane's Execute must succeed. The handler then reads results from
 * that pane by its type into the wizard's fields, advances with SetNext, pushes the gathered
 * values into the new pane by its type, calls its Prepare and shows it. Values flow forward only:
 * template ids go to the path pane, names and functions to the options pane, everything to the
 * summary, and finally a list of models to the creation pane.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace OSIsoft.Sql.Ui
{
  class ElementTVFWizard : WpfWizardBase
  {
    string path;
    bool includeSubtree;
    string namePattern;
    bool createTVFTable;
    bool valuesAsVariant;
    List<TransposeFunctionModel> transposeFunctionModelCollection;

    List<string> templateIds = new List<string>();
    List<string> templateNames = new List<string>();
    List<string> transposeFunctions = new List<string>();

    public ElementTVFWizard()
    {
      Title = "Transpose Function Wizard";
    }

    protected override void buttonNext_Click(object sender, RoutedEventArgs e)
    {
      // With no panes registered the click does nothing.
      if (wizardPanes.Count == 0)
        return;

      WizardPaneBase current = wizardPanes.GetCurrent();
      // The wait cursor is reset in the finally block even when a pane throws.
      this.Cursor = Cursors.Wait;

      try
      {
        // Check if Pane is valid
        if (current.Execute())
        {

          // get TemplateIds and TemplateNames
          if (current is ElementTemplates)
          {
            templateIds = (current as ElementTemplates).TemplateIds;
            templateNames = (current as ElementTemplates).TemplateNames;
          }

          // get path
          if (current is ElementPathes)
          {
            // ElementPathes.Execute has already returned true only for exactly one selected path.
            path = (current as ElementPathes).lbAttributePath.SelectedValue.ToString();
            includeSubtree = (current as ElementPathes).cbIncludeSubtree.IsChecked.Value;
          }

          if (current is ElementTransposeFunctions)
          {
            transposeFunctions = (current as ElementTransposeFunctions).TransposeFunctions;
          }

          if (current is ElementAdditionalOptions)
          {
            namePattern = (current as ElementAdditionalOptions).tbTVFName.Text;
            createTVFTable = (current as ElementAdditionalOptions).cbCreateFunctionTable.IsChecked.Value;
            valuesAsVariant = (current as ElementAdditionalOptions).cbValuesAsVariant.IsChecked.Value;
          }

          // run next 
          current = wizardPanes.SetNext();

          // send TemplateIds to method
          if (current is ElementPathes)
          {
            (current as ElementPathes).TemplateIds = templateIds.ToArray();
          }

          if (current is ElementAdditionalOptions)
          {
            (current as ElementAdditionalOptions).TemplateNames = templateNames;
            (current as ElementAdditionalOptions).TransposeFunctions = transposeFunctions;
          }

          // send path to summaray
          if (current is ElementSummary)
          {
            (current as ElementSummary).TemplateNames = templateNames;
            (current as ElementSummary).Path = path;
            (current as ElementSummary).IncludeSubtree = includeSubtree;
            (current as ElementSummary).TransposeFunctions = transposeFunctions;
            (current as ElementSummary).NamePattern = namePattern;
            (current as ElementSummary).CreateTVFTable = createTVFTable;
            (current as ElementSummary).ValuesAsVariant = valuesAsVariant;
          }

          if (current is CreateElementTransposeFunctions)
          {
            // One model is built per combination, function-major: 2 functions and 3 templates give
            // 6 models, starting with all templates for the first function. All models share the
            // single path and the option flags.
            transposeFunctionModelCollection = new List<TransposeFunctionModel>();
            for (int tf = 0; tf < transposeFunctions.Count; tf++)
            {
              for (int t = 0; t < templateNames.Count; t++)
              {
                transposeFunctionModelCollection.Add(new TransposeFunctionModel(templateNames[t], path, transposeFunctions[tf], includeSubtree, createTVFTable, valuesAsVariant));
              }
            }
            (current as CreateElementTransposeFunctions).NamePattern = namePattern;
            (current as CreateElementTransposeFunctions).transposeFunctionModelCollection = transposeFunctionModelCollection;
          }

          // Prepare current Pane
          current.Prepare();
          // Only the current pane is hosted, so the previous one is removed from the grid.
          gridWizardPaneContainer.Children.Clear();
          gridWizardPaneContainer.Children.Add(current);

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
      // Done reports success to the caller through DialogResult.
      DialogResult = true;
      Close();
    }
  }
}
