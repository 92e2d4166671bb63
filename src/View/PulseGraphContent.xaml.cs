using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for graph object
    /// </summary>
    public partial class PulseGraphContent : UserControl
    {
        public PulseGraphContent()
        {
            // Loads the XAML layout, whose grid background is the graph image stretched to fill
            // the control.
            InitializeComponent();
        }
    }
}
