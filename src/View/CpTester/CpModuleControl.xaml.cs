namespace Cascade.View.CpTester
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Cascade.ViewModel;
    
    
    /// <summary>
    /// CpModuleControl
    /// </summary>
    public partial class CpModuleControl : UserControl {
        public CpModuleControl() {
            InitializeComponent();
        }
        
        private void OnTestplanlistEvent(object sender, EventArgs e) {
        }
        
        private void OnItemMouseButton(object sender, MouseButtonEventArgs e) {
            // The hard cast throws InvalidCastException unless DataContext is a CrModuleViewModel;
            // a null DataContext passes through as null.
            CrModuleViewModel viewModel = (CrModuleViewModel)this.DataContext;
            // Each item click hands this view to the module's view model.
            DataContextBinder2.Bind(viewModel, this);
        }
    }
}
