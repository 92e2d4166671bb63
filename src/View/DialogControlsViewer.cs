namespace Cascade.View
{
    /// <summary>
    /// Interface logic for SoftwareOptionsDialogControl.xaml
    /// </summary>
    public partial class SoftwareOptionsDialogControl :
        System.Windows.Controls.UserControl,
        System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Instantiates a new instance of the software option dialog control class.
        /// </summary>
        public SoftwareOptionsDialogControl()
        {
            // InitializeComponent is generated from the matching XAML and loads the declared
            // layout; it must run before any named element of the panel is touched, or those
            // fields are still null.
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// Interface logic for LicenseManagerControl.xaml
    /// </summary>
    public partial class LicenseManagerControl :
        System.Windows.Controls.UserControl,
        System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Instantiates a new instance of the license manager control class.
        /// </summary>
        public LicenseManagerControl()
        {
            // Loads the licence manager layout from its XAML; named elements exist only after this
            // call returns.
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// Interface logic for CorrectionDialogControl.xaml
    /// </summary>
    public partial class CorrectionDialogControl : System.Windows.Controls.UserControl,
        System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Instantiates a new instance of the correction dialog control class.
        /// </summary>
        public CorrectionDialogControl()
        {
            // Loads the correction layout from its XAML, so any logic added to this constructor
            // belongs after the call.
            this.InitializeComponent();
        }
    }
}
