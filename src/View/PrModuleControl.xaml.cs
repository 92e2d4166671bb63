/*
 * Hands this control once to its CrModuleViewModel for initialization, waiting until the control
 * has been laid out with a nonzero size.
 */
using Cascade.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    public partial class PrModuleControl : UserControl
    {
        private bool _VDOinitialized;

        public PrModuleControl()
        {
            InitializeComponent();
        }

        private void PrModuleControl_Loaded(object sender, EventArgs e)
        {
            // The cast throws if DataContext is not a CrModuleViewModel, even when initialization
            // has already happened.
            CrModuleViewModel vm = (CrModuleViewModel)this.DataContext;

            if (_VDOinitialized)
                return;

            // With either dimension still zero, nothing happens and the flag stays false, so a
            // later call can retry.
            if (this.ActualHeight > 0.0 && this.ActualWidth > 0.0)
            {
                vm.Initialize(this, null);
                _VDOinitialized = true;
            }
        }
    }
}
