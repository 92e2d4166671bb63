/*
 * Reports live heap and stack readings from the model root, turns the CR tester's state into a
 * status line, builds a fixed correction step from embedded values, and routes UI commands for the
 * flow meter, the test plan and function keys. The flow meter handlers act only when the tester
 * has a flow meter attached.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System.IO.Ports;
using System.Data;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using System.Management;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        /// <summary>
        /// Each read queries the model root again and nothing is cached, so a binding always sees
        /// the current figure.
        /// </summary>
        public int HeapFree { get { return modelRoot.DpsGetFreeHeap(); } }

        public int StackFree { get { return modelRoot.DpsGetFreeStack(); } }

        private void ShowStateStatus()
        {
            string txt = null;

            // States not listed here leave txt null, and the assignment below stores that as an
            // empty string.
            switch (crTester.TestState)
            {
                case CrTesterState.Idle: txt = "Idle"; break;
                case CrTesterState.Running: txt = "Running"; break;
                case CrTesterState.Running_wait_voltage: txt = "Powering up"; break;
                case CrTesterState.Running_wait_motor: txt = "Moving motor"; break;
                case CrTesterState.Running_wait_pressure: txt = "Building pressure"; break;
                case CrTesterState.Running_wait_pressure_shutdown: txt = "Releasing pressure"; break;
                case CrTesterState.Running_prepare_pulses: txt = "Preparing Injections"; break;
                case CrTesterState.Running_main_pulses: txt = "Injecting"; break;
                case CrTesterState.Results_ok: txt = "Generating analytics"; break;
                case CrTesterState.Paused: txt = "Paused"; break;
                case CrTesterState.Done: txt = "Completed"; break;
                case CrTesterState.Error: txt = Constants.THERE_S_ERROR; break;
                case CrTesterState.MotorError: txt = "Motor error"; break;
                case CrTesterState.PressureError: txt = "Pressure error"; break;
            }
            // Assigns only when the text differs, so the StatusText setter doesn't run on every
            // poll while the state stays the same.
            if (!(StatusText != txt))
                return;
            StatusText = txt ?? "";
        }

        /// <summary>
        /// Builds a new step on each call. PulseCount, Frequency and StepPeriodmS all read the same
        /// embedded index, 58, so they always hold the same value.
        /// </summary>
        private static TestPlanStepViewModel CreateCorrectionSteps()
        {
            TestPlanStepViewModel powerStep = new TestPlanStepViewModel();
            powerStep.PulseCount = EmbeddedData.GetInt(58);
            powerStep.FuelAmountUg = EmbeddedData.GetInt(60);
            powerStep.Frequency = EmbeddedData.GetInt(58);
            powerStep.StepPeriodmS = EmbeddedData.GetInt(58);
            // The cast truncates toward zero, so a stored 12.9 becomes a pressure of 12.
            powerStep.Pressure = (int)EmbeddedData.GetDouble(54);
            powerStep.CorrectedVoltage = EmbeddedData.GetDouble(34);
            powerStep.FuelPulseElectricTime = EmbeddedData.GetDouble(12);
            powerStep.FuelPulsePressure = EmbeddedData.GetDouble(55);
            powerStep.FluidIdWord = EmbeddedData.GetInt(62);
            powerStep.VoltageType = VoltageType.SMOOTH;
            return powerStep;
        }

        public void FlowMeterDrain(object sender)
        {
            // Without a flow meter the command silently does nothing.
            if (crTester.FlowMeter == null)
                return;
            // The meter is drained before it is reset. FlowReset's return value is discarded, so
            // nothing here waits on it or checks it.
            crTester.FlowMeter.FlowDrain();
            _ = crTester.FlowMeter.FlowReset();
        }

        public void FlowMeterReset(object sender)
        {
            if (crTester.FlowMeter == null)
                return;
            _ = crTester.FlowMeter.FlowReset();
        }

        public void TestplanClick(object sender)
        {
            // The sender is ignored; only CurrentTestPlan decides what is opened or closed.
            OpenOrCloseTestPlan(CurrentTestPlan);
        }

        public override void ProcessKeys(object sender)
        {
            // The sender must be a string key command, because any other type makes this cast
            // throw InvalidCastException.
            fbuttons.ExecuteFCommand((string)sender);
        }
    }
}
