/*
 * Picks one of two status-image data templates for TreeViewModel items, depending on whether the
 * item has a tooltip. It walks up the visual tree from the item's container to the enclosing
 * ExportWizardPaneExport and looks up the named templates in that pane's resources.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace OSIsoft.Sql.Ui
{
    public class DataTemplateSelectorExportBase : DataTemplateSelector
    {
        protected ExportWizardPaneExport GetMainWindow(DependencyObject inContainer)
        {
            DependencyObject parent;

            while (true)
            {
                // The current object is tested before moving to its parent, so a container that is
                // itself the pane is returned directly.
                parent = VisualTreeHelper.GetParent(inContainer);

                if (inContainer is ExportWizardPaneExport)
                {
                    return inContainer as ExportWizardPaneExport;
                }

                inContainer = parent;
            }
        }

        public override DataTemplate SelectTemplate(object inItem, DependencyObject inContainer)
        {
            TreeViewModel vmValidationItem = inItem as TreeViewModel;

            if (vmValidationItem != null)
            {
                ExportWizardPaneExport tbWindow = GetMainWindow(inContainer);
                // A null or empty ToolTip selects the plain template; any other text selects the
                // variant that shows the tooltip.
                if (String.IsNullOrEmpty(vmValidationItem.ToolTip))
                {
                    return (DataTemplate)tbWindow.FindResource("StatusImage");
                }
                else
                {
                    return (DataTemplate)tbWindow.FindResource("StatusImageWithToolTip");
                }
            }

            // Items that are not TreeViewModels get null, so WPF falls back to its default
            // template choice.
            return null;
        }
    }
}
