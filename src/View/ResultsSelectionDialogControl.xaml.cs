/*
 * Turns a double-click on a results grid row into the dialog view model's open-selected-test-plan
 * command.
 */
using Cascade.ViewModel;
using System;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for ResultsSelectionDialogControl.xaml
    /// </summary>
    public partial class ResultsSelectionDialogControl : UserControl
    {
        public ResultsSelectionDialogControl()
        {
            this.InitializeComponent();
        }

        private void Control_MouseDoubleClick(object sender, EventArgs e)
        {
            // Sender must be a DataGridRow; anything else throws on the cast.
            var row = (DataGridRow)sender;
            var dataGridItem = (TestPlanDataGridItemViewModel)row.Item;
            var resultsSelectionDialogViewModel = (ResultsSelectionDialogViewModel)this.DataContext;
            // DataContext must be a ResultsSelectionDialogViewModel; the control itself is passed
            // as the command parameter.
            resultsSelectionDialogViewModel.OpenSelectedTestPlanCommand.Execute(this);
        }

    }
}
