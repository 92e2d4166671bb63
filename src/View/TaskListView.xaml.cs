/*
 * WPF user control code-behind that, whenever the control is resized, caps its maximum width at a
 * quarter of its current width.
 */
using System;
using System.Windows.Controls;

namespace Cascade.View;

public partial class TaskListView : UserControl
{
	public TaskListView()
	{
		InitializeComponent();
		SizeChanged += TableListView_SizeChanged;
	}

	private void TableListView_SizeChanged(object? sender, EventArgs e)
	{
		UserControl? userControl = sender as UserControl;
		// An ActualWidth of 800 gives a MaxWidth of 200.
		userControl.MaxWidth = userControl.ActualWidth / 4;
	}
}
