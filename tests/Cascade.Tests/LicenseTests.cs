using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Licenses;
using Cascade.Resources;
using Cascade.ViewModel;
using Xunit;

namespace Cascade.Tests
{
    /// <summary>
    /// Licences against the tester stand-in (stubs/TesterDevice): it reports its unique code, holds
    /// no licence and refuses every licence written to it.
    /// </summary>
    [Collection("Tester device")]
    public class LicenseTests
    {
        static LicenseTests()
        {
            // The link blocks pool threads while it waits for replies (see DeviceLinkTests).
            System.Threading.ThreadPool.SetMinThreads(32, 32);
        }

        private static async Task<(DeviceCommunicator, LicenseManager)> ConnectAsync()
        {
            var communicator = new DeviceCommunicator(new TriumphProduct()) { Logger = new DebugLogger() };
            // The first, cold attempt in a process can miss the stand-in's short reply time.
            bool connected = false;
            for (int attempt = 0; attempt < 3 && !connected; attempt++)
                connected = await communicator.ConnectAsync();
            Assert.True(connected);
            return (communicator, new LicenseManager(communicator, new Root { Communicator = communicator }));
        }

        /// <summary>
        /// The view model's constructor binds a WPF key, which the test host cannot load, so the
        /// view model is made without it and handed the manager its constructor would make.
        /// </summary>
        private static LicenseManagerViewModel ViewModelFor(LicenseManager manager)
        {
            var vm = (LicenseManagerViewModel)RuntimeHelpers.GetUninitializedObject(typeof(LicenseManagerViewModel));
            typeof(LicenseManagerViewModel).GetField("licenseManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, manager);
            return vm;
        }

        [Fact]
        public async Task ReadingGivesTheDevicesUniqueCodeAndNoLicence()
        {
            using var device = new TesterDevice();
            var (communicator, manager) = await ConnectAsync();

            Assert.Empty(await manager.ActuateGetLicense());
            Assert.Equal(device.UniqueCode, manager.UniqueCode);
            await communicator.CloseAsync();
        }

        [Fact]
        public async Task AnAddedLicenceIsRefusedAndReported()
        {
            using var device = new TesterDevice();
            var (communicator, manager) = await ConnectAsync();
            CommunicationErrorCodeEventArgs failure = null;
            communicator.CommandFailed += (s, e) => failure = (CommunicationErrorCodeEventArgs)e;

            License license = await manager.GenerateLicense(LicenseCommands.AddLicense, "Bosch", 2099, 12);
            Assert.False(await manager.AddLicenseToDevice(license));

            Assert.Equal(TesterDevice.LicenseRefusedCode, failure.Code);
            Assert.Equal(license.LicenseString, device.LicensesRefused.Single());
            Assert.Empty(await manager.ActuateGetLicense());
            await communicator.CloseAsync();
        }

        [Fact]
        public async Task WithNoLicenceOnTheDeviceNoCodingTypeIsEnabled()
        {
            using var device = new TesterDevice();
            var (communicator, manager) = await ConnectAsync();
            var vm = ViewModelFor(manager);
            await vm.ReadLicensesStatus();

            var coding = new Coding();
            coding.SetEnabledCodingTypes(vm);

            Assert.Equal(Strings.Error_NoLicenseToCode, coding.GetCode(1, 1));
            await communicator.CloseAsync();
        }

        [Fact]
        public async Task ASerialShorterThanEightCharactersSendsNothing()
        {
            using var device = new TesterDevice();
            var (communicator, manager) = await ConnectAsync();
            var vm = ViewModelFor(manager);
            // The confirmation is answered Yes, so only the length check can stop the write.
            bool asked = false;
            vm.NewDialog += (s, e) => { asked = true; ((ConfirmationDialogViewModel)e.RequestedDialog).YesCommand.Execute(null); };
            MethodInfo setSerial = typeof(LicenseManagerViewModel).GetMethod("SetSerial", BindingFlags.NonPublic | BindingFlags.Instance);
            int sent = device.Commands.Count;

            vm.serial = "1234567";
            setSerial.Invoke(vm, new object[] { null });
            await Task.Delay(200);
            Assert.False(asked);
            lock (device.Commands) Assert.DoesNotContain("LICENSE", device.Commands.Skip(sent));

            // Eight characters are written as a licence, which the device refuses; the program then
            // reads the licence status again: still no licence, and the device's unique code.
            vm.serial = "12345678";
            setSerial.Invoke(vm, new object[] { null });
            for (int i = 0; i < 100 && vm.uniquecode == null; i++) await Task.Delay(20);
            Assert.True(asked);
            Assert.Single(device.LicensesRefused);
            Assert.Empty(vm.Licenses);
            Assert.False(vm.BoschCodingLicence);
            Assert.Equal(device.UniqueCode, vm.uniquecode);
            await communicator.CloseAsync();
        }

        [Fact]
        public void TheRestrictedAreaAsksForThePasswordAndNoEntryOpensIt()
        {
            var vm = (LicenseManagerViewModel)RuntimeHelpers.GetUninitializedObject(typeof(LicenseManagerViewModel));
            PWInputDialogViewModel asked = null;
            vm.NewDialog += (s, e) =>
            {
                asked = (PWInputDialogViewModel)e.RequestedDialog;
                asked.InputString = "password";
                asked.OkCommand.Execute(null);
            };
            MethodInfo restrictedArea = typeof(LicenseManagerViewModel).GetMethod("RestrictedAreaPopup", BindingFlags.NonPublic | BindingFlags.Instance);

            restrictedArea.Invoke(vm, new object[] { null });

            Assert.NotNull(asked);
            Assert.Equal(false, asked.DialogResult);
            Assert.False(vm.LicenseDebugOptionsVisible);
        }
    }
}
