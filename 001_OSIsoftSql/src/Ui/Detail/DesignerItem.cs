/*
 * Builds the look of every designer item once, in code, as a template applied through metadata,
 * and exposes the template's connectors and a selection flag. All parts of the template sit in one
 * grid cell: the content, four resize thumbs that show only while IsSelected is true, and four
 * connectors named from their orientation. Connectors finds those named parts again after forcing
 * the template to apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace OSIsoft.Sql.Ui.Detail
{
    /// <summary>
    /// An item on the designer canvas: it shows its content with a connector in the middle of each
    /// edge and, while selected, resize thumbs along the edges. Its Guid names it in saved connections.
    /// </summary>
    public class DesignerItem : ContentControl, ISelectable
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));

        static DesignerItem()
        {
            // Overriding the Template default in the static constructor builds the template once
            // and gives it to every DesignerItem that does not set its own.
            TemplateProperty.OverrideMetadata(typeof(DesignerItem), new FrameworkPropertyMetadata(CreateTemplate()));
        }

        public DesignerItem()
        {
            DesignerItemGuid = Guid.NewGuid();
            // Width starts fixed at 250 while the height follows the content; layout never makes
            // the item smaller than 100 by 30.
            Width = 250;
            MinWidth = 100;
            MinHeight = 30;
        }

        public Guid DesignerItemGuid { get; set; }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>The four connectors of the item's template.</summary>
        public IEnumerable<Connector> Connectors
        {
            get
            {
                // Without ApplyTemplate, GetTemplateChild finds nothing before the item's first
                // layout pass, and the list would come out empty.
                ApplyTemplate();
                // These are the names AddConnector builds from each orientation; a part that is
                // absent or is not a Connector is dropped rather than returned as null.
                return new[] { "LeftConnector", "TopConnector", "RightConnector", "BottomConnector" }
                    .Select(name => GetTemplateChild(name) as Connector).Where(connector => connector != null);
            }
        }

        private static ControlTemplate CreateTemplate()
        {
            // The grid has no rows or columns, so all parts share one cell and overlap; the
            // content presenter is added first so the thumbs and connectors draw over it.
            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            AddThumb(grid, VerticalAlignment.Top, HorizontalAlignment.Stretch, Cursors.SizeNS);
            AddThumb(grid, VerticalAlignment.Bottom, HorizontalAlignment.Stretch, Cursors.SizeNS);
            AddThumb(grid, VerticalAlignment.Stretch, HorizontalAlignment.Left, Cursors.SizeWE);
            AddThumb(grid, VerticalAlignment.Stretch, HorizontalAlignment.Right, Cursors.SizeWE);
            AddConnector(grid, ConnectorOrientation.Left, VerticalAlignment.Center, HorizontalAlignment.Left);
            AddConnector(grid, ConnectorOrientation.Top, VerticalAlignment.Top, HorizontalAlignment.Center);
            AddConnector(grid, ConnectorOrientation.Right, VerticalAlignment.Center, HorizontalAlignment.Right);
            AddConnector(grid, ConnectorOrientation.Bottom, VerticalAlignment.Bottom, HorizontalAlignment.Center);
            return new ControlTemplate(typeof(DesignerItem)) { VisualTree = grid };
        }

        private static void AddThumb(FrameworkElementFactory grid, VerticalAlignment vertical, HorizontalAlignment horizontal, Cursor cursor)
        {
            FrameworkElementFactory thumb = new FrameworkElementFactory(typeof(ResizeThumb));
            thumb.SetValue(VerticalAlignmentProperty, vertical);
            thumb.SetValue(HorizontalAlignmentProperty, horizontal);
            // A thumb stretched vertically along the left or right edge is 3 wide; one stretched
            // across the top or bottom is 3 high.
            thumb.SetValue(vertical == VerticalAlignment.Stretch ? WidthProperty : HeightProperty, 3.0);
            thumb.SetValue(CursorProperty, cursor);
            thumb.SetValue(OpacityProperty, 0.5);
            // Each thumb gets the item itself as its DataContext.
            thumb.SetBinding(DataContextProperty, new Binding { RelativeSource = RelativeSource.TemplatedParent });
            // BooleanToVisibilityConverter collapses the thumbs whenever IsSelected is false.
            thumb.SetBinding(VisibilityProperty, new Binding("IsSelected")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter()
            });
            grid.AppendChild(thumb);
        }

        private static void AddConnector(FrameworkElementFactory grid, ConnectorOrientation orientation, VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            // The part name joins the orientation and a suffix, as Left to LeftConnector, which is
            // how Connectors finds it.
            FrameworkElementFactory connector = new FrameworkElementFactory(typeof(Connector), orientation + "Connector");
            connector.SetValue(Connector.OrientationProperty, orientation);
            connector.SetValue(VerticalAlignmentProperty, vertical);
            connector.SetValue(HorizontalAlignmentProperty, horizontal);
            grid.AppendChild(connector);
        }
    }
}
