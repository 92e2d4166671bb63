using System.Windows;
using System.Windows.Media;

namespace Cascade.View
{
    /// <summary>
    /// Class representing part of a chart dedicated to bound polygons
    /// </summary>
    public class BoundsPolygonsCollection: IChartLineCollection
    {
        /// <summary>
        /// Holds the collection of points
        /// </summary>
        private PointCollection _collection;
        /// <summary>
        /// Polygon vertices in order; the stored reference is shared with the caller.
        /// </summary>
        public PointCollection Collection
        {
            get { return _collection; }
            set { _collection = value; }
        }

        /// <summary>
        /// Holds the label, supposed to be displayed on the first point of the polygon
        /// </summary>
        private string _traceLabel;
        /// <summary>
        /// Drawn at the first point of the polygon.
        /// </summary>
        public string TraceLabel
        {
            get { return _traceLabel; }
            set { _traceLabel = value; }
        }

        /// <summary>
        /// Holds the polygon fill color
        /// </summary>
        private string _traceColor;
        /// <summary>
        /// Fill color kept as a string, not a Brush.
        /// </summary>
        public string TraceColor
        {
            get { return _traceColor; }
            set { _traceColor = value; }
        }

    }
}
