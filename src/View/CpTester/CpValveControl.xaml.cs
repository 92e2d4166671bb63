/*
 * WPF user control whose constructor just loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Cascade.View.CpTester
{
    public partial class CpValveControl : UserControl
    {
		public CpValveControl() => InitializeComponent();
    }
}
