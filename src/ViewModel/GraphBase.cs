using System;
using System.Collections.Generic;

namespace Cascade.ViewModel
{
    public class GraphBase : GraphInterface
    {
        public event EventHandler GraphItemChanged;
        public string GraphColor { get; set; }
        public double GraphXStart;
        public double GraphXStop;

        public virtual void OnGraphItemChanged()
        {
            GraphItemChanged?.Invoke(this, null);
        }

        /// <summary>
        /// A graph with no curve of its own draws nothing.
        /// </summary>
        public virtual List<TraceWithBounds> GetGraphTraces() => new List<TraceWithBounds>();

        /// <summary>
        /// Tells the listeners the graph has to be drawn again.
        /// </summary>
        protected void Dirty() => OnGraphItemChanged();

        public void SetXLimits(double start, double stop)
        {
            // Dirty is called both before and after the limits change, so listeners see the old
            // range and the new one.
            this.Dirty();
            GraphXStart = start;
            GraphXStop = stop;
            this.Dirty();
        }
    }
}
