using System;
using System.IO;
using System.Linq;
using System.Threading;
using Cascade.Model;
using Cascade.Model.Settings;
using Cascade.ViewModel;
using Xunit;

namespace Cascade.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SoftwareConfigurationCreatesTheUserFoldersOnFirstStart()
        {
            string temp = Path.Combine(Path.GetTempPath(), "cascade-cfg-" + Guid.NewGuid().ToString("N"));
            string saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Directory.CreateDirectory(temp);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", temp);
            try
            {
                SoftwareConfiguration.FileIOProvider = null;
                Assert.Throws<InvalidOperationException>(() => SoftwareConfiguration.Initialize());

                SoftwareConfiguration.FileIOProvider = new FileIOProvider();
                SoftwareConfiguration.Initialize();

                foreach (string folder in new[] { SoftwareConfiguration.ClientDatabaseFolderDefaultPath, SoftwareConfiguration.UserTestPlanFolderDefaultPath,
                    SoftwareConfiguration.UserResultsFolderDefaultPath, SoftwareConfiguration.UserBridelixTargetsFolderDefaultPath })
                {
                    Assert.StartsWith(temp, folder);
                    Assert.True(Directory.Exists(folder), folder);
                }
                // The factory folders are shipped, never made by the program.
                Assert.False(Directory.Exists(SoftwareConfiguration.FactoryTestPlanFolderDefaultPath));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
                if (Directory.Exists(temp)) Directory.Delete(temp, true);
            }
        }

        [Fact]
        public void DebugLoggerWritesOnlyWhileDebugLoggingIsOn()
        {
            var vm = new Cascade.ViewModel.ViewModel();
            var logger = new DebugLogger(vm);
            string off = "off-" + Guid.NewGuid().ToString("N");
            string on = "on-" + Guid.NewGuid().ToString("N");

            logger.Log(off);
            vm.DebugLoggingEnabled = true;
            logger.Log(on);

            string written = WaitForLogFile("log_debug_*", on);
            Assert.NotNull(written);
            File.Delete(written);
            Assert.Null(WaitForLogFile("log_debug_*", off, 0));
        }

        private static string WaitForLogFile(string pattern, string text, int waitMs = 5000)
        {
            for (int waited = 0; ; waited += 50)
            {
                string found = Directory.GetFiles(Environment.CurrentDirectory, pattern)
                    .FirstOrDefault(f => { try { return File.ReadAllText(f).Contains(text); } catch (IOException) { return false; } });
                if (found != null || waited >= waitMs) return found;
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>
    /// The settings screen against the tester stand-in (stubs/TesterDevice).
    /// </summary>
    [Collection("Tester device")]
    public class SettingsScreenTests
    {
        public SettingsScreenTests()
        {
            ThreadPool.SetMinThreads(32, 32);
        }

        [Fact]
        public async System.Threading.Tasks.Task SettingsScreenReadsTheDeviceSettingsAndWritesAnEditBack()
        {
            using var device = new TesterDevice();
            var product = new TriumphProduct();
            var communicator = new Cascade.Model.DeviceCommunication.DeviceCommunicator(product) { Logger = new DebugLogger() };
            // As in DeviceLinkTests: a cold first attempt can miss the stand-in's short reply times.
            bool connected = false;
            for (int attempt = 0; attempt < 3 && !connected; attempt++)
                connected = await communicator.ConnectAsync();
            Assert.True(connected);
            product.Communicator = communicator;

            var screen = new SettingsViewModel();
            // The device's 50 ms reply window can be missed under load; a device that gave no
            // settings is left out, and the screen reads again.
            for (int attempt = 0; attempt < 3 && (screen.AllSettings == null || screen.AllSettings.Count == 0); attempt++)
                await screen.ConfigureDevices(new System.Collections.Generic.List<DeviceBase> { product });
            var offset = screen.AllSettings.Single().Settings.Single(s => s.Label == "Cal Offset");
            Assert.Equal("12", offset.Value);

            // The save's steps (its progress messages come from resources the test host cannot load):
            // the edit counts as changed until the device reads back the same value.
            var deviceSettings = screen.AllSettings.Single();
            // A number too large for its type fails the save, as a malformed one does.
            offset.Value = "99999999999999999999";
            Assert.False(await deviceSettings.SetSettingsToDevice());
            offset.Value = "15";
            Assert.False(deviceSettings.AllSettings.ToList().Check_2().Item1);
            Assert.True(await deviceSettings.SetSettingsToDevice());
            Assert.True(await deviceSettings.ReadEEPROM());

            Assert.Equal("15", (string)device.Eeprom["Cal Offset"]);
            Assert.Null(offset.SettingChangedByUser);
            Assert.True(deviceSettings.AllSettings.ToList().Check_2().Item1);
        }
    }
}
