/*
 * Contract for one chart line: a WPF point collection and a label for its trace.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cascade.View
{
    public interface IChartLineCollection
    {
        PointCollection Collection { get; set; }
        string TraceLabel { get; set; }
    }
}
