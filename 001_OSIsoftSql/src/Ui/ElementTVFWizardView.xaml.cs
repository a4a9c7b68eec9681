/*
 * Two data template selectors that choose, for each TransposeFunctionModel row, a status image
 * template with or without a tooltip. The table selector tests TableToolTip and the TVF selector
 * tests TVFToolTip. Both look the templates up as resources of the enclosing
 * CreateEventFrameTransposeFunctions element, found by walking up the visual tree from the item
 * container.
 */
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.Sql.Ui
{
    class DataTemplateSelectorEventFrameTableBase : DataTemplateSelector
    {
        protected CreateEventFrameTransposeFunctions GetMainWindow(DependencyObject inContainer)
        {
            // Starts at the container itself and climbs one visual parent at a time until an
            // element of that type is reached.
            DependencyObject curContainer = inContainer;
            while (true)
            {
                DependencyObject curParent = System.Windows.Media.VisualTreeHelper.GetParent(curContainer);
                if (curContainer is CreateEventFrameTransposeFunctions)
                    return curContainer as CreateEventFrameTransposeFunctions;

                curContainer = curParent;
            }
        }

        public override System.Windows.DataTemplate SelectTemplate(object inItem, DependencyObject inContainer)
        {
            TransposeFunctionModel dataDefItem = inItem as TransposeFunctionModel;
            if (dataDefItem != null)
            {
                var mainWindow = GetMainWindow(inContainer);

                // An empty or null tooltip selects the plain template, so no empty tooltip is
                // shown.
                if (string.IsNullOrEmpty(dataDefItem.TableToolTip))
                    return (System.Windows.DataTemplate)mainWindow.FindResource("TableStatusImage");

                return (System.Windows.DataTemplate)mainWindow.FindResource("TableStatusImageWithToolTip");
            }

            // Items of any other type get no template from this selector.
            return null;
        }
    }

    class DataTemplateSelectorEventFrameTVFBase : DataTemplateSelector
    {
        protected CreateEventFrameTransposeFunctions GetMainWindow(DependencyObject inContainer)
        {
            DependencyObject curContainer = inContainer;
            while (true)
            {
                DependencyObject curParent = System.Windows.Media.VisualTreeHelper.GetParent(curContainer);
                if (curContainer is CreateEventFrameTransposeFunctions)
                    return curContainer as CreateEventFrameTransposeFunctions;

                curContainer = curParent;
            }
        }

        public override System.Windows.DataTemplate SelectTemplate(object inItem, DependencyObject inContainer)
        {
            TransposeFunctionModel dataDefItem = inItem as TransposeFunctionModel;
            if (dataDefItem != null)
            {
                var mainWindow = GetMainWindow(inContainer);

                // Makes the same choice as the table selector, keyed on the TVF tooltip and the
                // TVF resource names.
                if (string.IsNullOrEmpty(dataDefItem.TVFToolTip))
                    return (System.Windows.DataTemplate)mainWindow.FindResource("TVFStatusImage");

                return (System.Windows.DataTemplate)mainWindow.FindResource("TVFStatusImageWithToolTip");
            }

            return null;
        }
    }
}
