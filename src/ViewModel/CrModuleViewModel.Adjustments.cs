/*
 * Sets the flow meter's offsets and multipliers for the active injector and test-plan step, and
 * tracks which plan step is current. ApplyAdjustments first writes base values and model-specific
 * overrides, then applies the correction lists of the injector, its pulse profile and the step.
 * Each of these writes the same flow meter fields, so the later source wins. Selecting a new plan
 * step clears the meter channels, notifies the tester, rebuilds commands on the UI dispatcher,
 * picks a pulse profile and raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cascade.Model;
using Cascade.Model.Testplans;
using System.Threading;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        /// <summary>
        /// Because each ApplyCorrections call overwrites offsets, step corrections win over
        /// pulse-profile corrections, which win over injector ones. With a null injector the base
        /// values are not rewritten, so step corrections land on whatever the meter already holds.
        /// </summary>
        public void ApplyAdjustments(CrInjector injector, CrTestPlanStep step)
        {
            if (injector != null)
            {
                ApplyFlowMeterAdjustments(injector, step);
                ApplyCorrections(injector);
                if (injector.PulseProfile != null)
                {
                    ApplyCorrections(injector.PulseProfile);
                }
            }
            if (step != null)
            {
                ApplyCorrections(step);
            }
        }
        /// <summary>
        /// Resets both offsets and multipliers to base values, and divides each multiplier by
        /// FlowScale. With FlowScale 2, both multipliers become half of EmbeddedData.GetDouble(18).
        /// A null FlowMeter leaves everything unchanged, and a null Manufacturer keeps only the
        /// base values.
        /// </summary>
        public virtual void ApplyFlowMeterAdjustments(CrInjector injector, CrTestPlanStep step)
        {
            if (crTester.FlowMeter == null)
            {
                return;
            }
            crTester.FlowMeter.flow_offset = EmbeddedData.GetDouble(0);
            crTester.FlowMeter.overflow_offset = EmbeddedData.GetDouble(0);
            crTester.FlowMeter.flow_multiplier = EmbeddedData.GetDouble(18) / FlowScale;
            crTester.FlowMeter.overflow_multiplier = EmbeddedData.GetDouble(18) / FlowScale;
            if (Manufacturer == null)
            {
                return;
            }
            // This check uses the injector from Manufacturer rather than the injector argument. It
            // applies only when the current plan item's injector index matches as well.
            if ((Manufacturer.SelectedInjector as CrInjectorBoschNew)?.ModelName == StringTable.GetString(23893) && CurrentTestPlanItem.TestPlanStep.StepActiveInjector == EmbeddedData.GetInt(29))
            {
                crTester.FlowMeter.overflow_offset = EmbeddedData.GetDouble(0);
                crTester.FlowMeter.overflow_multiplier = EmbeddedData.GetDouble(17);
            }
            // This branch runs after the model check, so for a Bosch UIS pulse profile its values
            // take precedence. Its multipliers are not divided by FlowScale.
            if (!(Manufacturer.SelectedInjector.PulseProfile is CrPulseProfileBoschUIS))
            {
                return;
            }
            crTester.FlowMeter.overflow_offset = EmbeddedData.GetDouble(0);
            crTester.FlowMeter.flow_multiplier = EmbeddedData.GetDouble(17);
            crTester.FlowMeter.overflow_multiplier = EmbeddedData.GetDouble(17);
        }
        /// <summary>
        /// Walks the list in order, and a later correction of the same type overwrites an earlier
        /// one. For [Flow 0.5, Flow 0.8], flow_offset ends at 0.8. Types other than flow and
        /// overflow are ignored. Injectors and pulse profiles are passed here too, not only steps.
        /// </summary>
        private void ApplyCorrections(ICorrectionsTargetInterface step)
        {
            if (step.CorrectionsObject?.Corrections == null)
            {
                return;
            }
            if (crTester.FlowMeter == null)
            {
                return;
            }
            List<Correction>.Enumerator enumerator = step.CorrectionsObject.Corrections.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Correction current = enumerator.Current;
                    CorrectionType correctionType = current.CorrectionType;
                    if (correctionType == CorrectionType.FlowCorrection)
                    {
                        crTester.FlowMeter.flow_offset = current.Value;
                    }
                    else if (correctionType == CorrectionType.OverflowCorrection)
                    {
                        crTester.FlowMeter.overflow_offset = current.Value;
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }
        public TestPlanStepViewModel CurrentTestPlanItem
        {
            get
            {
                return selectedPlanStep;
            }
            set
            {
                CrPulseProfile crPulseProfile = null;
                // Reassigning the same step does nothing, so no channels are cleared and no
                // notifications are raised.
                if (value == selectedPlanStep)
                {
                    return;
                }
                selectedPlanStep = value;
                // Every step is deselected before the new one is flagged, so only the new step
                // remains selected.
                using (IEnumerator<TestPlanStepViewModel> enumerator = TestPlanItems.OfType<TestPlanStepViewModel>().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        enumerator.Current.IsSelected = false;
                    }
                }
                // The value must not be null, because it is dereferenced here and below.
                selectedPlanStep.IsSelected = true;
                FlowMeter.ClearAllChannels();
                crTester.NotifyStepChanged(value.TestPlanStep);
                // Invoke runs synchronously on the UI thread, so commands are rebuilt before the
                // pulse profile is chosen.
                uiDispatcher.Invoke(new Action(InitializeCommands));
                if (CurrentInjector != null)
                {
                    // Siemens injectors use the step's own pulse profile when the step has one;
                    // all other injectors use the injector's profile.
                    crPulseProfile = ((CurrentTestPlanItem.TestPlanStep.PulseProfile != null && CurrentInjector is CrInjectorSiemens) ? CurrentTestPlanItem.TestPlanStep.PulseProfile : CurrentInjector.PulseProfile);
                }
                // A null choice never replaces an existing profile; the current profile changes
                // only when it is empty or a different non-null profile is found.
                if (CurrentPulseProfile == null)
                {
                    CurrentPulseProfile = crPulseProfile;
                }
                else if (crPulseProfile != null && CurrentPulseProfile != crPulseProfile)
                {
                    CurrentPulseProfile = crPulseProfile;
                }
                RefreshSteps();
                OnPropertyChanged(StringTable.GetString(24200));
                RaiseCurrentTestplanItemChanged();
            }
        }
        public event EventHandler CurrentTestplanItemChanged
        {
            add
            {
                EventHandler eventHandler = null;
                // The compare-exchange loop retries if another thread changed the field between
                // the read and the write, so concurrent subscriptions are not lost.
                EventHandler eventHandler2 = testplanItemChanged;
                while (true)
                {
                    eventHandler = eventHandler2;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler, value);
                    eventHandler2 = Interlocked.CompareExchange(ref testplanItemChanged, value2, eventHandler);
                    if (eventHandler2 == eventHandler)
                    {
                        break;
                    }
                }
            }
            remove
            {
                // The same retry loop applies when removing a handler.
                EventHandler eventHandler = null;
                EventHandler eventHandler2 = testplanItemChanged;
                while (true)
                {
                    eventHandler = eventHandler2;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler, value);
                    eventHandler2 = Interlocked.CompareExchange(ref testplanItemChanged, value2, eventHandler);
                    if (eventHandler2 == eventHandler)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Scale the flow meter's multipliers are divided by; 1 leaves the base multiplier as it is.
        /// </summary>
        public double FlowScale { get; set; } = 1;

        private void RaiseCurrentTestplanItemChanged()
        {
            OnPropertyChanged(StringTable.GetString(24167));
            // Copying to a local first means a concurrent unsubscribe cannot null the field
            // between the check and the call. Handlers receive null event args.
            EventHandler handler = testplanItemChanged;
            if (handler != null)
            {
                handler(this, null);
            }
        }
    }
}
