using System.Windows.Media;
namespace Cascade.ViewModel
{
    /// <summary>
    /// Fields, not properties, so WPF cannot bind to these values directly.
    /// </summary>
    public class ResultTrace
    {
        public PointCollection Trace;
        public string TraceLabel;
        public string TraceColor;

        // Determines for which graphview the trace will be drawn in
        public TraceType TraceType;

        // Dedermines which y scaling mode is used in which plot
        public TraceScaling TraceScalingMode;

    }
}
