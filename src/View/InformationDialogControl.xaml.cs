/*
 * Builds the dialog control; InitializeComponent loads its XAML-defined elements and must run
 * before they are used.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for InformationDialogControl.xaml
    /// </summary>
    public partial class InformationDialogControl : UserControl
    {
        public InformationDialogControl()
        {
            InitializeComponent();
        }
    }
}
