using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Xunit;

namespace Cascade.Tests
{
    /// <summary>
    /// The link's reply times are the stand-in's short ones, so the tests that use the tester
    /// stand-in run on their own.
    /// </summary>
    [CollectionDefinition("Tester device", DisableParallelization = true)]
    public class DeviceLinkCollection : ICollectionFixture<DeviceLinkCollection.ReplyTypes>
    {
        /// <summary>
        /// Json.NET builds each reply type's contract on its first use, which can take longer
        /// than the stand-in's reply time; this builds them before the tests.
        /// </summary>
        public sealed class ReplyTypes
        {
            public ReplyTypes()
            {
                Type[] types;
                try { types = typeof(DeviceResponse).Assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types.Where(t => typeof(DeviceResponse).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    try { Newtonsoft.Json.JsonConvert.DeserializeObject("{}", type); }
                    catch (Exception) { }
                }
            }
        }
    }

    /// <summary>
    /// The device link against the tester stand-in (stubs/TesterDevice) over a pseudo-terminal.
    /// </summary>
    [Collection("Tester device")]
    public class DeviceLinkTests
    {
        static DeviceLinkTests()
        {
            // The link blocks pool threads while it waits (each open port's worker, each reply
            // wait); a small pool would make the short reply times miss.
            System.Threading.ThreadPool.SetMinThreads(32, 32);
        }

        private static async Task<DeviceCommunicator> ConnectAsync(Product product)
        {
            var communicator = new DeviceCommunicator(product) { Logger = new DebugLogger() };
            Assert.True(await TryConnectAsync(communicator));
            product.Communicator = communicator;
            return communicator;
        }

        /// <summary>
        /// The stand-in's short reply times (EmbeddedData's indices) can miss the first, cold
        /// attempt in a process; the program's reconnect timer then tries again, as this does.
        /// </summary>
        private static async Task<bool> TryConnectAsync(DeviceCommunicator communicator)
        {
            for (int attempt = 0; attempt < 3; attempt++)
                if (await communicator.ConnectAsync()) return true;
            return false;
        }

        [Fact]
        public async Task ConnectFindsTheTesterAndF7SwitchesOffThePowerItReports()
        {
            using var device = new TesterDevice();
            var product = new TriumphProduct();
            var communicator = await ConnectAsync(product);
            var tester = CrTesterFactory.MakeCrTester(communicator);

            Assert.Equal(ConnectionStateEnum.CONNECTED, communicator.ConnectionState);
            Assert.Equal(device.PortName, communicator.ConnectionPort);
            Assert.Contains(communicator.DetectedDevices, d => d.Name == "flowMeter");

            // At connect the product switches the power on (OnDeviceConnected) and is polled.
            product.SetPower(true);
            product.IsDevicePollingEnabled = true;
            await product.ProductBasePoll<ProductStatusResponse>();

            Assert.True(device.PowerOn);
            Assert.True(product.SystemStatusVariables.systemReadyStatus);
            Assert.True(tester.PowerState);

            // F7 (the module's TogglePower); the product's own poll reads its own status type.
            tester.PowerState = !tester.PowerState;
            Assert.NotNull(await product.ProductBasePoll<TriumphStatusResponse>());

            Assert.False(device.PowerOn);
            Assert.False(tester.PowerState);
            await communicator.CloseAsync();
            Assert.True(communicator.IsClosed);
            Assert.Equal(ConnectionStateEnum.DISCONNECTED, communicator.ConnectionState);
        }

        /// <summary>
        /// A PID set of the debug options, as the dialog makes it from the module's link (the
        /// dialog itself is WPF-bound): it reads the device's terms, and an edited term goes back
        /// with the other two as read.
        /// </summary>
        [Fact]
        public async Task AnEditedPidTermOfTheDebugOptionsIsWrittenWithTheTermsRead()
        {
            using var device = new TesterDevice();
            device.Pids["WORKFLOW:main"] = new[] { 2.0, 0.5, 0.3 };
            var communicator = await ConnectAsync(new TriumphProduct());
            var read = new TaskCompletionSource<bool>();
            var pids = new PIDs("main", communicator);
            // The differential term is read last.
            pids.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(PIDs.pid3_differential)) read.TrySetResult(true); };
            Assert.Same(read.Task, await Task.WhenAny(read.Task, Task.Delay(3000)));

            pids.pid2_integral = 0.25;

            for (int i = 0; i < 100 && device.Pids["WORKFLOW:main"][1] != 0.25; i++) await Task.Delay(30);
            Assert.Equal(new[] { 2.0, 0.25, 0.3 }, device.Pids["WORKFLOW:main"]);
            await communicator.CloseAsync();
        }

        [Fact]
        public async Task ConnectRefusesATesterThatDoesNotListTheProduct()
        {
            using var device = new TesterDevice { ProductName = "Dorpat" };
            var communicator = new DeviceCommunicator(new TriumphProduct()) { Logger = new DebugLogger() };

            Assert.False(await communicator.ConnectAsync());
            Assert.Equal(ConnectionStateEnum.DISCONNECTED, communicator.ConnectionState);
            await communicator.CloseAsync();
        }

