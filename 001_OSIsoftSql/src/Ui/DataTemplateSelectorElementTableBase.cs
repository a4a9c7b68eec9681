/*
 * Chooses the cell template for the Table column of the execution grid. An empty TableToolTip
 * gives the plain status image template, and a non-empty one gives the variant with a tooltip.
 * Both templates are resources on the enclosing CreateElementTransposeFunctions pane, which
 * GetMainWindow finds by walking parent by parent from the cell container.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OSIsoft.Sql.Ui
{
    class DataTemplateSelectorElementTableBase : DataTemplateSelector
    {
        protected CreateElementTransposeFunctions GetMainWindow(DependencyObject inContainer)
        {
            DependencyObject parent = inContainer;

            while (true)
            {
                DependencyObject temp = VisualTreeHelper.GetParent(parent);
                // Checks the current node before moving on, so the starting container counts if it
                // is the pane.
                if (parent is CreateElementTransposeFunctions)
                {
                    return parent as CreateElementTransposeFunctions;
                }
                parent = temp;
            }
        }

        public override DataTemplate SelectTemplate(object inItem, DependencyObject inContainer)
        {
            var item = inItem as TransposeFunctionModel;
            if (item != null)
            {
                var mainWindow = this.GetMainWindow(inContainer);
                if (string.IsNullOrEmpty(item.TableToolTip))
                {
                    return (DataTemplate)mainWindow.FindResource("TableStatusImage");
                }
                return (DataTemplate)mainWindow.FindResource("TableStatusImageWithToolTip");
            }
            // Items that aren't a TransposeFunctionModel get no template from this selector.
            return null;
        }
    }
}
