/*
 * A user control whose content comes entirely from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
  public partial class ResultsGraph : UserControl
  {
    public ResultsGraph()
    {
      this.InitializeComponent();
    }
  }
}
