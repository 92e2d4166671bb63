using System.IO;
using Cascade.ViewModel;
using Xunit;

namespace Cascade.Tests
{
    public class DialogTests
    {
        [Fact]
        public void OpenFileDialogReportsAChosenFileOnlyWhenAcceptedAndPresent()
        {
            string path = Path.GetTempFileName();
            try
            {
                var dialog = new OpenFileDialogViewModel { Filter = "Text files (*.txt)|*.txt" };
                dialog.FileName = path;
                // An existing file is not reported until the dialog has been accepted.
                Assert.False(dialog.FileExists);

                dialog.DialogResult = true;
                // Once accepted, SelectedFile is the file name exactly as given.
                Assert.True(dialog.FileExists);
                Assert.Equal(path, dialog.SelectedFile);

                // After acceptance the file is still checked on disk, so a missing path reads
                // false.
                dialog.FileName = path + ".missing";
                Assert.False(dialog.FileExists);
            }
            finally
            {
                // GetTempFileName creates the file, so it is deleted whatever the asserts do.
                File.Delete(path);
            }
        }
    }
}

namespace Cascade.Tests
{
    using System.Collections.Generic;
    using Cascade.ViewModel;
    using Xunit;

    public class ModuleDialogTests
    {
        [Fact]
        public void AModuleHandsTheDialogItAsksForToItsWindowAndReadsItsAnswer()
        {
            var module = new TestModuleViewModel();
            var asked = new List<DialogViewModel>();
            // The window's part: it shows the dialog; here the user answers Yes at once.
            module.NewDialog += (s, e) =>
            {
                asked.Add(e.RequestedDialog);
                ((ConfirmationDialogViewModel)e.RequestedDialog).YesCommand.Execute(null);
            };

            var question = new ConfirmationDialogViewModel();
            // The handler answers inside ShowDialog, so Result is already set when the call
            // returns.
            module.ShowDialog(question);

            Assert.Equal(new DialogViewModel[] { question }, asked);
            Assert.Equal(ConfirmationDialogResult.Yes, question.Result);
        }
    }
}
