using System.Windows;

namespace Cascade.View
{
    /// <summary>
    /// The template a report draws its graph with: the simple pulse graph control, bound to the
    /// graph view model it is given.
    /// </summary>
    public static class SimplePulseGraphStyles
    {
        public static DataTemplate GetGraphDataTemplate()
        {
            return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(PulseSimpleGraph)) };
        }
    }
}
