using System;
using System.Windows.Controls;
using Cascade.ViewModel;

namespace Cascade.View;

public partial class FactoryTestplanSelectionDialogControl : UserControl
{
	/// <summary>
	/// Wired per ListViewItem through the item container style, so double-clicks on empty list
	/// space never reach this handler.
	/// </summary>
	private void OnItemDoubleClick(object _, EventArgs _1)
	{
		// The cast throws unless DataContext is this view model.
		FactoryTestPlanSelectionDialogViewModel factoryTestPlanSelectionDialogViewModel = (FactoryTestPlanSelectionDialogViewModel)base.DataContext;
		factoryTestPlanSelectionDialogViewModel.DialogResult = null;
	}

	public FactoryTestplanSelectionDialogControl()
	{
		InitializeComponent();
	}
}
