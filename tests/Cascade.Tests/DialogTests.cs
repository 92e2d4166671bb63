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

namespace Cascade.Tests
{
    using System.Threading.Tasks;
    using Cascade.Model;
    using Cascade.Model.DeviceCommunication;
    using Cascade.ViewModel;
    using Xunit;

    /// <summary>
    /// The EEPROM device settings dialog writing to the tester stand-in (stubs/TesterDevice).
    /// </summary>
    [Collection("Tester device")]
    public class EepromDeviceDialogTests
    {
        static EepromDeviceDialogTests()
        {
            // The link blocks pool threads while it waits for replies (as in DeviceLinkTests).
            System.Threading.ThreadPool.SetMinThreads(32, 32);
        }

        [Fact]
        public async Task SettingsAreWrittenByTheirTypeAndABadValueSendsNothing()
        {
            using var device = new TesterDevice();
            var product = new TriumphProduct();
            var communicator = new DeviceCommunicator(product) { Logger = new DebugLogger() };
            bool connected = false;
            for (int attempt = 0; attempt < 3 && !connected; attempt++)
                connected = await communicator.ConnectAsync();
            Assert.True(connected);
            product.Communicator = communicator;

            var dialog = new EEPROMDeviceViewModel(product);
            dialog.Settings.Add(new EEPROMSettingViewModel { Label = "Disc Max", Type = EEPROMSettingTypes.UINT, Value = "40" });
            dialog.Settings.Add(new EEPROMSettingViewModel { Label = "Cal Offset", Type = EEPROMSettingTypes.INT, Value = "abc" });
            Assert.False(await dialog.SetSettingsToDevice());
            Assert.Equal(63, (int)device.Eeprom["Disc Max"]);

            dialog.Settings[1].Value = "007";
            Assert.True(await dialog.SetSettingsToDevice());
            Assert.Equal("40", device.Eeprom["Disc Max"].ToString());
            Assert.Equal("7", device.Eeprom["Cal Offset"].ToString());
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
            module.ShowDialog(question);

            Assert.Equal(new DialogViewModel[] { question }, asked);
            Assert.Equal(ConfirmationDialogResult.Yes, question.Result);
        }
    }
}
