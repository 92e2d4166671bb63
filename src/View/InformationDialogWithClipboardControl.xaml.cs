/*
 * Creating this control runs InitializeComponent, which loads its XAML-defined layout.
 */
namespace Cascade.View
{
    public partial class InformationDialogWithClipboardControl 
    {
        public InformationDialogWithClipboardControl()
        {
            InitializeComponent();
        }
    }
}
