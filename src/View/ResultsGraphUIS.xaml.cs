/*
 * WPF user control with no code logic, so its XAML supplies all visuals.
 */
namespace Cascade.View
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    public partial class ResultsGraphUIS : UserControl
    {
        public ResultsGraphUIS()
        {
            this.InitializeComponent();
        }
    }
}
