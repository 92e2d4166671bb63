/*
 * Enumerations for how a chart trace is scaled and drawn, both backed by uint.
 */
namespace Cascade.ViewModel
{
    public enum TraceScaling : uint
    {
        TRACE_SCALING_NORMAL,
        TRACE_SCALING_IGNORE,
        AdditiveAutoScaling
    };

    public enum TraceType : uint
    {
        TRACE_TYPE_LINE,
        TRACE_TYPE_DASHED,
        Scatter
    }
}
