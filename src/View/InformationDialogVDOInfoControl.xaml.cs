/*
 * Defines a user control for an information dialog whose constructor only builds the content
 * declared in the matching XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for InformationDialogVDOInfoControl.xaml
    /// </summary>
    public partial class InformationDialogVDOInfoControl : UserControl
    {
        public InformationDialogVDOInfoControl()
        {
            InitializeComponent();
        }
    }
}
