/*
 * Controls the temperature test and keeps measurement results in step with the tester. A
 * temperature check and tank-temperature threshold gate the test start, and stable measurement
 * runs through the thermo controller. Event handlers copy per-injector MDP widths or adjusted
 * pulse widths into the newest result of the current measure step, record width/flow points for
 * the MDP graph, and move the pulse settings in testConfig forward.
 */
namespace Cascade.ViewModel
{
    using Model;
    using Model.Testplans;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        private void RunTemperatureControl()
        {
            if (!TemperaturesOK)
            {
                return;
            }
            // The tank must be above an embedded threshold; otherwise only an information dialog
            // is shown. The start task is discarded, so the change notification fires without
            // waiting for it.
            if (TankTemperature > EmbeddedData.GetDouble(53))
            {
                _ = StartTemperatureTest();
                OnTemperaturesChanged(this, EventArgs.Empty);
            }
            else
            {
                ShowDialog(new InformationDialogViewModel { Message = StringTable.rnf(63336) });
            }
        }

        private async Task StartTemperatureTestAsync(bool isRetry)
        {
            // Starts a stable temperature measurement; a retry first ends the running one.
            if (isRetry)
            {
                await StopTemperatureTest();
            }
            // The flag is set before polling so this poll runs as a stable measurement.
            crTester.ThermoController.StableMeasurementIsRunning = true;
            await crTester.ThermoController.Poll();
        }

        private async Task StopTemperatureTest()
        {
            crTester.ThermoController.StableMeasurementIsRunning = false;
            await crTester.StopTestAsync();
        }

        private async Task ResetTestAsync()
        {
            await crTester.StopTestAsync();
        }

        private void ApplyMdpWidths(object sender, EventArgs args)
        {
            UpdateStatus();
            // The handler expects the current step to be a CrTestPlanStepMeasure with at least one
            // result, since Last throws on an empty list. Only the newest result is updated.
            CrTestPlanStepResult lastResult = (CurrentTestPlanItem.TestPlanStep as CrTestPlanStepMeasure).Results.Last();
            foreach (FlowChannelMeasurementResult channel in lastResult.Channels)
            {
                // An embedded offset is subtracted from the channel number to get the injector's
                // list index.
                channel.DetectedMDPWidth = crTester.Injectors[channel.ChannelNumber - EmbeddedData.GetInt(1)].MDPWidth;
            }
            RaiseCurrentTestplanItemChanged();
        }

        private void RecordWidthFlowValues(object sender, EventArgs args)
        {
            ObservableCollection<FlowChannelViewModel> channels = FlowMeter.FlowChannels;
            // First throws if no channel is enabled, so at least one enabled flow channel must
            // exist before this handler runs.
            Injector targetInjector = channels.First(c => c.IsFlowChannelEnabled).Injector;
            // The handler assumes an MDP result is associated with the first enabled channel's
            // injector.
            MDPResult result = mdpGraphViewModel.MDPInjectors.Find(r => r.AssociatedInjector == targetInjector);

            List<Tuple<double, double>> widthFlowValues = result.WidthFlowValues;
            double width = testConfig.PulseWidth;
            double? flow = targetInjector.FlowRate;
            double flowValue;
            if (flow.HasValue)
            {
                flowValue = flow.Value;
            }
            else
            {
                // An injector with no flow rate still gets a point, using an embedded default
                // flow.
                flowValue = EmbeddedData.GetDouble(0);
            }
            widthFlowValues.Add(Tuple.Create(width, flowValue));

            mdpGraphViewModel.OnGraphItemChanged();
            // After the point is graphed, the next pulse width comes from the MDP tester.
            testConfig.PulseWidth = mdpTester.ActivePulseWidth;
            int? measured = crTester.CurrentPulseCount;
            int limit = testConfig.PulseTotalCount - EmbeddedData.GetInt(58);
            // Returns unless a pulse count is known and exceeds the total minus an embedded step
            // k. For example, with a total of 100, a count above 100 - k raises the total to 100 +
            // k.
            if (!(measured.GetValueOrDefault() > limit & measured.HasValue))
            {
                return;
            }
            testConfig.PulseTotalCount = testConfig.PulseTotalCount + EmbeddedData.GetInt(58);
        }

        private async Task RunPulseCycleAsync()
        {
            // Runs the MDP pulse width detection from the tester's active pulse width.
            await mdpTester.StartDetection(mdpTester.ActivePulseWidth, System.Threading.CancellationToken.None);
        }

        private void ApplyAdjustedPulseWidths(object sender, EventArgs args)
        {
            UpdateStatus();
            CrTestPlanStepResult lastResult = (CurrentTestPlanItem.TestPlanStep as CrTestPlanStepMeasure).Results.Last();
            foreach (FlowChannelMeasurementResult channel in lastResult.Channels)
            {
                // Same mapping as ApplyMdpWidths, but copies the adjusted pulse width.
                channel.DetectedPulseWidth = crTester.Injectors[channel.ChannelNumber - EmbeddedData.GetInt(1)].AdjustedPulseWidth;
            }
            RaiseCurrentTestplanItemChanged();
        }

        private void HandleInjectorChanged(object sender, EventArgs args)
        {
            testConfig.PulseWidth = injectorData.pulseWidth;
        }
    }
}
