using System.Linq;
using System.Windows;
using Cascade.ViewModel;
using Microsoft.Win32;

namespace Cascade.View
{
    /// <summary>
    /// Opens the dialog a view model asked for: file dialogs as the system's file dialogs, every
    /// other dialog in a DialogWindow showing its control.
    /// </summary>
    public static class NewDialog
    {
        public static void CreateNewDialog(object sender, Window owner, NewDialogEventArgs e)
        {
            DialogViewModel dialog = e.RequestedDialog;
            if (dialog is FileDialogViewModel fileDialog)
            {
                ShowFileDialog(fileDialog, owner);
                return;
            }

            var window = new DialogWindow { Owner = owner, DataContext = dialog };
            if (dialog.IsMaximizedByDefault)
                window.WindowState = WindowState.Maximized;
            if (dialog.IsFixed)
                window.ResizeMode = ResizeMode.NoResize;
            foreach (var binding in dialog.InputBindings)
                window.InputBindings.Add(binding);

            // A modal dialog returns only once closed, so the caller reads its result right after
            // ShowDialog.
            if (dialog.ShowModal)
                window.ShowDialog();
            else
                window.Show();
        }

        private static void ShowFileDialog(FileDialogViewModel dialog, Window owner)
        {
            FileDialog fileDialog = dialog is SaveFileDialogViewModel
                ? new SaveFileDialog()
                : new OpenFileDialog { Multiselect = dialog.MultiSelect };
            fileDialog.Title = dialog.Title;
            fileDialog.Filter = dialog.Filter;
            fileDialog.InitialDirectory = dialog.InitialFolder;
            fileDialog.FileName = dialog.InitialFileName ?? dialog.FileName;

            dialog.DialogResult = fileDialog.ShowDialog(owner) == true;
            dialog.IsFileSelected = dialog.DialogResult == true;
            if (dialog.IsFileSelected)
            {
                dialog.SelectedFile = fileDialog.FileName;
                dialog.SelectedFiles = fileDialog.FileNames.ToList();
            }
        }
    }
}
