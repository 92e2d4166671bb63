/*
 * Code-behind that ties the grid layout to the CrModuleViewModel held in DataContext. Signal calls
 * the view model's Initialize once, on the first event where the control has a nonzero width or
 * height. Finishing a splitter drag copies three column widths into the view model and saves them.
 * The reverse handler writes those widths back to the grid, then calls onInit.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Cascade.Model;


using Cascade.ViewModel;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for CrModuleControl.xaml
    /// </summary>
    public partial class CrModuleControl : UserControl
    {
        /// <summary>
        /// Set after the first Initialize call, so later Signal events skip it.
        /// </summary>
        bool init=false;

        public CrModuleControl()
        {
            InitializeComponent();
        }

        private void Signal(object sender, EventArgs e)
        {
            CrModuleViewModel vm = (CrModuleViewModel)this.DataContext;

            if (init == false && (this.ActualWidth > 0 || this.ActualHeight > 0))
            {
                vm.Initialize(this, null);
                init = true;
            }
        }

        private void GridSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            CrModuleViewModel vm = (CrModuleViewModel)this.DataContext;
            // Only grid columns 0, 2 and 6 are stored; each width is truncated to int, so 120.7 is
            // saved as 120.
            vm.col1w = (int)this.Maingrid.ColumnDefinitions[0].Width.Value;
            vm.col2w = (int)this.Maingrid.ColumnDefinitions[2].Width.Value;
            vm.col4w = (int)this.Maingrid.ColumnDefinitions[6].Width.Value;
            vm.SaveLayout();
            ErrorLogger.Log("Column widths stored");
        }

        void svideo_ChangedSpaltenbreite(object sender, DependencyPropertyChangedEventArgs p)
        {
            CrModuleViewModel vm = (CrModuleViewModel)this.DataContext;
            if (vm == null) return;
            this.Maingrid.ColumnDefinitions[0].Width = new GridLength(vm.col1w);
            this.Maingrid.ColumnDefinitions[2].Width = new GridLength(vm.col2w);
            this.Maingrid.ColumnDefinitions[6].Width = new GridLength(vm.col4w);
            vm.onInit();
        }
    }
}
