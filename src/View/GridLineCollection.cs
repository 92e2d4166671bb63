using System.Windows;
using System.Windows.Media;

namespace Cascade.View
{
    /// <summary>
    /// Class representing part of a chart dedicated to the grid line
    /// </summary>
    public class GridLineCollection : IChartLineCollection
    {
        //Collection of Points to form the grid lines
        private PointCollection _collection;
        /// <summary>
        /// Points forming the grid lines; the stored reference is shared, not copied.
        /// </summary>
        public PointCollection Collection
        {
            get { return _collection; }
            set { _collection = value; }
        }

        //Label, supposed to be displayed on the first point of the line
        private string _traceLabel;
        /// <summary>
        /// Shown at the first point of the line only.
        /// </summary>
        public string TraceLabel
        {
            get { return _traceLabel; }
            set { _traceLabel = value; }
        }
    }
}
