/*
 * Builds this control's visual content from its XAML markup when constructed.
 */
namespace Cascade.View
{
    public partial class ConfirmationDialogControl 
    {
        public ConfirmationDialogControl()
        {
            InitializeComponent();
        }
    }
}
