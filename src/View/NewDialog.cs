using System.Windows;
using Cascade.ViewModel;

namespace Cascade.View
{
    /// <summary>
    /// Shows a dialog a view model asked for in a DialogWindow owned by the window that hosts the
    /// asking view model.
    /// </summary>
    public static class NewDialog
    {
        public static void CreateNewDialog(Cascade.ViewModel.ViewModel sender, Window owner, NewDialogEventArgs e)
        {
            DialogWindow window = new DialogWindow();
            window.Owner = owner;
            window.DataContext = e.Dialog;
            if (e.Dialog.ShowModal)
                window.ShowDialog();
            else
                window.Show();
        }
    }
}
