/*
 * Holds the tester's run, pause, pressure and voltage state, and changes the polling rate as some
 * of that state changes. The IsTestRunning, CurrentPressure and CurrentTargetPressure setters each
 * write PollingFrequency, so whichever of them is set last decides the rate. InitializeAsync
 * assigns FlowMeter and ThermoController, and builds both on the same Communicator.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Cascade.Model.DeviceCommunication;
using Newtonsoft.Json;

namespace Cascade.Model
{
    public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
    {
        public bool IsTestRunning
        {
            get { return isTestRunning; }
            // Stopping a test selects flowRateHigh and starting one selects flowRateLow. The rate
            // is written again even when the value has not changed.
            private set
            {
                isTestRunning = value;
                if (!isTestRunning) PollingFrequency = flowRateHigh;
                else PollingFrequency = flowRateLow;
            }
        }

        public bool IsTestPaused
        {
             get { return testPaused; }
             private set { testPaused = value; }
        }


        public CrTesterState TestState
        {
            get { return testState; }
            set { testState = value; }
        }

        /// <summary>
        /// Waits 500 ms and then clears IsTestRunning, which switches polling to flowRateHigh.
        /// Because this is async void, the caller cannot await it, and control returns to the
        /// caller at the delay.
        /// </summary>
        public async void DelayedSetTestDoneAllowedToTrigger()
        {
            await Task.Delay(500);
            IsTestRunning = false;
        }

        public double CurrentPressurePwm
        {
            get { return currentPressurePwm; }
            private set { currentPressurePwm = value; }
        }

        public int CurrentPressure
        {
            get => currentPressure;
            // A value below 10 selects MaxPollingFrequency and a value above 10 selects
            // MinPollingFrequency, but only while no counted start is being measured. A value of
            // exactly 10, as in readings of 9 then 10, leaves the previous rate in place.
            protected set
            {
                currentPressure = value;
                if (value < 10 && !CountedStartsAreBeingMeasured.Any())  PollingFrequency = MaxPollingFrequency;
                else if (value > 10 && !CountedStartsAreBeingMeasured.Any())  PollingFrequency = MinPollingFrequency;
            }
        }

        public double CurrentHighVoltageLevel
        {
            get { return currentHighVoltageLevel; }
            set { currentHighVoltageLevel = value; }
        }

        public double CurrentLowVoltageLevel
        {
            get { return currentLowVoltageLevel; }
            set { currentLowVoltageLevel = value; }
        }


        public double ActualHighVoltageLevel
        {
            get { return actualHighVoltageLevel; }
            set { actualHighVoltageLevel = value; }
        }

        public double ActualLowVoltageLevel
        {
            get { return actualLowVoltageLevel; }
            set { actualLowVoltageLevel = value; }
        }

        public double CurrentTargetPressure
        {
            get { return targetPressure; }
            // Only a target above the EmbeddedData threshold changes polling, and it sets
            // flowRateLow. Lower targets keep the current rate.
            private set
            {
                targetPressure = value;
                if (value > EmbeddedData.GetDouble(17)) PollingFrequency = flowRateLow;
            }
        }

        /// <summary>
        /// Calls ClearFlows on each counted start. If there are none, nothing happens.
        /// </summary>
        public void ClearMeasurementResults()
        {
            foreach (var countedStart in CountedStarts)
            {
                countedStart.ClearFlows();
            }
        }

        public FlowMeter FlowMeter
        {
            get { return flowMeter; }
            private set { flowMeter = value; }
        }
        public ThermoController ThermoController
        {
            get { return thermoController; }
            private set { thermoController = value; }
        }

        /// <summary>
        /// Each logging flag is read once, at this call, to decide whether its device logs queries.
        /// </summary>
        public async Task InitializeAsync()
        {
            FlowMeter = new FlowMeter(Communicator, this);
            if (LogFlowMeterCommunication) FlowMeter.EnableQueryLogging();
            ThermoController = new ThermoController(Communicator);
            if (LogThermoControllerCommunication) ThermoController.EnableQueryLogging();
        }
    }
}
