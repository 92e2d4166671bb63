/*
 * Prepares the module's test runs and tears them down. Each setup method creates its helper
 * objects only on first use, so their event handlers are subscribed once however often a run
 * restarts. It then applies adjustments for the current injector and step and sends testConfig to
 * crTester. ConfigureMDP and StartInjectorData start background work without awaiting it, tied to
 * cancellationSource's token. InitializeTest resets per-run state and starts the status timer, and
 * ReleaseTest marks the module inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Cascade.Model;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.Valderia;
using Newtonsoft.Json;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        private async Task ConfigureMDP()
        {
            // Reusing one instance keeps AnnounceNewPulseWidth and AnnounceEndOfDetection from
            // gaining duplicate handlers on later calls.
            if (mdpTester == null)
            {
                mdpTester = new CrTesterValderiaMDPTester(crTester);
                mdpTester.AnnounceNewPulseWidth += RecordWidthFlowValues;
                mdpTester.AnnounceEndOfDetection += ApplyMdpWidths;
            }

            if (mdpGraphViewModel == null)
            {
                mdpGraphViewModel = new MDPTesterGraphViewModel();
                NotificationTargets.Add(mdpGraphViewModel);
            }

            // Each call starts the graph afresh with a result for every injector.
            mdpGraphViewModel.MDPInjectors.Clear();
            foreach (var injector in crTester.Injectors)
            {
                var mdpResult = new MDPResult();
                mdpResult.AssociatedInjector = injector;

                mdpGraphViewModel.MDPInjectors.Add(mdpResult);
            }

            ApplyAdjustments(CurrentInjector, CurrentTestPlanItem?.TestPlanStep);
            // The detection task is discarded rather than awaited, so its exceptions are not
            // observed here and it ends only by itself or through cancellationSource.
            _ = mdpTester.StartDetection(testConfig.PulseWidth, cancellationSource.Token);

            await crTester.SetTestDataAsync(testConfig, false);
        }

        private async Task StartInjectorData()
        {
            if (injectorData == null)
            {
                injectorData = new FlowCalibrator(crTester);
                injectorData.TestFinished += HandleInjectorChanged;
                injectorData.TestStarted += ApplyAdjustedPulseWidths;
            }

            ApplyAdjustments(CurrentInjector, CurrentTestPlanItem?.TestPlanStep);

            // Unlike ConfigureMDP, test data is sent here before the calibration step starts.
            await crTester.SetTestDataAsync(testConfig, false);

            _ = injectorData.RunStepAsync(testConfig.PulseWidth, CurrentTestPlanItem.TestPlanStep, cancellationSource.Token);
        }

        private async Task InitializeTest()
        {
            if (timer == null)
            {
                // Ticks are raised on the application's dispatcher at background priority, so
                // CrTester_StatusChanged runs on the UI thread.
                timer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher);
                timer.Tick += CrTester_StatusChanged;
                timer.Interval = new TimeSpan(0, 0, EmbeddedData.GetInt(23));
            }

            isRunning = false;

            isaClasses = new List<BoschISAClass>();
            var isaDefinitions = (CurrentPulseProfile as CrPulseProfileBoschPiezo).ISADefinitions;
            // Keeps only definitions with UChar above zero, ordered from highest to lowest; for
            // example, UChar values 0, 3 and 1 give the list 3, 1.
            isaClasses.AddRange(isaDefinitions.FindAll(x => x.UChar > 0).OrderBy(x => x.UChar).Reverse().ToList());

            // Only enabled injectors are reset, so disabled ones keep their IsTested flag.
            foreach (var injector in crTester.Injectors.Where(x => x.IsEnabled))
            {
                injector.IsTested = false;
            }

            currentIndex = 0;
            scaleFactor = EmbeddedData.GetDouble(10);

            await crTester.SetTestDataAsync(testConfig, false);

            timer.Start();
        }

        /// <summary>
        /// Completes synchronously, returning a finished task so callers can await it like the
        /// other steps.
        /// </summary>
        private Task SetActiveAsync(bool active)
        {
            isActive = active;
            OnIsActiveChanged(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        private async Task ReleaseTest()
        {
            await SetActiveAsync(false);
        }
    }
}
