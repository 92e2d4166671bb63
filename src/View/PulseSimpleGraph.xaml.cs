/*
 * User control whose handler re-renders a TabControl's items about 100 ms after its selection
 * changes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for PulseSimpleGraph.xaml
    /// </summary>
    public partial class PulseSimpleGraph : UserControl
    {
        public PulseSimpleGraph()
        {
            InitializeComponent();
        }

        private async void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tabControl = (TabControl)sender;
            // Awaiting returns control first, so Refresh runs later on the UI thread, after this
            // selection event has finished.
            await Task.Delay(100);
            tabControl.Items.Refresh();
        }
    }
}
