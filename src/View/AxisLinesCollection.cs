using System.Windows;
using System.Windows.Media;

namespace Cascade.View
{
    /// <summary>
    /// Class representing part of a chart dedicated to the axis
    /// </summary>

    public class AxisLinesCollection : IChartLineCollection
    {
        /// <summary>
        /// Holds the collection of points
        /// </summary>
        private PointCollection _collection;
        /// <summary>
        /// Holds the collection of points
        /// </summary>
        public PointCollection Collection
        {
            // Returns the stored reference; edits to the PointCollection show through to every
            // holder of it.
            get { return _collection; }
            set { _collection = value; }
        }

        /// <summary>
        /// Holds the label, supposed to be displayed on the first point of the first line
        /// </summary>
        private string _traceLabel;
        /// <summary>
        /// Holds the label, supposed to be displayed on the first point of the first line
        /// </summary>
        public string TraceLabel
        {
            // The label applies only to the first point of the first line, not to each line.
            get { return _traceLabel; }
            set { _traceLabel = value; }
        }
    }
}
