/*
 * Contract for a graph source: a color, a list of traces with bounds, an x-axis range setter, and
 * a change event with a method to signal it.
 */
namespace Cascade.ViewModel
{
    using System;
    using System.Collections.Generic;

    public interface GraphInterface
    {
        string GraphColor
        {
            get;
            set;
        }

        List<TraceWithBounds> GetGraphTraces();

        void SetXLimits(double start, double stop);

        event EventHandler GraphItemChanged;

        void OnGraphItemChanged();

    }
}
