/*
 * Exposes the current test plan state of the CR test module view model to the view and handles a
 * few GUI events. Both the step count and the 1-based current step position filter TestPlanItems
 * to TestPlanStepViewModel entries, so other item kinds in that list are never counted. Setting
 * the test plan or the pulse profiles stores the backing field and then raises property change
 * notifications. The remaining handlers show dialogs, compare the device firmware date against
 * local time, and apply a stored frame rate to the polling timer.
 */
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
                loadedTestPlan = value;
                // Two notifications are raised, so bindings on both names refresh after one
                // assignment.
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(51291));
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(51641));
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
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(51597));
            }
        }


        public bool IsTwoCoilProfile
        {
            get
            {
                bool result;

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
            // Reading Result blocks the calling thread until the firmware date task completes.
            DateTime deviceTime = communicator.Product.GetFirmwareDate().Result;
            DateTime now = DateTime.Now;

            // A warning appears when the device's firmware date is older than the local time less
            // the number of days from embedded data.
            if (deviceTime < now.AddDays(-EmbeddedData.GetDouble(17)))
            {
                InformationDialogViewModel atmDialog = new InformationDialogViewModel();

                DebugLogWriter.Write(debuglogger, StringTable.rnf(51012));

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
            double framerate = Convert.ToDouble(settingsStore.StoredSettings.Find(s => s.Name == SettingsCol.AdjustmentsLoopFrameRate).Value);
            // The stored frame rate is truncated to an int and sets the status refresh interval;
            // 0 keeps the interval set when the module was built.
            if ((int)framerate > 0)
                pollingTimer.Interval = TimeSpan.FromMilliseconds(1000 / (int)framerate);
        }

        #endregion GUI EVENTS
    }
}
