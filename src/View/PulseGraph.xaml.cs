/*
 * A WPF user control whose constructor builds its visual content from the paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for PulseGraph.xaml
    /// </summary>
    public partial class PulseGraph : UserControl
    {
        bool ready;

        public PulseGraph()
        {
            // Creates the XAML-defined elements, so nothing named in the markup exists before this
            // call.
            InitializeComponent();
        }

        private void PulseGraphContent_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
