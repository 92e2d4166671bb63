using System.Windows.Input;

namespace Cascade.ViewModel
{
    /// <summary>
    /// An information dialog with a title and a choice of OK, Next and Abort buttons.
    /// </summary>
    public class InformationDialogWithTitleViewModel : InformationDialogViewModel
    {
        private bool _OKButton = true;
        private bool _NextButton;
        private bool _AbortButton;

        public InformationDialogWithTitleViewModel()
        {
            // Next answers yes to the step shown, Abort no; OK only closes.
            NextCommand = new RelayCommand(o => Answer(true));
            AbortCommand = new RelayCommand(o => Answer(false));
        }

        public ICommand NextCommand { get; private set; }

        public ICommand AbortCommand { get; private set; }

        private void Answer(bool next)
        {
            DialogResult = next;
            Close();
        }

        public bool OKButton
        {
            get { return _OKButton; }
            set { _OKButton = value; RaisePropertyChanged("OKButton"); }
        }

        public bool NextButton
        {
            get { return _NextButton; }
            set { _NextButton = value; RaisePropertyChanged("NextButton"); }
        }

        public bool AbortButton
        {
            get { return _AbortButton; }
            set { _AbortButton = value; RaisePropertyChanged("AbortButton"); }
        }
    }
}
