using System.Windows;
using System.Windows.Media;

namespace Cascade.View
{
    /// <summary>
    /// Class representing part of a chart dedicated to result line
    /// </summary>
    public class ResultLinesCollection : IChartLineCollection
    {
        /// <summary>
        /// Holds the collection of points
        /// </summary>
        private PointCollection _collection;
        /// <summary>
        /// Points of the result line; null until assigned, and shared by reference.
        /// </summary>
        public PointCollection Collection
        {
            get { return _collection; }
            set { _collection = value; }
        }

        /// <summary>
        /// Holds the label, supposed to be displayed on the first point of the first line
        /// </summary>
        private string _traceLabel;
        /// <summary>
        /// Drawn only at the first point of the first line.
        /// </summary>
        public string TraceLabel
        {
            get { return _traceLabel; }
            set { _traceLabel = value; }
        }

        /// <summary>
        /// Holds the color for this result line
        /// </summary>
        private string _traceColor;
        /// <summary>
        /// Line color kept as a string for binding rather than a Brush.
        /// </summary>
        public string TraceColor
        {
            get { return _traceColor; }
            set { _traceColor = value; }
        }

        /// <summary>
        /// Holds the pattern for this result line
        /// </summary>
        private string _tracePattern;
        /// <summary>
        /// Dash pattern kept as a string; its format is left to whatever consumes it.
        /// </summary>
        public string TracePattern
        {
            get { return _tracePattern; }
            set { _tracePattern = value; }
        }
    }
}
