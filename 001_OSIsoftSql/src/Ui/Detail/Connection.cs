using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace OSIsoft.Sql.Ui.Detail
{
    /// <summary>
    /// A line on the designer canvas from a source connector to a sink connector; it follows the two
    /// items as they move or resize.
    /// </summary>
    public class Connection : Shape
    {
        private Geometry geometry = Geometry.Empty;

        public Connection(Connector source, Connector sink)
        {
            Source = source;
            Sink = sink;
            Stroke = Brushes.Gray;
            StrokeThickness = 1.5;
            IsHitTestVisible = false;
            source.LayoutUpdated += Connector_LayoutUpdated;
            sink.LayoutUpdated += Connector_LayoutUpdated;
        }

        public Connector Source { get; private set; }

        public Connector Sink { get; private set; }

        protected override Geometry DefiningGeometry
        {
            get { return geometry; }
        }

        /// <summary>Redraws the line when an end has moved.</summary>
        private void Connector_LayoutUpdated(object sender, EventArgs e)
        {
            Visual canvas = VisualParent as Visual;
            if (canvas == null || !Source.IsDescendantOf(canvas) || !Sink.IsDescendantOf(canvas))
            {
                return;
            }
            Point start = Source.GetPosition(canvas);
            Point end = Sink.GetPosition(canvas);
            LineGeometry line = geometry as LineGeometry;
            if (line == null || line.StartPoint != start || line.EndPoint != end)
            {
                geometry = new LineGeometry(start, end);
                InvalidateMeasure();
                InvalidateVisual();
            }
        }
    }
}
