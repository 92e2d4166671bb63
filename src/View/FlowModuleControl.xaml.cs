using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for FlowModuleControl.xaml
    /// </summary>
    public partial class FlowModuleControl : UserControl
    {
        public FlowModuleControl()
        {
            // InitializeComponent loads the XAML layout; without it the control renders empty.
            InitializeComponent();
        }
    }
}
