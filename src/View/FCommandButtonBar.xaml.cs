/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Cascade.View;

public partial class FCommandButtonBar : UserControl
{
	public FCommandButtonBar()
	{
		InitializeComponent();
	}
}
