/*
 * Holds the CR-TESTER device's command names, connection state, injector list and test-state
 * fields, and raises change notifications for them. ConnectionState mirrors the communicator's
 * state. Every ConnectionState assignment triggers OnStatusChanged. Replacing the injector list
 * raises injectors_list_changed. Both custom event accessors update their backing delegate fields
 * with a lock-free compare-exchange loop, so subscribers can be added or removed from several
 * threads at once.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Threading;
using System.Windows.Media.TextFormatting;

namespace Cascade.Model
{
    public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
    {
        public DebugLogger dbg;
        public new const string DeviceName = "CR-TESTER";

        /// <summary>
        /// Reports this class's own DeviceName constant, so the override yields "CR-TESTER".
        /// </summary>
        public override string BaseDeviceName { get { return DeviceName; } }
        /// <summary>
        /// Command identifiers are kept as plain strings. Of these, only ReadTestStatusCommandName
        /// is placed in nameList below.
        /// </summary>
        public new const string ReadTestStatusCommandName = "read_test_status";
        public new const string StartSequenceCommandName = "start_test_sequence";
        public new const string SelectNextInjectorCommandName = "select_next_injector";
        public new const string ForceStartSequenceCommandName = "force_restart_test_sequence";
        public new const string StopSequenceCommandName = "stop_test_sequence";
        public new const string PauseSequenceCommandName = "pause_test_sequence";
        public new const string ResumeSequenceCommandName = "resume_test_sequence";

        double flowRateLow = 0;
        double flowRateHigh = 0;
        EventHandler configurationUploadedHandler;
        /// <summary>
        /// A null backing field here means there are no subscribers. Unlike the injectors list
        /// event, this field starts with no empty delegate.
        /// </summary>
        public event EventHandler ConfigurationUploaded
        {
            add
            {
                EventHandler handler2;

                EventHandler handler = configurationUploadedHandler;

                do
                {
                    handler2 = handler;

                    // Builds the combined delegate from the snapshot and stores it only if the
                    // field still equals that snapshot. If another thread changed the field in
                    // between, CompareExchange returns the newer value and the loop retries with
                    // it, so no subscription is lost.
                    handler = System.Threading.Interlocked.CompareExchange(ref configurationUploadedHandler, handler2 + value, handler);
                }
                while (handler2 != handler);

            }

            remove
            {
                EventHandler handler2;

                EventHandler handler = configurationUploadedHandler;

                do
                {
                    handler2 = handler;

                    // Subtracting a handler that was never added leaves the list as it was.
                    // Removing the last handler leaves the field null.
                    handler = System.Threading.Interlocked.CompareExchange(ref configurationUploadedHandler, handler2 - value, handler);
                }
                while (handler2 != handler);

            }
        }

        InjectorDetectionPollerHelper injectorDetectionHelper = null;
        public PressurePoller pressurePoller;
        public PulseCurvePoller curvePoller;

        private DeviceCommunication.ConnectionStateEnum connectionState = DeviceCommunication.ConnectionStateEnum.DISCONNECTED;

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            // Copies the communicator's state through the property setter, so status listeners are
            // notified before the log line is written; dbg must be set before this handler runs.
            ConnectionState = Communicator.ConnectionState;
            OnStatusChanged();

            dbg.WriteLine("Device connection state changed to " + ConnectionState.ToString());
        }

        public DeviceCommunication.ConnectionStateEnum ConnectionState
        {
            get { return connectionState; }
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                connectionState = value;
                OnStatusChanged();
            }
        }

        /// <summary>
        /// Clears the PulsesApplied flag on every injector in the current list. Returns early when
        /// no list has been assigned yet.
        /// </summary>
        private void ApplyPulsesToInjectors(object sender, EventArgs e)
        {
            if (Injectors == null)
                return;

            for (int i = 0; i < Injectors.Count; i++)
            {
                Injector injector = Injectors[i];
                injector.PulsesApplied = false;
            }
        }

        /// <summary>
        /// Starts as an empty delegate so the field is non-null before anyone subscribes. Removing
        /// every handler can still make it null, which RaiseInjectorsListChanged checks for.
        /// </summary>
        EventHandler injectorsListChangedHandler = delegate { };
        public event EventHandler injectors_list_changed
        {
            add
            {
                EventHandler handler2;

                EventHandler handler = injectorsListChangedHandler;

                do
                {
                    handler2 = handler;

                    handler = System.Threading.Interlocked.CompareExchange(ref injectorsListChangedHandler, handler2 + value, handler);
                }
                while (handler2 != handler);

            }

            remove
            {
                EventHandler handler2;

                EventHandler handler = injectorsListChangedHandler;

                do
                {
                    handler2 = handler;

                    handler = System.Threading.Interlocked.CompareExchange(ref injectorsListChangedHandler, handler2 - value, handler);
                }
                while (handler2 != handler);

            }
        }

        private void RaiseInjectorsListChanged()
        {
            // Reads the field once into a local, so a concurrent unsubscribe between the null
            // check and the call cannot leave the call on a null delegate.
            EventHandler handler = injectorsListChangedHandler;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Assigning this public field directly skips RaiseInjectorsListChanged. Only the Injectors
        /// setter notifies subscribers.
        /// </summary>
        public IReadOnlyList<Injector> _Injectors;

        public IReadOnlyList<Injector> Injectors
        {
            get { return _Injectors; }
            // Only replacing the whole list raises the event. Changing flags on injectors already
            // in the list, as ApplyPulsesToInjectors does, raises nothing.
            private set { _Injectors = value; RaiseInjectorsListChanged(); }
        }

        bool isTestRunning;
        bool testPaused;
        public bool TestDoneAllowedToTrigger = true;

        CrTesterState testState = CrTesterState.Idle;

        private double currentPressurePwm = 0;
        private int currentPressure = 0;
        private double currentHighVoltageLevel = 0;
        private double currentLowVoltageLevel = 0;
        private double actualHighVoltageLevel = 0;
        private double actualLowVoltageLevel = 0;
        private double targetPressure = 0;

        FlowMeter flowMeter;
        DeviceCommunication.ThermoController thermoController;

        public int OptimumPulsesCountPerInjector = 0;
        public int MaxPulses = 3200;
        public int MinPulses = 100;
        public bool HandleFlowRatesChangeLocally = false;

        /// <summary>
        /// Static list shared by all instances, initialised with just the read-status command name.
        /// </summary>
        private static IList<string> nameList = new List<string> { ReadTestStatusCommandName };

        /// <summary>
        /// These handler fields also start as empty delegates, so they are non-null before the
        /// first subscription.
        /// </summary>
        EventHandler injectorIsaClassesChanged = delegate { };
        EventHandler injectorPiezoVoltagesChanged = delegate { };
        EventHandler injectorSelectedHandler = delegate { };
        Injector activeInjector;
        EventHandler testDoneHandler;

        public double BIPAngle;
        private bool isPaused;
        double currentPulseTime;
        private bool isCalibrating;
        private Injector currentInjector;
        private uint sequenceId;
        private CrTestConfiguration testConfiguration;
    }
}
