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
            // The hard cast throws InvalidCastException unless DataContext is a CpModuleViewModel,
            // the module this view is chosen for; a null DataContext passes through as null.
            CpModuleViewModel viewModel = (CpModuleViewModel)this.DataContext;
            // Each item click binds this view to the module's view model again.
            this.DataContext = viewModel;
        }
    }
}
