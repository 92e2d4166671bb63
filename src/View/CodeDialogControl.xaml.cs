namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for _InformationDialogControl.xaml
    /// </summary>
    public partial class CodeDialogControl 
    {
        /// <summary>
        /// Loads the layout declared for this partial class; the file name differs from the class
        /// name.
        /// </summary>
        public CodeDialogControl()
        {
            InitializeComponent();
        }
    }
}
