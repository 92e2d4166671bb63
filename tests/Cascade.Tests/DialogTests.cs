using System.IO;
using Cascade.ViewModel;
using Xunit;

namespace Cascade.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ConfirmationReturnsTheAnswerGivenAndClosesTheDialog()
        {
            var dialog = new ConfirmationDialogViewModel();
            bool closed = false;
            dialog.CloseRequested += (s, e) => closed = true;

            Assert.Equal(ConfirmationDialogResult.Cancel, dialog.Result);
            dialog.NoCommand.Execute(null);

            Assert.Equal(ConfirmationDialogResult.No, dialog.Result);
            Assert.Equal(false, dialog.DialogResult);
            Assert.True(closed);

            dialog.YesCommand.Execute(null);
            Assert.Equal(ConfirmationDialogResult.Yes, dialog.Result);
            Assert.Equal(true, dialog.DialogResult);
        }

        [Fact]
        public void InputRefusesAnEmptyFieldAndReturnsTheEnteredText()
        {
            var dialog = new InputDialogViewModel();
            bool closed = false;
            dialog.CloseRequested += (s, e) => closed = true;

            dialog.OkCommand.Execute(null);
            Assert.Equal(InputDialogResult.Cancel, dialog.Result);
            Assert.False(closed);

            dialog.Text = "3F";
            dialog.OkCommand.Execute(null);
            Assert.Equal(InputDialogResult.OK, dialog.Result);
            Assert.Equal("3F", dialog.Input);
            Assert.True(closed);
        }

        [Fact]
        public void PasswordPassesOnlyWhenItMatches()
        {
            var dialog = new PWInputDialogViewModel("secret");
            dialog.InputString = "Secret";
            dialog.OkCommand.Execute(null);
            Assert.Equal(false, dialog.DialogResult);

            dialog.InputString = "secret";
            dialog.OkCommand.Execute(null);
            Assert.Equal(true, dialog.DialogResult);

            var unset = new PWInputDialogViewModel(null);
            unset.InputString = null;
            unset.OkCommand.Execute(null);
            Assert.Equal(false, unset.DialogResult);
        }

        [Fact]
        public void OpenFileDialogReportsAChosenFileOnlyWhenAcceptedAndPresent()
        {
            string path = Path.GetTempFileName();
            try
            {
                var dialog = new OpenFileDialogViewModel { Filter = "Text files (*.txt)|*.txt" };
                dialog.FileName = path;
                Assert.False(dialog.FileExists);

                dialog.DialogResult = true;
                Assert.True(dialog.FileExists);
                Assert.Equal(path, dialog.SelectedFile);

                dialog.FileName = path + ".missing";
                Assert.False(dialog.FileExists);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
