/*
 * WPF user control whose content is built from XAML in its constructor.
 */
namespace Cascade.View
{
    using System.Windows;
    using System.Windows.Controls;
    public partial class TargetParametersDialogControl : UserControl
    {
        public TargetParametersDialogControl()
        {
            this.InitializeComponent();
        }
    }
}
