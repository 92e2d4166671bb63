/*
 * Code-behind for a module view that keeps four grid column widths in step with its
 * CrModuleViewModel. When a data context arrives, it copies the stored widths into the grid and
 * then calls onInit. After a splitter drag, it writes the current widths back and saves the
 * layout. The view model's Initialize runs once the control first has a size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Cascade.ViewModel;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for CrUISModuleControl.xaml
    /// </summary>
    public partial class CrUISModuleControl : UserControl
    {
        /// <summary>
        /// Set once and never reset, so later calls of that handler do nothing.
        /// </summary>
        private bool layoutInitialized;

        public CrUISModuleControl()
        {
            layoutInitialized = false;
            InitializeComponent();
        }

        private void OpenTestPlan_Executed(object sender, EventArgs e)
        {
            CrModuleViewModel thisViewModel = (CrModuleViewModel)this.DataContext;
            // LayoutUpdated fires after every layout pass, so this flag makes the module start
            // only once, on the first pass where the control has a nonzero width or height.
            bool ready = !layoutInitialized && (this.ActualWidth > 0 || this.ActualHeight > 0);
            if (!ready) return;
            layoutInitialized = true;
            // The control passes itself as the first argument.
            thisViewModel.Initialize(this, null);
        }

        private void TestPlanStepsList_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void GridSplitter_DragCompleted_1(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            CrModuleViewModel thisViewModel = (CrModuleViewModel)this.DataContext;
            ErrorLogger.Log("GridSplitter_DragCompleted");
            // Widths are cast to int, which truncates: a 150.7 width is stored as 150. Only
            // even-indexed columns are read.
            thisViewModel.col1w = (int)Maingrid.ColumnDefinitions[0].Width.Value;
            thisViewModel.col2w = (int)Maingrid.ColumnDefinitions[2].Width.Value;
            thisViewModel.col3w = (int)Maingrid.ColumnDefinitions[4].Width.Value;
            thisViewModel.col4w = (int)Maingrid.ColumnDefinitions[6].Width.Value;
            thisViewModel.SaveLayout();
        }

        private void NotImperial_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CrModuleViewModel thisViewModel = (CrModuleViewModel)this.DataContext;
            // The data context can become null, so return before touching the columns.
            if (thisViewModel == null) return;
            // GridLength(double) makes pixel widths from the stored integers.
            Maingrid.ColumnDefinitions[0].Width = new GridLength(thisViewModel.col1w);
            Maingrid.ColumnDefinitions[2].Width = new GridLength(thisViewModel.col2w);
            Maingrid.ColumnDefinitions[4].Width = new GridLength(thisViewModel.col3w);
            Maingrid.ColumnDefinitions[6].Width = new GridLength(thisViewModel.col4w);
            // onInit runs only after the widths are applied.
            thisViewModel.onInit();
        }
    }
}
