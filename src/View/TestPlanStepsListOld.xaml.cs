/*
 * Code-behind forwarding a double-click on the steps list to the module view model's show-detail
 * command.
 */
using Cascade.Model;
using Cascade.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for TestPlanStepsListOld.xaml
    /// </summary>
    public partial class TestPlanStepsListOld : UserControl
    {
        public TestPlanStepsListOld()
        {
            this.InitializeComponent();
        }

        private void TestPlanStepsListIndex_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Throws an invalid cast unless the DataContext is a CrModuleViewModel.
            CrModuleViewModel testplanList = (CrModuleViewModel)this.DataContext;
            // Passes this control, not the clicked item, as the command parameter.
            testplanList.ShowdetailCommand.Execute(this);
        }

        private void Testplanlist_SelectionChanged(object sender, EventArgs e)
        {
        }
    }
}
