/*
 * Holds the execution options of a test module view model: the ISA class choice, automatic
 * execution, skipping prepare steps and the flow meter display. The offered ISA classes come from
 * the current injector's pulse profile, and a chosen class is written to every injector of the
 * tester. Setters that can change whether a plan may run to the end call UpdateTestplansToExecute,
 * which raises change notification for the derived TestplanExecutionToTheEndEnabled flag.
 * ApplyFlowMeterSetting shows the tester flow meter only when a charging/discharging flow setting
 * with a positive rate is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        public Tuple<string, BoschISAClass> ISAClass
        {
            get => isaClassSetting;
            set {
                isaClassSetting = value;
                // A null value, or an injector other than CrInjectorBoschPiezo, only stores the
                // setting; otherwise value.Item2 is copied to every injector of crTester, not just
                // the current one.
                if (CurrentInjector is CrInjectorBoschPiezo piezo && value != null) {
                    foreach (Injector injector in crTester.Injectors)
                    {
                        injector.ISAClass = value.Item2;
                    }
                }
                UpdateTestplansToExecute();
            }
        }

        private void ApplyFlowMeterSetting()
        {
            // A missing setting hides the flow meter, and so does a rate of 0 or below: a rate of
            // 0.5 shows it, a rate of 0 does not.
            this.FlowMeter.TesterFlowmeterVisible = this.FlowMeterDuringChargingDischarge != null 
                ? this.FlowMeterDuringChargingDischarge.FlowrateDuringChargingDischarge.Value > 0 
                : false;
        }

        public bool PiezoEnergyMode
        {
            get
            {
                CrPulseProfile pulseProfile;
                // The config line's profile takes precedence and the injector's own profile is the
                // fallback; with neither, the mode is off.
                if (Module.ConfigLine.CrPulseProfile != null)
                {
                    pulseProfile = Module.ConfigLine.CrPulseProfile;
                }
                else
                {
                    if (CurrentInjector.PulseProfile == null) return false;
                    pulseProfile = CurrentInjector.PulseProfile;
                }

                if (!(pulseProfile is CrPulseProfileVDOChargePiezo)) return false;

                // Energy mode needs a CrPulseProfileVDOChargePiezo profile and an NFCTes other
                // than "BIP6" or "BIP5".
                return Module.NFCTes != "BIP6" && Module.NFCTes != "BIP5";
            }
        }

        public List<Tuple<string, BoschISAClass>> ISAClasses
        {
            get
            {
                // Injectors of neither Bosch piezo type get null, while a matching injector whose
                // profile is of another type gets an empty list.
                var inj = this.CurrentInjector as CrInjectorBoschPiezo;
                if (inj != null)
                {
                    List<Tuple<string, BoschISAClass>> isaclasses = new List<Tuple<string, BoschISAClass>>();
                    // A profile of another type, or none, offers no class.
                    var isadef = (this.CurrentInjector.PulseProfile as CrPulseProfileBoschPiezo)?.ISADefinitions ?? new List<BoschISAClass>();
                    foreach (var isaDefinition in isadef)
                    {
                        // Definitions with UChar at 0 or below are dropped: of two entries with
                        // UChar 0 and 12, only the second is offered, labelled by its IsaCodeChar.
                        if (isaDefinition.UChar <= 0) { continue; }
                        isaclasses.Add(new Tuple<string, BoschISAClass>(isaDefinition.IsaCodeChar, isaDefinition));
                    }
                    return isaclasses;
                }
                var inj2 = this.CurrentInjector as CrInjectorBoschNewPiezo;
                if (inj2 != null)
                {
                    List<Tuple<string, BoschISAClass>> isaclasses = new List<Tuple<string, BoschISAClass>>();
                    foreach (var isaDefinition in (this.CurrentInjector.PulseProfile as CrPulseProfileBoschDCIPiezo)?.ISADefinitions ?? new List<BoschISAClass>())
                    {
                        // For this injector type the filter is UHighPressure instead of UChar.
                        if (isaDefinition.UHighPressure <= 0) { continue; }
                        isaclasses.Add(new Tuple<string, BoschISAClass>(isaDefinition.IsaCodeChar, isaDefinition));
                    }
                    return isaclasses;
                }
                return null;
            }
        }

        public bool AutomaticTestplanExecution
        {
            get => automaticExecutionSetting;
            set
            {
                automaticExecutionSetting = value;
                // Turning automatic execution on marks every TestPlanStepViewModel for automatic
                // start; turning it off leaves their AutomaticStart values as they are.
                if (value)
                {
                    EnableAutomaticExecutionSteps(true);
                }
                OnPropertyChanged();
                UpdateTestplansToExecute();
            }
        }

        public bool SkipPrepareSteps
        {
            get { return skipPrepareStepsSetting; }
            set
            {
                skipPrepareStepsSetting = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Derived, so it raises no notification of its own; setters that affect it call
        /// UpdateTestplansToExecute.
        /// </summary>
        public bool TestplanExecutionToTheEndEnabled => !HasCustomerCodeTestplan;

        /// <summary>
        /// Set when the open plan carries a customer code; it then blocks running to the end.
        /// </summary>
        public bool HasCustomerCodeTestplan
        {
            get => hasCustomerCodeTestplan;
            set
            {
                hasCustomerCodeTestplan = value;
                UpdateTestplansToExecute();
            }
        }
        private bool hasCustomerCodeTestplan;

        /// <summary>
        /// The charging/discharging flow setting the flow meter display follows; null when none exists.
        /// </summary>
        public ChargingDischargeFlowSetting FlowMeterDuringChargingDischarge { get; set; }

        /// <summary>
        /// Only signals TestplanExecutionToTheEndEnabled so bindings re-read it; it changes no
        /// state.
        /// </summary>
        private void UpdateTestplansToExecute() => NotifyPropertyChanged(nameof(TestplanExecutionToTheEndEnabled));

        private void EnableAutomaticExecutionSteps(bool enabled)
        {
            // With no plan items loaded there is nothing to mark; items that are not steps are
            // skipped by OfType.
            if (TestPlanItems == null) return;
            foreach (var step in TestPlanItems.OfType<TestPlanStepViewModel>())
                step.AutomaticStart = enabled;
        }
    }

    public class ChargingDischargeFlowSetting
    {
        /// <summary>
        /// Nullable; ApplyFlowMeterSetting reads its Value whenever the setting object exists.
        /// </summary>
        public double? FlowrateDuringChargingDischarge { get; set; }
    }
}
