using System.Windows;
using System.Windows.Media;

namespace Cascade.View
{
    /// <summary>
    /// Class representing part of a chart dedicated to limit line
    /// </summary>
    public class BoundsLinesCollection : IChartLineCollection
    {
        /// <summary>
        /// Holds the collection of points
        /// </summary>
        private PointCollection _collection;
        /// <summary>
        /// Points of the limit line; null until assigned.
        /// </summary>
        public PointCollection Collection
        {
            get { return _collection; }
            set { _collection = value; }
        }

        /// <summary>
        /// Holds the label, supposed to be displayed on the first point of the line
        /// </summary>
        private string _traceLabel;
        /// <summary>
        /// Drawn at the first point of the line only.
        /// </summary>
        public string TraceLabel
        {
            get { return _traceLabel; }
            set { _traceLabel = value; }
        }

        /// <summary>
        /// Holds the bounds line color
        /// </summary>
        private string _traceColor;
        /// <summary>
        /// Color kept as a string; its form is whatever the consuming binding accepts.
        /// </summary>
        public string TraceColor
        {
            get { return _traceColor; }
            set { _traceColor = value; }
        }

    }
}
