namespace Cascade.ViewModel
{
    // Outlined helpers of the modules for making and opening information dialogs; each forwards
    // to the one NewDialog mechanism (IDialogHandler.ShowDialog).
    internal static class DialogPresenter
    {
        internal static void uek(IDialogHandler handler, DialogViewModel dialog) => handler.ShowDialog(dialog);
    }

    internal static class DialogFactory
    {
        internal static InformationDialogViewModel uei(string message) => new InformationDialogViewModel(message);
    }

    internal static class DialogFactory2
    {
        internal static InformationDialogViewModel ues() => new InformationDialogViewModel();
    }

    internal static class DialogContentSetter
    {
        internal static void uew(InformationDialogViewModel dialog, string message) => dialog.Message = message;
    }
}
