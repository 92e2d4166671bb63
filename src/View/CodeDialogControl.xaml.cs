namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for CodeDialogControl.xaml
    /// </summary>
    public partial class CodeDialogControl 
    {
        /// <summary>
        /// Loads the layout declared for this partial class.
        /// </summary>
        public CodeDialogControl()
        {
            InitializeComponent();
        }
    }
}
