using System.Windows.Controls;

namespace Cascade.View.CpTester
{
    /// <summary>
    /// Interaction logic for BackflowControl.xaml
    /// </summary>
    public partial class BackflowControl : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the elements declared in the XAML file.
        /// </summary>
        public BackflowControl()
        {
            InitializeComponent();
        }
    }
}
