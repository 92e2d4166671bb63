using System.Windows.Input;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Asks for a password and checks it against the one its caller gives; DialogResult is true
    /// only for the right password.
    /// </summary>
    public class PWInputDialogViewModel : DialogViewModel
    {
        private readonly string _password;

        public PWInputDialogViewModel(string password)
        {
            _password = password;
            OkCommand = new RelayCommand(o => Ok());
        }

        /// <summary>
        /// Copied in by the view from its PasswordBox before OkCommand runs.
        /// </summary>
        public string InputString { get; set; }

        public ICommand OkCommand { get; private set; }

        private void Ok()
        {
            // No password set lets nothing pass.
            DialogResult = !string.IsNullOrEmpty(_password) && InputString == _password;
            Close();
        }
    }
}
