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

	/// <summary>
	/// Runs after the list has handed the new selection to SelectedInjector: the chosen injector's
	/// plans are loaded and the buttons (Open among them) follow it.
	/// </summary>
	private void OnSelectionChanged(object _, SelectionChangedEventArgs _1)
	{
		((FactoryTestPlanSelectionDialogViewModel)base.DataContext).CheckInjectorCommand.Execute(null);
	}

	public FactoryTestplanSelectionDialogControl()
	{
		InitializeComponent();
	}
}
