/*
 * WPF user control code-behind that loads its XAML and briefly awaits a short delay when tab
 * selection changes.
 */
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Cascade.View;

public partial class ResponseGraph : UserControl
{
	public ResponseGraph()
	{
		InitializeComponent();
	}

	async private void tabcontrol1_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		TabControl tabControl = (TabControl)sender;
		await Task.Delay(10);
	}
}
