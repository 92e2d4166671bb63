namespace Cascade.ViewModel
{
    /// <summary>
    /// Decouples view models from the windows that show dialogs.
    /// </summary>
    public interface IDialogHandler
    {
        /// <summary>
        /// Create a new dialog window.
        /// </summary>
        void ShowDialog(DialogViewModel dialog);
    }
}
