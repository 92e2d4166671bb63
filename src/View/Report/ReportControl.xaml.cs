/*
 * Code-behind for a report user control; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cascade.Model;
using Cascade.Model.Testplans;
using Cascade.ViewModel;
using Microsoft.Win32;

namespace Cascade.View.Report
{
	public partial class ReportControl : UserControl {
		public ReportControl() {
			this.InitializeComponent();
		}
	}
}
