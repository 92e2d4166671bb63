using Cascade.Model.Coding;
using Cascade.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Code behind for C3iDisplay user control
    /// </summary>
    public partial class C3iDisplay : UserControl
    {
        #region public functions

        /// <summary>
        /// Constructor
        /// </summary>
        public C3iDisplay()
        {
            // Must run first so the XAML-defined content exists before the control is used.
            InitializeComponent();
        }
 
        #endregion public functions

    }
}
