using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OSIsoft.Sql.Ui.Detail
{
    /// <summary>
    /// A point on one edge of a designer item where a connection line ends.
    /// </summary>
    public class Connector : Control
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(ConnectorOrientation), typeof(Connector), new FrameworkPropertyMetadata(ConnectorOrientation.None));

        public Connector()
        {
            Width = 8;
            Height = 8;
        }

        public ConnectorOrientation Orientation
        {
            get { return (ConnectorOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>The designer item whose template holds this connector.</summary>
        public DesignerItem ParentDesignerItem
        {
            get { return TemplatedParent as DesignerItem; }
        }

        /// <summary>The connector's centre in the coordinates of the given canvas.</summary>
        public Point GetPosition(Visual canvas)
        {
            return TransformToAncestor(canvas).Transform(new Point(ActualWidth / 2, ActualHeight / 2));
        }
    }
}
