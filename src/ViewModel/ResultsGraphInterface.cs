using System;
using System.Collections.Generic;

namespace Cascade.ViewModel
{
    /// <summary>
    /// This is the interface used to display Pressure Curve in Graphing Control.
    /// </summary>
    public interface ResultsGraphInterface
    {
        /// <summary>
        /// The update copies this value into each returned trace's name.
        /// </summary>
        string GraphColor { get; set; }

        /// <summary>
        /// Occurs when setting Pressure Curve Data. It will notify Graphing to display the items
        /// </summary>
        event EventHandler GraphItemChanged;

        void OnGraphItemChanged();

        /// <summary>
        /// May return null, in which case the source adds no lines.
        /// </summary>
        List<TraceWithBounds> GetGraphTraces();
    }
}
