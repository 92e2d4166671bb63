/*
 * Save-dialog view model that takes all its behaviour from FileDialogViewModel.
 */
namespace Cascade.ViewModel {

    #region Class: SaveFileDialogViewModel

    public class SaveFileDialogViewModel : FileDialogViewModel {

        #region Constructor

        public SaveFileDialogViewModel() {
        }

        #endregion
        
    }
    #endregion

}
