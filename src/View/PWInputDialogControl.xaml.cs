/*
 * Code-behind for a password dialog: when the done button is clicked, it copies the password into
 * the bound view model and runs that model's OK command.
 */
using Cascade.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for PWInputDialogControl.xaml
    /// </summary>
    public partial class PWInputDialogControl : UserControl
    {
        public PWInputDialogControl()
        {
            InitializeComponent();
        }
        private void pwinputDone_Click(object sender, RoutedEventArgs e)
        {
            var dataContext = DataContext as PWInputDialogViewModel;
            // The password is copied by hand because PasswordBox.Password is not a dependency
            // property and cannot be data-bound.
            dataContext.InputString = pwinputbox.Password;
            dataContext.OkCommand.Execute(this);
        }
    }
}
