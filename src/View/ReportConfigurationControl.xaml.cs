using Cascade.ViewModel;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for ReportConfigurationControl.xaml
    /// </summary>
    public partial class ReportConfigurationControl : UserControl
    {
        public ReportConfigurationControl()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var viewModel = this.DataContext as ReportConfigurationViewModel;
            if (viewModel == null) return;
            // Runs only when the data context is already a ReportConfigurationViewModel at
            // template time; it then loads the client list the control shows.
            viewModel.FetchClientsAsync();
        }
    }
}
