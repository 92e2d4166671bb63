using Cascade.Model;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Settings;
using Cascade.Model.Testplans;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Cascade.ViewModel
{


    /// <summary>
    /// test module view model specific for CR
    /// </summary>
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        public int CurrentTestPlanStepsCount
        {
            get
            {
                // Only items of type TestPlanStepViewModel are counted; other plan items are
                // skipped. With no plan items loaded, the count is 0.
                return (TestPlanItems != null) ? TestPlanItems.OfType<TestPlanStepViewModel>().Count() : 0;
            }
        }

        public int CurrentTestPlanStepsNumber
        {
            get
            {
                int current_step_number = 0;

                if (TestPlanItems != null)
                    current_step_number = TestPlanItems.OfType<TestPlanStepViewModel>().ToList().FindIndex(new Predicate<TestPlanStepViewModel>(IsCurrentStep)) + 1;

                return current_step_number;
            }
        }

        public CrTestPlan CurrentTestPlan
        {
            get
            {
                return loadedTestPlan;
            }
            set
            {
                // The setter raises two change notifications, so bindings that depend on the
                // loaded plan refresh together.
                loadedTestPlan = value;
                PropertyNotifier.uaa(this, StringTable.rnf(51291));
                PropertyNotifier.uaa(this, StringTable.rnf(51641));
            }
        }


        public List<CrPulseProfile> PulseProfiles
        {
            get
            {
                return pulseProfileList;
            }

            set
            {
                pulseProfileList = value;
                PropertyNotifier.uaa(this, StringTable.rnf(51597));
            }
        }


        public bool IsTwoCoilProfile
        {
            get
            {
                bool result;

                // With no injector selected, this is false rather than an error.
                if (CurrentInjector == null)
                    result = false;
                else
                    result = CurrentInjector.PulseProfile is CrPulseProfileBoschSolenoidTwoCoil;

                return result;
            }
        }


        #region GUI EVENTS

        private void ShowInformationDialog(object sender, EventArgs e)
        {
            InformationDialogViewModel infoDialog = new InformationDialogViewModel(StringTable.rnf(51081));

            ShowDialog(infoDialog);

            infoDialog.ShowModal = true;
        }

        private void ValidateDeviceClock()
        {
            DateTime deviceTime = TimeConverter.wov(DeviceSessionFactory.wot(communicator));
            // The local time is taken after the device time has been read.
            DateTime now = Clock.ume();

            // A warning appears only when the device time and the adjusted local time fail the
            // check. The offset comes from embedded data, not from the device.
            if (InstanceHolder157.vbf(deviceTime, TimeAdjuster.wox(ref now, EmbeddedData.GetDouble(17))))
            {
                InformationDialogViewModel atmDialog = new InformationDialogViewModel();

                InstanceHolder328.voj(this, this);

                DebugLogWriter.ubu(debuglogger, StringTable.rnf(51012));

                atmDialog.Message = (StringTable.rnf(51374));

                ShowDialog(atmDialog);

                atmDialog.ShowModal = true;
            }
        }

        private void HandleEmptyEvent(object sender, EventArgs e)
        {
        }

        private void ApplyStoredAdjustments(object sender, EventArgs e)
        {
            double atm = SettingValueReader.woz(SettingFinder.umc(settingsStore.StoredSettings, PredicateCache.Instance.IsSettingMatchNamedK) as RegistrySettingNumeric);
            // The stored pressure setting is truncated to an int before it is applied, so any
            // fractional part is lost.
            AdjustmentApplier.wpb(this, (int)atm);
        }

        #endregion GUI EVENTS
    }
}
