using System.Windows.Input;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Asks for one line of text; Result is OK only when OK was pressed with a text entered.
    /// </summary>
    public class InputDialogViewModel : DialogViewModel
    {
        private string _message;
        private string _text = "";

        public InputDialogViewModel()
        {
            OkCommand = new RelayCommand(o => Ok());
            CancelCommand = new RelayCommand(o => Close());
        }

        public InputDialogViewModel(string message, string text)
            : this()
        {
            Message = message;
            Text = text;
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; RaisePropertyChanged("Message"); }
        }

        public void SetMessage(string message) => Message = message;

        public string Text
        {
            get { return _text; }
            set { _text = value; RaisePropertyChanged("Text"); }
        }

        /// <summary>
        /// The name some callers read the entered text under.
        /// </summary>
        public string Input => Text;

        public InputDialogResult Result { get; protected set; }

        public ICommand OkCommand { get; protected set; }

        public ICommand CancelCommand { get; protected set; }

        /// <summary>
        /// An empty field is refused: the dialog stays open and the result stays Cancel.
        /// </summary>
        protected void Ok()
        {
            if (string.IsNullOrEmpty(Text))
                return;
            Result = InputDialogResult.OK;
            DialogResult = true;
            Close();
        }
    }
}
