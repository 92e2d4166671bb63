using Cascade.Model.DeviceCommunication;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Cascade.Model
{
    /// <summary>
    /// Represents a flow meter, which is a containment for polled flow meter and overflow meter readings of the 
    /// injectors of the associated tester.
    /// </summary>
    public class FlowMeter : DevicePollerBase, IFlowMeter, IDevicePoller
    {
        #region Constants

        /// <summary>
        /// Name of the device as used for device discovery and in command names.
        /// </summary>
        public const string DeviceName = "flowMeter";

        public override string BaseDeviceName { get { return DeviceName; } }

        /// <summary>
        /// Single measurement flow meter command name.
        /// </summary>
        public const string SingleMeasurementCommandName = "single";

        /// <summary>
        /// Stable (multi) measurement flow meter command name.
        /// </summary>
        public const string StableMeasurementCommandName = "stable";

        #endregion Constants


        #region Fields

        /// <summary>
        /// Highest polling frequency of this device.
        /// </summary>
        public double MaxPollingFrequency = EmbeddedData.GetDouble(39);

        /// <summary>
        /// Lowest polling frequency of this device.
        /// </summary>
        public double MinPollingFrequency = EmbeddedData.GetDouble(16);

        /// <summary>
        /// Whether the long averaging measurement mode is requested from the flow meter.
        /// </summary>
        public bool ReadLongAverage;

        public double flow_measurement_frequency;

        /// <summary>
        /// Multiplicative conversion factors and linear offsets for the flow and overflow measurement data.
        /// </summary>
        public double flow_multiplier;
        public double overflow_multiplier;
        public double flow_offset;
        public double overflow_offset;

        /// <summary>
        /// Debug logger of the associated tester.
        /// </summary>
        DebugLogger dbg;

        /// <summary>
        /// Holder for the associated tester, which provides the injectors that the measurements are passed to.
        /// </summary>
        CrTester parentTester;

        /// <summary>
        /// Value set after a drain has been performed.
        /// </summary>
        double drainLevel;

        #endregion Fields


        #region Properties

        /// <summary>
        /// Random number generator, created on initialization.
        /// </summary>
        Random rnd;

        /// <summary>
        /// Current flow rate.
        /// </summary>
        public double FlowRate { get; private set; }

        /// <summary>
        /// Current overflow rate.
        /// </summary>
        public double OverflowRate { get; private set; }

        #endregion Properties


        #region Events

        /// <summary>
        /// Event for alerting that flow or overflow rates of this device have been changed.
        /// </summary>
        public event EventHandler FlowRatesChanged;

        /// <summary>
        /// Convenience method for raising the FlowRatesChanged event in a thread safe manner.
        /// </summary>
        protected virtual void OnFlowRatesChanged()
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            EventHandler flowRatesChanged = FlowRatesChanged;
            if (flowRatesChanged == null)
                return;

            flowRatesChanged(this, EventArgs.Empty);
        }

        #endregion Events


        #region Public Methods

        /// <summary>
        /// Construct a flow meter device corresponding to the current tester connection.
        /// </summary>
        /// <param name="deviceCommunicator">The communicator object that is to be associated with the new instance 
        /// being constructed.</param>
        /// <param name="tester">The tester object that is being associated with the new instance being constructed.</param>
        public FlowMeter(DeviceCommunicator deviceCommunicator, CrTester tester)
            : base(deviceCommunicator ?? throw new ArgumentNullException(nameof(deviceCommunicator)))
        {
            // Polling starts at the lowest frequency and is enabled immediately. The meter is
            // polled only once the base class considers the device enabled.
            PollingFrequency = MinPollingFrequency;
            PollingEnabled = true;

            // Only the communicator is checked for null, so a null tester fails here with a
            // NullReferenceException.
            dbg = tester.dbg;
            parentTester = tester;
        }

        /// <summary>
        /// Do an asynchronous initialization for the flow meter: activate it and configure its measurement mode.
        /// </summary>
        /// <returns>A task object to wait upon.</returns>
        public async Task InitializeAsync()
        {
            // The generator is seeded with a fixed value, so the sequence is the same on every
            // initialization.
            rnd = new Random(EmbeddedData.GetInt(23));

            ActivationCommand flow_meter_activation_command = new ActivationCommand(true);
            flow_meter_activation_command.DeviceName = DeviceName;
            flow_meter_activation_command.Transducers.Add(StringTable.GetString(61444));
            flow_meter_activation_command.Transducers.Add(StringTable.GetString(61558));
            flow_meter_activation_command.Transducers.Add(StringTable.GetString(61538));
            flow_meter_activation_command.Transducers.Add(StringTable.GetString(61522));
            flow_meter_activation_command.Transducers.Add(StringTable.GetString(61560));
            flow_meter_activation_command.Transducers.Add(StringTable.GetString(61528));
            flow_meter_activation_command.Transducers.Add(StringTable.GetString(61442));
            flow_meter_activation_command.Transducers.Add(StringTable.GetString(61496));

            // The activation response is awaited before the measurement mode is configured, so
            // configuration only follows a completed activation.
            DeviceResponse result =
                await Communicator.SendCommandWaitForResultAsync(flow_meter_activation_command);

            // The long-average measurement mode goes to the flow meter with each poll (AverageMode).
            ReadLongAverage = true;
        }

        #region Test Procedure Method(s)

        /// <summary>
        /// Perform a drain for the currently active injection rate.
        /// This should only be called after starting an injection.
        /// </summary>
        public async void FlowDrain()
        {
            DeviceResponse response;
            {
                FlowMeterDrainCommand command = new FlowMeterDrainCommand();
                response = await Communicator.
                    SendCommandWaitForResultAsync<DeviceResponse>(command, EmbeddedData.GetInt(58));
            }
            // The drain level is set only after the drain command has returned. This method cannot
            // be awaited, so callers cannot tell when the level is set.
            drainLevel = EmbeddedData.GetDouble(11);
        }

        /// <summary>
        /// Perform a reset of the flow meter for the currently active injection rate.
        /// This should only be called after starting an injection.
        /// </summary>
        public async Task FlowReset()
        {
            DeviceResponse response;
            {
                FlowMeterResetCommand command = new FlowMeterResetCommand();
                // The reset uses the same wait value as the drain.
                response = await Communicator.
                    SendCommandWaitForResultAsync<DeviceResponse>(command, EmbeddedData.GetInt(58));
            }
        }

        #endregion Test Procedure Method(s)

        #region From The Interface

        /// <summary>
        /// Set the current value of flow and overflow, for the requested injector.
        /// </summary>
        /// <param name="injector_no">Index of the injector that these flow values are applicable to.</param>
        /// <param name="flow">Detected flow value.</param>
        /// <param name="overflow">Detected overflow value.</param>
        /// <param name="flow_stable">Whether this flow measurement is considered stable.</param>
        /// <param name="oflow_stable">Whether this overflow measurement is considered stable.</param>
        /// <param name="flow_valid">Whether the flow measurement is valid.</param>
        /// <param name="oflow_valid">Whether the overflow measurement is valid.</param>
        public void SetFlowValues(int injector_no, double flow, double overflow, bool flow_stable, bool oflow_stable, bool flow_valid, bool oflow_valid)
        {
            double limit = EmbeddedData.GetDouble(22);

            //! flow_multiplier and overflow_multiplier are multiplicative conversion factors for measurement data, 
            //! whereas flow_offset and overflow_offset are linear offsets for those same respective factors.
            if (flow > 0 && flow < limit)
            {
                flow = flow * (flow_multiplier) + flow_offset;
            }

            if (overflow > 0 && overflow < limit)
            {
                overflow = overflow * (overflow_multiplier) + overflow_offset;
            }

            // Any reading still at or above the limit after scaling drops the whole update for
            // this injector, so neither flow nor overflow reaches it and it keeps its previous
            // values. Because this check runs after scaling, a raw value under the limit can still
            // be rejected once the multiplier and offset push it over.
            if (!(flow < limit && overflow < limit))
            {
                return;
            }

            // The injector number is a zero-based index into the tester's injector list, not the
            // one-based channel number used in the command.
            parentTester.Injectors[injector_no].SetFlowRates(flow, overflow, flow_stable, oflow_stable, flow_valid, oflow_valid);
        }

        /// <summary>
        /// Poll the flow meter, if it is enabled and a poll is due.
        /// </summary>
        /// <returns>Awaited completion of the poll.</returns>
        public override async Task Poll()
        {
            if (!PollingEnabled)
                return;

            if (!isPollingTimeoutElapsed())
                return;

            // The poll is marked before awaiting, so a later Poll call made while this one is
            // still in flight does not find it due again.
            ResetPollingTimeout();
            await DoPoll();
        }

        /// <summary>
        /// <para>Poll the flow meter for measurement data.</para>
        /// <para>A stable measurement command is sent for the flow and overflow channels of every active injector, 
        /// and the returned data is then passed on to the injectors via the SetFlowValues() method above.</para>
        /// </summary>
        /// <returns>Awaited completion of the current, just completed, flow meter poll.</returns>
        public async Task DoPoll()
        {
            if (!PollingEnabled)
                return;

            FlowMeterStableMeasurementCommand command = FlowMeterStableMeasurementCommand.Create();
            // The capture is stored on the command so the caller's execution context travels with
            // it.
            command.Context = ExecutionContext.Capture();

            for (int ii = 0; ii < parentTester.Injectors.Count; ++ii)
            {
                if (!parentTester.Injectors[ii].IsEnabled)
                    continue;

                // Each active injector adds two channels, flow and overflow, numbered from one.
                // Injector index 0 requests channel suffix 1.
                command.Parameters.Add(StringTable.GetString(53090) + (ii + 1));
                command.Parameters.Add(StringTable.GetString(61575) + (ii + 1));
            }

            // With no active injectors nothing is sent, and FlowRatesChanged is not raised.
            if (command.Parameters.Count < 1)
                return;

            // The long-average flag maps to mode 1, and 0 otherwise. It is read on every poll, so
            // changes take effect on the next one.
            command.AverageMode = ReadLongAverage ? 1 : 0;

            FlowMeterMeasurementResponse result = null;
            // The send and wait run on a pool thread with ConfigureAwait(false), so the caller's
            // context is not held while waiting. The result is written inside the lambda and only
            // read after the outer await completes.
            await Task.Run(async () =>
            {
                result = await Communicator.SendCommandWaitForResultAsync<FlowMeterMeasurementResponse>(command,
                            EmbeddedData.GetInt(16)).ConfigureAwait(false);
            });

            // If there is no response, the injectors keep their last values and no change is
            // announced.
            if (result == null)
                return;

            for (int ii = 0; ii < parentTester.Injectors.Count; ++ii)
            {
                if (!parentTester.Injectors[ii].IsEnabled)
                    continue;

                double flow;
                double overflow;
                bool flow_stable;
                bool oflow_stable;
                bool flow_valid;
                bool oflow_valid;

                try
                {
                    // Each measurement is looked up under the same name that was sent,
                    // upper-cased, so the request and lookup names must be built the same way.
                    flow = result.GetTransducerByName((StringTable.GetString(53090) + (ii + 1)).ToUpper()).MeasurementValue;
                    overflow = result.GetTransducerByName((StringTable.GetString(61575) + (ii + 1)).ToUpper()).MeasurementValue;
                    flow_stable = result.GetTransducerByName((StringTable.GetString(53090) + (ii + 1)).ToUpper()).Stable;
                    oflow_stable = result.GetTransducerByName((StringTable.GetString(61575) + (ii + 1)).ToUpper()).Stable;
                    flow_valid = result.GetTransducerByName((StringTable.GetString(53090) + (ii + 1)).ToUpper()).Valid;
                    oflow_valid = result.GetTransducerByName((StringTable.GetString(61575) + (ii + 1)).ToUpper()).Valid;
                }
                catch (NullReferenceException)
                {
                    // A channel missing from the response falls back to zero, with stable and
                    // valid both false. The injector is still updated with these values rather
                    // than skipped.
                    flow = 0;
                    overflow = 0;
                    flow_stable = false;
                    oflow_stable = false;
                    flow_valid = false;
                    oflow_valid = false;
                }

                // IsEnabled is checked again because the meter may be disabled while the
                // measurement was awaited. Readings that arrive after that are discarded.
                if (PollingEnabled)
                    SetFlowValues(ii, flow, overflow, flow_stable, oflow_stable, flow_valid, oflow_valid);
            }

            if (PollingEnabled)
                OnFlowRatesChanged();
        }

        #endregion From The Interface

        #endregion Public Methods
    }
}
