using System.Linq;
using Cascade.Model;
using Cascade.Model.Coding;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        private void RefreshBindings(object obj)
        {
            TestModuleHandler.ApplyAdjustments(this);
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
               crTester.SetPumpState(value, Settings);
                pumpOn = value;
            }
        }

        private void ToggleRelay(object obj)
        {
            PumpState = (crTester.FlowTarget == true ? false : true);
        }

        private void GenerateReport(object obj)
        {
            // Only plan steps for the current Device count. If there are none, the cancel
            // checklist is shown and no report window is built.
            var crTestList = TestPlanList.Where(e => e.Device == Device);
            if (crTestList.Any() == false)
            {
                var informationDialog = new InformationDialogViewModel
                {
                    CheckList = CancelMessageInitializer.CheckList()
                };

                InformationDialogHandler.Show(this, informationDialog);
                return;
            }

            var window = new ReportConfigurationViewModel(TestPlanHandler.GetAllCrTypeDevices(this), Coder, Name, BlueVersion);
            ReportConfigurationWindowHandler.Refresh(window, TestPlanHandler.GraphTestPlanList(this));
            // The Reporter receives the whole TestPlanList, not just the filtered steps.
            Reporter.Configurate(window, TestPlanList);
            InformationDialogHandler.Show(this, window);
        }
    }
}
