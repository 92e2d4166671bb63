using System.Windows;
using System.Windows.Input;

namespace Cascade.ViewModel
{
    /// <summary>
    /// An information dialog whose text can be copied to the clipboard.
    /// </summary>
    public class InformationDialogWithClipboardViewModel : InformationDialogViewModel
    {
        public InformationDialogWithClipboardViewModel(string message)
            : base(message)
        {
            CopyCommand = new RelayCommand(o => Clipboard.SetText(Text ?? ""));
        }

        public ICommand CopyCommand { get; private set; }
    }
}
