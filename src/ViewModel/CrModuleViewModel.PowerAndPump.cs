using System.Linq;
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Resources;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        private void RefreshBindings(object obj)
        {
            ApplyAdjustments(CurrentInjector, CurrentTestPlanItem?.TestPlanStep);
        }

        public bool PowerState
        {
            // Power has no local copy, so every read goes to crTester and a toggle always starts
            // from the bench's current state.
            get => crTester.PowerState;
            set => crTester.PowerState = value;
        }

        private void TogglePower(object obj)
        {
            PowerState = (crTester.PowerState == true ? false : true);
        }

        /// <summary>
        /// The getter returns the cached flag, not the bench. The bench is called first, so if
        /// SetPumpState throws, pumpOn keeps its previous value.
        /// </summary>
        public bool PumpState
        {
            get => pumpOn;
            set
            {
               _ = crTester.SetHPPumpState(value, testConfig);
                pumpOn = value;
            }
        }

        private void ToggleRelay(object obj)
        {
            PumpState = (crTester.FlowTarget == true ? false : true);
        }

        private void GenerateReport(object obj)
        {
            // The report needs at least one result. If there is none, the user is told so and no
            // report window is built.
            if (!TestPlanItems.Any(i => i is TestPlanStepResultViewModel))
            {
                ShowDialog(new InformationDialogViewModel(Strings.NoResultsToReport));
                return;
            }

            var window = new ReportConfigurationViewModel(Manufacturer, Coder, primaryGraph, ResultSelectionList);
            // The report gets the whole plan with its results; the window keeps the steps and
            // results it prints.
            window.PlanWithResults = TestPlanItems;
            ShowDialog(window);
        }
    }
}
