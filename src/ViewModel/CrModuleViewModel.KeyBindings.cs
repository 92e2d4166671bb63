/*
 * Exposes bindable view-model properties and keeps the enabled state of the module's relay
 * commands in step with the tester and the analysis run. Each property setter stores its field and
 * then raises a change notification. UpdateCommandStates derives every button's enabled flag from
 * the tester's stop state, the thermo controller's measurement flag, the isRunning and
 * IsAnalyzeRunning flags, and the current pulse profile type. AnalyzeInector brackets RunTestAsync
 * with the IsAnalyzeRunning flag and refreshes the buttons on both sides.
 */
using System;
using System.Linq;
using System.Windows;
using Cascade.Model;
using Cascade.Model.Settings;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Testplans;
using Cascade.Model.DeviceCommunication;
using Cascade.ViewModel.Commands;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        #region Public properties
        public FlowMeterViewModel FlowMeter
        {
            get => flowMeterValue;
            set
            {
                // The setter raises the notification on every assignment, even when the new value
                // equals the old one.
                flowMeterValue = value;
                base.NotifyPropertyChanged(nameof(this.FlowMeter));
            }
        }
        public DebugOptionsViewModel dbgOptions
        {
            get => debugOptionsValue;
            set
            {
                debugOptionsValue = value;
                base.NotifyPropertyChanged(nameof(this.dbgOptions));
            }
        }
        public string StatusText
        {
            get => statusTextValue;
            set
            {
                statusTextValue = value;
                base.NotifyPropertyChanged(nameof(this.StatusText));
            }
        }
        public object KeyBinging => keyBindingValue;
        public object InputBindings => inputBindingsValue;
        #endregion

        #region Buttons
        private bool IsCurrentStep(TestPlanStepViewModel item) => item == this.CurrentTestPlanItem;
        private void UpdateCommandStates()
        {
            // Stop is disabled while an analysis runs, even if the tester itself is not stopped.
            this.StopTestCommand.IsEnabled = (this.crTester.IsStopped != true && this.IsAnalyzeRunning == false);
            // Full QS, analysis and power-on are offered only for a Bridelix rail profile and never
            // while a sensor measurement or an analysis runs.
            this.StartFullQsCommand.IsEnabled = (!this.crTester.ThermoController.StableMeasurementIsRunning
                && this.IsAnalyzeRunning == false
                && CurrentPulseProfile?.PulseProfileType == CrPulseProfileType.PULSE_TYPE_BRIDELIX);
            // Unlike full QS, analysis also needs isRunning to be false, so it cannot start while
            // a normal test is running.
            this.AnalyzeInjectorCommand.IsEnabled = (!this.crTester.ThermoController.StableMeasurementIsRunning
                && CurrentPulseProfile?.PulseProfileType == CrPulseProfileType.PULSE_TYPE_BRIDELIX
                && isRunning == false
                && IsAnalyzeRunning == false);
            // Power-on uses exactly the same conditions as the analysis command, so both buttons
            // are always enabled or disabled together.
            this.PowerOnAndStart.IsEnabled = (!this.crTester.ThermoController.StableMeasurementIsRunning
                && CurrentPulseProfile?.PulseProfileType == CrPulseProfileType.PULSE_TYPE_BRIDELIX
                && isRunning == false
                && IsAnalyzeRunning == false);
            this.AnalyzeInjectorCancelCommand.IsEnabled = (IsAnalyzeRunning == true);
        }
        /// <summary>
        /// Forwards the binding parameter to AnalyzeInector.
        /// </summary>
        private void ApplyInput(object type) => AnalyzeInector(type);
        public bool IsAnalyzeRunning { get; private set; }
        public RelayCommand StartFullQsCommand { get; private set; }
        public RelayCommand AnalyzeInjectorCommand { get; private set; }
        public RelayCommand PowerOnAndStart { get; private set; }
        public RelayCommand AnalyzeInjectorCancelCommand { get; private set; }
        public RelayCommand InjectorCommand { get; private set; }
        public RelayCommand ResetCommand { get; private set; }
        /// <summary>
        /// Runs the open plan as an analysis of the current injector; the analysis guards in
        /// UpdateCommandStates hold until the run ends or is stopped.
        /// </summary>
        private async void AnalyzeInector(object type)
        {
            // The flag is set before the refresh, so the analysis guards take effect before the
            // awaited run begins.
            IsAnalyzeRunning = true;
            UpdateCommandStates();
            try
            {
                await RunTestAsync();
            }
            finally
            {
                // The reset runs in finally, so the buttons are re-enabled even if RunTestAsync
                // throws.
                IsAnalyzeRunning = false;
                UpdateCommandStates();
            }
        }
        private void InitializeCommands()
        {
            // IndexOf returns -1 when the current item is not in the list and 0 for the first
            // step, so the command is enabled only from the second step on. For example, a current
            // third step gives index 2 and enables it.
            this.InjectorCommand.IsEnabled = (this.TestPlanItems.OfType<TestPlanStepViewModel>().ToList().IndexOf(this.CurrentTestPlanItem) > 0);
            this.ResetCommand.IsEnabled = (this.CurrentTestPlanItem != null);
        }
        #endregion
    }
}
