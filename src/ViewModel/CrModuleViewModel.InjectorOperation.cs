/*
 * Copies injector settings from Injector event senders into the test configuration and the current
 * piezo injector, and refreshes the view model's readouts whenever the tester reports a status
 * change. The status handler clamps pressure and PWM values to embedded bounds, mirrors test type,
 * state and voltage levels, raises property notifications, and recomputes command states on the UI
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cascade.Model;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, Cascade.ViewModel.ApplyAdjustments, IDialogCloseNotifier
    {
        /// <summary>
        /// The sender is expected to be an Injector; its channel 1 to 4 picks which per-injector
        /// voltage field receives its piezo voltage, and any other channel changes nothing.
        /// </summary>
        private void ApplyInjectorOperation(object sender, EventArgs e)
        {
            Injector injector = sender as Injector;
            int operation = injector.ChannelNumber;
            switch (operation)
            {
                case 1:
                    testConfig.PiezoVoltageInjector1 = injector.PiezoVoltage;
                    return;
                case 2:
                    testConfig.PiezoVoltageInjector2 = injector.PiezoVoltage;
                    return;
                case 3:
                    testConfig.PiezoVoltageInjector3 = injector.PiezoVoltage;
                    return;
                case 4:
                    testConfig.PiezoVoltageInjector4 = injector.PiezoVoltage;
                    return;
            }
        }

        /// <summary>
        /// Overwrites the shared piezo voltage with the selected injector's voltage, independent of
        /// the per-channel fields.
        /// </summary>
        private void HandleInjectorSelected(object sender, EventArgs e)
        {
            testConfig.PiezoVoltage = (sender as Injector).PiezoVoltage;
        }

        /// <summary>
        /// The ISA class is pushed to the current injector for the sender's channel before
        /// UpdateInjectorState runs, so the state refresh sees the new class.
        /// </summary>
        private void ApplyPiezoInjectorSettings(object sender, EventArgs e)
        {
            (CurrentInjector as Cascade.Model.Testplans.ICrInjectorPiezo).SetISAClass((sender as Injector).ChannelNumber, (sender as Injector).ISAClass);
            UpdateInjectorState(sender);
        }

        /// <summary>
        /// Negative pressure is clamped up to 0 before display, and values above an embedded
        /// maximum are capped at it; the target pressure is shown unclamped.
        /// </summary>
        protected virtual void CrTester_StatusChanged(object sender, EventArgs e)
        {
            int pump = crTester.CurrentPressure;
            if (pump < 0)
                pump = 0;
            if (pump > EmbeddedData.GetInt(65))
                pump = EmbeddedData.GetInt(65);
            CurrentPressureTargetReadout = crTester.CurrentTargetPressure;
            CurrentPressureReadout = pump;

            // PWM is bounded on both sides by two embedded values before it becomes the readout.
            double value = crTester.CurrentPressurePwm;
            if (value < EmbeddedData.GetDouble(0))
                value = EmbeddedData.GetDouble(0);
            else if (value > EmbeddedData.GetDouble(13))
                value = EmbeddedData.GetDouble(13);
            CurrentPressurePwmReadout = value;

            CurrentPulseCount = crTester.CurrentPulseCount;
            TestType = crTester.TestType;
            ShowStateStatus();
            isCommandPending = crTester.TestType == EmbeddedData.GetInt(55);

            if (TesterState != crTester.TestState)
            {
                TesterState = crTester.TestState;
            }
            CrTesterConnectionState = communicator.ConnectionState;

            OnTemperaturesChanged(this, EventArgs.Empty);
            OnPropertyChanged(StringTable.Get(6317));
            OnPropertyChanged(StringTable.Get(6160));
            CurrentHighVoltageLevel = crTester.CurrentHighVoltageLevel;
            CurrentLowVoltageLevel = crTester.CurrentLowVoltageLevel;
            // Invoke blocks until UpdateCommandStates has run on the dispatcher's thread.
            uiDispatcher.Invoke(new Action(UpdateCommandStates));
            OnPropertyChanged(StringTable.Get(6158));
            ActualHighVoltageLevel = crTester.ActualHighVoltageLevel;
            ActualLowVoltageLevel = crTester.ActualLowVoltageLevel;
        }

        public int TestType { get; set; }

        /// <summary>
        /// Reads the communicator's free queue count on every access rather than caching it.
        /// </summary>
        public int Queue {
            get {
                return communicator.QueueFree;
            }
          }
    }
}
