/*
 * WPF user control whose whole layout and content come from its XAML.
 */
namespace Cascade.View
{
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// MDPGraph.xaml 的交互逻辑
    /// </summary>
    public partial class MDPGraph : UserControl
    {
        public MDPGraph()
        {
            // Builds that element tree.
            this.InitializeComponent();
        }
    }
}
