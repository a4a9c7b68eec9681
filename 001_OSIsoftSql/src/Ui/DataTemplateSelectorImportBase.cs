/*
 * Picks the cell template for the import grid's status image column. A TreeViewModel item gets a
 * template from the resources of the enclosing ImportWizardPaneImport: "StatusImage" when its
 * ToolTip is empty, otherwise "StatusImageWithToolTip". Any other item gets null.
 */
using System.Data.Common;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace OSIsoft.Sql.Ui
{
    public class DataTemplateSelectorImportBase : DataTemplateSelector
    {
        protected ImportWizardPaneImport GetMainWindow(DependencyObject inContainer)
        {
            DependencyObject tCurrentParent = inContainer;
            // Climbs the visual tree one parent at a time until an ImportWizardPaneImport is
            // reached, so the container must sit somewhere inside one.
            while (true)
            {
                DependencyObject tNextParent = VisualTreeHelper.GetParent(tCurrentParent);

                if (tCurrentParent is ImportWizardPaneImport)
                    return tCurrentParent as ImportWizardPaneImport;

                tCurrentParent = tNextParent;
            }
        }

        public override DataTemplate SelectTemplate(object inItem, DependencyObject inContainer)
        {
            TreeViewModel vMyClass = inItem as TreeViewModel;
            if (vMyClass != null)
            {
                // The lookup starts from the pane, not from the cell, so both templates must be
                // defined in the pane's resources or in resources above it.
                ImportWizardPaneImport tMainWindow = this.GetMainWindow(inContainer);

                //To handle tooltip strings...
                if (string.IsNullOrEmpty(vMyClass.ToolTip))
                    return (DataTemplate)tMainWindow.FindResource("StatusImage");
                else
                    return (DataTemplate)tMainWindow.FindResource("StatusImageWithToolTip");
            }
            return null;
        }
    }
}
