namespace Cascade.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interface logic for InformationDialogWithTitleControl.xaml
    /// </summary>
    public partial class InformationDialogWithTitleControl : System.Windows.Controls.UserControl,
        System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InformationDialogWithTitleControl" /> class.
        /// Default constructor of the inforrmation dialog.
        /// </summary>
        public InformationDialogWithTitleControl()
        {
            // Loads the layout declared in the XAML, including any title element; code reading
            // named elements must come after this call, since they are unset before it.
            this.InitializeComponent();
        }
    }
}
