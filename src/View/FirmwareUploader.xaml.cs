/*
 * Constructs the uploader view by loading its XAML-declared layout through InitializeComponent.
 */
namespace Cascade.View
{
    public partial class FirmwareUploader
    {
        public FirmwareUploader()
        {
            InitializeComponent();
        }
    }
}
