/*
 * Code-behind for the test plan selection dialog: a double-clicked row hands its item to the view
 * model's open command.
 */
namespace Cascade.View
{
    using System;
    using Cascade.Model.Testplans;
    using Cascade.ViewModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public partial class TestPlanSelectionDialogControl : UserControl
    {
        public TestPlanSelectionDialogControl()
        {
            this.InitializeComponent();
        }

        private void grid_testPlans_MouseDoubleClick(object sender, EventArgs e)
        {
            // The sender, the row's item and the DataContext must have the cast types, or the
            // handler throws InvalidCastException.
            DataGridRow row = (DataGridRow)sender;
            TestPlanDataGridItemViewModel itemViewModel = (TestPlanDataGridItemViewModel)row.Item;
            UserTestPlanSelectionDialogViewModel viewModel = (UserTestPlanSelectionDialogViewModel)DataContext;
            // A double-clicked row opens its plan, as the Open button does.
            viewModel.OpenSelectedTestPlanCommand.Execute(itemViewModel);
        }
    }
}