        [Fact]
        public async Task EachKindOfReplyComesBackAsTheTypeItsRequestAsksFor()
        {
            using var device = new TesterDevice { PumpOn = true };
            var product = new TriumphProduct();
            var communicator = await ConnectAsync(product);

            // EEPROM settings: each read with the type its value's text gives (decimal, hex).
            await product.ReadAvailableSettings();
            var offset = product.Settings.Single(s => s.Name == "Cal Offset");
            Assert.Equal(EEPROMSettingTypes.INT, offset.Type);
            Assert.Equal(EEPROMSettingTypes.UINT, product.Settings.Single(s => s.Name == "Disc Max").Type);
            Assert.Equal(12, (int)offset.Value);

            // Root: task list and free heap.
            var root = new Root { Communicator = communicator };
            await root.Poll();
            Assert.Equal(new[] { "main", "comms" }, root.TaskList.Select(t => t.Name));
            Assert.True(root.DpsGetFreeHeap() > 0);

            // Thermo controller: set up, then a reading.
            var thermo = new ThermoController(communicator);
            await thermo.InitializeAsync(new List<Injector>());
            await thermo.Poll();
            Assert.Equal(22, thermo.FlowTemperature);
            Assert.Equal(24, thermo.TankTemperature);

            // Pressure, pulse curve and response buffer pollers.
            var pressure = new PressurePoller(communicator) { PollingEnabled = true };
            await pressure.Poll();
            Assert.Equal(1800, pressure.CurrentPressure);
            var pulse = new PulseCurvePoller(communicator, 1, 0) { PolleBIPOnly = true };
            await pulse.Poll();
            Assert.Equal(new[] { 0, 14, 24, 30, 32, 30, 24, 14 }, pulse.Curve);
            var buffer = new ResponseBufferPoller(communicator, 0, 0) { IsDevicePollingEnabled = true };
            await buffer.Poll();
            Assert.Equal(7, buffer.RBuffer[1]);
            await communicator.AnglePoller.Poll();
            Assert.Equal(90, communicator.AnglePoller.SecondaryAngle);

            // Flow meter: a measurement, then reset to zero.
            var single = new FlowMeterSingleMeasurementCommand { Command = "single", Transducers = new List<string> { "FLOW1" } };
            var flow = await communicator.SendCommandWaitForResultAsync<FlowMeterMeasurementResponse>(single);
            Assert.True(flow.GetTransducerByName("FLOW1").MeasurementValue > 0);
            // The tester's injectors need WPF, which the test host lacks; the reset does not use them.
            var meter = new FlowMeter(communicator, (CrTester)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CrTester)));
            await meter.FlowReset();
            Assert.Equal(0, device.FlowTotal);
            await communicator.CloseAsync();
        }

        [Fact]
        public async Task AReplyWithAnErrorCodeIsAFailedCommand()
        {
            using var device = new TesterDevice();
            var communicator = await ConnectAsync(new TriumphProduct());
            CommunicationErrorCodeEventArgs failure = null;
            communicator.CommandFailed += (s, e) => failure = (CommunicationErrorCodeEventArgs)e;

            var response = await communicator.SendCommandWaitForResultAsync(new DeviceCommand { DeviceName = "Triumph", Command = "no such command" });

            Assert.Null(response);
            Assert.Equal(TesterDevice.UnknownCommandCode, failure.Code);
            Assert.Equal("no such command", failure.Command);
            await communicator.CloseAsync();
        }

        [Fact]
        public async Task ATesterLostAndBackIsConnectedAgain()
        {
            var communicator = new DeviceCommunicator(new TriumphProduct()) { Logger = new DebugLogger() };
            using (var device = new TesterDevice())
            {
                Assert.True(await TryConnectAsync(communicator));
            }
            var lost = new TaskCompletionSource<bool>();
            var back = new TaskCompletionSource<bool>();
            // As the CR module's On_comms_lost: the cyclic comms are stopped.
            communicator.comms_lost += async (s, e) => { await communicator.StopCyclicCommsAsync(); lost.TrySetResult(true); };
            communicator.comms_established += (s, e) => back.TrySetResult(true);

            await communicator.SendCommandWaitForResultAsync(new DeviceCommand { Command = "HeapFree" });

            Assert.Same(lost.Task, await Task.WhenAny(lost.Task, Task.Delay(3000)));
            Assert.Equal(ConnectionStateEnum.DISCONNECTED, communicator.ConnectionState);
            using (new TesterDevice())
            {
                // The reconnect timer finds it (every PollTimerSeconds, 12 s with the stand-in's numbers).
                Assert.Same(back.Task, await Task.WhenAny(back.Task, Task.Delay(40000)));
                Assert.Equal(ConnectionStateEnum.CONNECTED, communicator.ConnectionState);
            }
            await communicator.CloseAsync();
        }
    }
}
