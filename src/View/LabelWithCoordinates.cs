using Cascade.Resources;
using Cascade.ViewModel;
using System.Windows;

namespace Cascade.View
{
    /// <summary>
    /// Class to represent chart line label with relative coordinates
    /// </summary>
    public class LabelWithCoordinates
    {
        /// <summary>
        /// Holds the text content to be displayed on the chart
        /// </summary>
        private string _content;
        /// <summary>
        /// Holds the text content to be displayed on the chart
        /// </summary>
        public string Content
        {
            // Text drawn on the chart; may be null.
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Holds the relative X coordinate for the text label
        /// </summary>
        private double _x;
        /// <summary>
        /// Holds the relative X coordinate for the text label
        /// </summary>
        public double X
        {
            // Relative rather than absolute coordinate, so the label stays placed when the chart
            // resizes.
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Holds the relative Y coordinate for the text label
        /// </summary>
        private double _y;
        /// <summary>
        /// Holds the relative Y coordinate for the text label
        /// </summary>
        public double Y
        {
            // Relative Y coordinate; no range is enforced.
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public LabelWithCoordinates(string content, double x, double y)
        {
            // Values go through the setters unchanged; no clamping or validation happens here.
            Content = content;
            X = x;
            Y = y;
        }
    }
}
