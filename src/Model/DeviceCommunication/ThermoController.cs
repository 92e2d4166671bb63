/*
 * Polls a temperature controller through a DeviceCommunicator and copies its transducer readings
 * into the injector list and the public temperature fields. InitializeAsync has to run first: it
 * stores the injectors and then sends a fixed sequence of activation, identification and
 * transducer configuration commands, awaiting and logging each response in turn. Each Poll skips
 * the device while StableMeasurementIsRunning is set. Otherwise it requests one measurement and
 * matches transducers to targets by sensor name. DeviceTemperaturesChanged is raised at the end of
 * every poll, including skipped polls and polls whose request throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Cascade.Model.DeviceCommunication
{
    
    public class ThermoController : DevicePollerBase, IDevicePoller
    {



        public const string DeviceName = "termoController";

        /// <summary>
        /// Rejecting a null communicator here means every later command send has a channel to use.
        /// </summary>
        public ThermoController(DeviceCommunicator deviceCommunicator)
        {
            if (deviceCommunicator == null)
                throw new ArgumentNullException(nameof(deviceCommunicator));

            Communicator = deviceCommunicator;
            PollingFrequency = 60; 

        }


        /// <summary>
        /// Commands go out one at a time, each awaited before the next, so activation reaches the
        /// device before the queries and configuration. This method logs the responses but never
        /// inspects them, so a failed step does not stop the steps after it.
        /// </summary>
        public async Task InitializeAsync(IReadOnlyList<Injector> injectors)
        {
            // The list is stored before any command is sent, so it stays set even if a later
            // command throws.
            this.injectors = injectors;

            var activationCMD = new ActivationCommand(false) { DeviceName = DeviceName };
            (await this.SendCommandWaitForResultAsync<DeviceResponse>(activationCMD)).LogResponse("activationCMD");
            (await this.SendCommandWaitForResultAsync<DeviceResponse>(new InterfaceVersionCommand())).LogResponse("InterfaceVersionRequest");
            (await this.SendCommandWaitForResultAsync<DeviceResponse>(new ProductTypeCommand())).LogResponse("ProductTypeRequest");
            (await this.SendCommandWaitForResultAsync<DeviceResponse>(new ProductNameCommand())).LogResponse("ProductNameCommand");

            (await this.SendCommandWaitForResultAsync<DeviceResponse>(new ConfigureTransducerCommand())).LogResponse("ConfigureTransducerCommand 1");
            (await this.SendCommandWaitForResultAsync<DeviceResponse>(new ConfigureTransducerCommand(2))).LogResponse("ConfigureTransducerCommand 3");

            (await this.SendCommandWaitForResultAsync<DeviceResponse>(new IOConfigurationCommand(1))).LogResponse("IOConfigurationCommand");
            (await this.SendCommandWaitForResultAsync<DeviceStateListResponse>(new DeviceStateListCommand())).LogResponse("DeviceStateListCommand");
            (await this.SendCommandWaitForResultAsync<TriumphListStringResponse>(new TransducerDataListStringCommand())).LogResponse("TransducerDataListStringCommand");
            (await this.SendCommandWaitForResultAsync<TriumphListStringResponse>(new TransducerSettingsListStringCommand())).LogResponse("TransducerSettingsListStringCommand");
        }

        public override async Task Poll()
        {
            try
            {
                // Returning here still runs the finally block, so subscribers are notified even
                // though no values changed.
                if (await this.GetStableMeasurementIsRunning())
                {
                    return;
                }

                var measurement = new ThermoControllerSingleMeasurementCommand();
                var response = await this.SendCommandWaitForResultAsync<ThermoControllerMeasurementResponse>(measurement);
                // A null response or a missing transducer list leaves every value from the
                // previous poll in place.
                var results = response?.Transducers;
                if (response != null && results != null && injectors != null)
                {
                    // Injector i reads the sensor named "injector i+1", so injectors[0] reads
                    // "injector 1". An injector with no matching sensor keeps its old
                    // FlowTemperature.
                    for (var i = 0; i < injectors.Count; ++i)
                    {
                        var transducer = results.FirstOrDefault(x => x.SensorName == $"injector {i + 1}");
                        if (transducer != null)
                            injectors[i].FlowTemperature = transducer.MeasurementValue;
                    }

                    // Sensor names are compared with ordinal, case-sensitive equality, so
                    // "qoverflow" has to arrive in exactly that casing.
                    var qFlow = results.FirstOrDefault(t => t.SensorName == "qFlow");
                    if(qFlow != null)
                    FlowTemperature = qFlow.MeasurementValue;

                    var qOverFlow = results.FirstOrDefault(t => t.SensorName == "qoverflow");
                    if(qOverFlow != null)
                    OverFlowTemperature = qOverFlow.MeasurementValue;

                    var qTank = results.FirstOrDefault(t => t.SensorName == "qTank");
                    if (qTank != null)
                    {
                        // The tank temperature and its status always come from the same transducer
                        // reading.
                        TankTemperature = qTank.MeasurementValue;
                        TankStatus = qTank.Status;
                    }

                }
            }
            finally
            {
                // Because this sits in the finally block, subscribers are notified after skipped,
                // partial and failed polls. Any exception still propagates once the event has run.
                OnqDevicesTemperaturesChanged();
            }
        }
        /// <summary>
        /// Set while the flow meter takes a stable measurement, which the thermo readings must not
        /// interrupt.
        /// </summary>
        public bool StableMeasurementIsRunning;

        /// <summary>
        /// Returns an already completed task that holds the field's current value.
        /// </summary>
        private Task<bool> GetStableMeasurementIsRunning() => Task.FromResult(StableMeasurementIsRunning);

        #region Events
        public event EventHandler DeviceTemperaturesChanged;
        /// <summary>
        /// Copying the delegate to a local first means a subscriber removed between the check and
        /// the call cannot cause a null reference. The event args passed are null.
        /// </summary>
        private void OnqDevicesTemperaturesChanged()
        {
            var handler = DeviceTemperaturesChanged;

            handler?.Invoke(this, null);
        }

        #endregion

        #region Private Fields
        /// <summary>
        /// Null until InitializeAsync runs. While it is null, Poll updates neither the injectors
        /// nor the temperature fields.
        /// </summary>
        private IReadOnlyList<Injector> injectors;

        #endregion

        #region public fields

        /// <summary>
        /// Each field keeps its last value whenever a poll finds no matching sensor.
        /// </summary>
        public double TankTemperature;
        public TemperatureStatusEnum TankStatus;
        public double FlowTemperature;
        public double OverFlowTemperature;
        #endregion
    }
}
