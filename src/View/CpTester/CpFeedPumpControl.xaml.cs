/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML.
 */
namespace Cascade.View.CpTester
{
    using System.Windows.Controls;
    
    
    /// <summary>
    /// CpFeedPumpControl
    /// </summary>
    public partial class CpFeedPumpControl : UserControl {
        public CpFeedPumpControl() {
            // Without this call, the elements declared in XAML are never built.
            InitializeComponent();
        }
    }
}
