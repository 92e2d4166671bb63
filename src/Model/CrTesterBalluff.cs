/*
 * Part of CrTester that syncs the tester with its device and starts or stops polling.
 * SyncSensorTrigger asks the device for its transducers and rebuilds the injector list, wiring
 * each injector's events to this tester. EnableAsyncMode creates its helpers when they are missing
 * and syncs them in a fixed order: flow meter, device, injector detection, pressure poller, then
 * station automation. It then sets the polling frequency and trigger mode and registers this
 * tester as a poller. OnTestDone raises the test-done handler once per arming of its flag, and
 * StopPolling sends a stop command chosen by trigger mode.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public partial class CrTester : CrTesterBase, IDeviceIdentity, IDevicePoller
    {

        #region Sync Support Functions

        /// <summary>
        /// Replaces CurrentInjectors with a list built from the device response; a null response
        /// leaves the current list unchanged.
        /// </summary>
        public async Task SyncSensorTrigger()
        {
            var cmd = new DeviceCommand();
            cmd.Command = StringTable.rnf(63783);
            cmd.Parameter = StringTable.rnf(63800);

            DeviceTransducersResponse resp;
            resp = await Device.SendCommandWaitForResultAsync<DeviceTransducersResponse>(
                    cmd,
                    EmbeddedData.GetInt(58)
                );

            if (resp != null)
            {
                List<Injector> injectors = new List<Injector>();

                var injTypes = resp.Transducers;

                foreach (string injType in injTypes)
                {
                    // Each injector takes the name at its position and a one-based number, so the
                    // third transducer gets nameList[2] and number 3.
                    Injector inj = new Injector(
                            injType,
                            nameList[injectors.Count()],
                            injectors.Count() + 1
                            );
                    inj.ActiveChanged += OnActiveInjectorChanged;
                    inj.StatusChanged += RaiseStatusChanged;
                    inj.PiezoVoltagesChanged += RaisePiezoVoltagesChanged;
                    inj.Updated += OnInjectorsUpdated;
                    injectors.Add(inj);
                }

                // The list is assigned once after the loop, so CurrentInjectors is swapped whole
                // rather than grown in place.
                CurrentInjectors = injectors;
            }
        }

        #endregion

        /// <summary>
        /// Helpers are created only on the first call and reused after that, and each sync is
        /// awaited before the next one starts.
        /// </summary>
        async Task EnableAsyncMode()
        {
            if (FlowMeter == null)
                FlowMeter = new FlowMeter(Device, this);

            await FlowMeter.SyncAsync();

            await SyncDeviceAsync();

            if (injectorDetectionHelper == null)
            {
                injectorDetectionHelper = new InjectorDetectionHelper(this, Device);
                injectorDetectionHelper.InjectorsRefreshed += new EventHandler(OnInjectorsRefreshed);
            }

            await injectorDetectionHelper.SyncAsync();

            if (pressurePoller == null)
            {
                pressurePoller = new DevicePoller(Device);
                pressurePoller.PollCompleted += new EventHandler(PressureChanged);
            }

            await pressurePoller.SyncAsync();

            if (StationAutomation == null)
                StationAutomation = new CrTesterStationAutomation(Device);

            // Station automation is synced last and gets CurrentInjectors as they stand after the
            // earlier syncs.
            await StationAutomation.SyncAsync(CurrentInjectors);

            PollingFrequency = flowRateHigh;

            TriggerMode = true;

            // IsPolling keeps repeated calls from registering this poller with the device more
            // than once.
            if (!IsPolling)
            {
                IsPolling = true;
                Device.RegisterPoller(this);
            }

            // Any earlier subscription is removed first, so only one OnStatusChangedAsync
            // handler stays attached.
            FlowMeter.StatusChanged -= new EventHandler(OnStatusChangedAsync);
            FlowMeter.StatusChanged += new EventHandler(OnStatusChangedAsync);
        }

        async Task OnTestDone()
        {
            // The flag lets the handler fire once; later calls do nothing until the flag is set
            // true again.
            if (TestDoneAllowedToTrigger)
            {
                TestDoneAllowedToTrigger = false;
                FlowMeter.Enabled = false;

                EventHandler handler = testDoneHandler;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }

                dbg.WriteLine(StringTable.rnf(51243) + TestDoneAllowedToTrigger.ToString());
            }
        }

        public async Task StopPolling()
        {
            if (IsConnected)
            {
                DeviceCommand cmd = new DeviceCommand();

                cmd.Command = StringTable.rnf(51611);

                // The stop command's parameter depends on TriggerMode, and nothing is sent while
                // disconnected.
                if (TriggerMode)
                {
                    cmd.Parameter = StringTable.rnf(51557);
                }
                else
                {
                    cmd.Parameter = StringTable.rnf(51863);
                }

                await Device.SendCommandAsync(cmd);
            }
        }
    }
}
