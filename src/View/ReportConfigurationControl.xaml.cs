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
            // template time; otherwise binding, commands and the value are skipped.
            ViewModelBinder2.Bind(viewModel);
            ViewModelCommandBinder.BindCommands(viewModel);
            // Id extracted from the view model's source is written back into that view model,
            // after binding and commands are set up.
            ViewModelValueSetter.SetValue(viewModel, IdExtractor.ExtractId(ViewModelSourceGetter.GetSource(viewModel)));
        }
    }
}
