/*
 * View model for an information dialog with a picture: it sets title and message, turns the Next
 * and Abort button flags on and turns OK off.
 */
namespace Cascade.ViewModel
{
    public class InformationDialogWithPictureViewModel : InformationDialogWithTitleViewModel
    {
        private string _Picture;
        /// <summary>
        /// Passes empty strings to the two-argument constructor so the button setup still applies.
        /// </summary>
        public InformationDialogWithPictureViewModel()
          : this("", "")
        { }
        public InformationDialogWithPictureViewModel(string title, string message)
        {
            Title = title;
            Message = message;
            NextButton = true;
            AbortButton = true;
            OKButton = false;
        }

        public string Picture
        {
            get { return _Picture; }
            // The notification lets bound views refresh the picture.
            set { _Picture = value; RaisePropertyChanged("Picture");  }
        }
    }
}
