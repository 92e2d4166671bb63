using System.Windows.Input;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Asks a question; Result tells the caller which button closed the dialog.
    /// </summary>
    public class ConfirmationDialogViewModel : DialogViewModel
    {
        private string _message;

        public ConfirmationDialogViewModel()
        {
            YesCommand = new RelayCommand(o => Answer(ConfirmationDialogResult.Yes));
            NoCommand = new RelayCommand(o => Answer(ConfirmationDialogResult.No));
            CancelCommand = new RelayCommand(o => Answer(ConfirmationDialogResult.Cancel));
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; RaisePropertyChanged("Message"); }
        }

        /// <summary>
        /// Stays Cancel when the window is closed without an answer.
        /// </summary>
        public ConfirmationDialogResult Result { get; private set; }

        public ICommand YesCommand { get; private set; }

        public ICommand NoCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        private void Answer(ConfirmationDialogResult result)
        {
            Result = result;
            DialogResult = result == ConfirmationDialogResult.Yes;
            Close();
        }
    }
}
