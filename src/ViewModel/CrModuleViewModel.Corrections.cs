/*
 * Loads a selected injector into the module view and checks whether a test can start.
 * ApplyManufacturer takes the manufacturer's selected injector and loads its pulse profile and
 * test plan. It sets the flow meter's piezo modes, rebuilds the step and result rows, and resets
 * each channel's resistance correction. For Bridelix injectors it also resets coding and adds the
 * coding target to NotificationTargets. Step rows subscribe to CorrectionOptionsChanged when built
 * and unsubscribe before the next plan's rows replace them. CheckInjectorsAndStart checks the
 * tester's injectors against the current pulse profile before it stops polling and runs the test.
 */
namespace Cascade.ViewModel
{

    using Cascade.Model;
    using Cascade.Model.Testplans;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        /// <summary>The parameters of the selected injector's pulse profile.</summary>
        public Dictionary<string, double> PulseProfileParameters { get; private set; }

        /// <summary>What the module knows about the selected injector.</summary>
        public CrModuleStatus Status { get; } = new CrModuleStatus();

        /// <summary>
        /// Holds flags about the selected injector; ApplyManufacturer sets HasInjectorData once a
        /// test plan is present.
        /// </summary>
        public class CrModuleStatus
        {
            /// <summary>
            /// True when the test plan has a document or the injector has information; it is left
            /// unchanged when ApplyManufacturer returns before reaching the test plan.
            /// </summary>
            public bool HasInjectorData { get; set; }
        }

        /// <summary>
        /// Backing field for Corrections; it is only replaced through the property so that every
        /// assignment is announced.
        /// </summary>
        private List<Correction> corrections;

        /// <summary>
        /// The graph sources the view draws: the module itself and, for a Bridelix injector, its
        /// coding target.
        /// </summary>
        public List<GraphInterface> NotificationTargets { get; } = new List<GraphInterface>();

        /// <summary>
        /// The selected injector's corrections; the step rows follow their options through
        /// CorrectionOptionsChanged.
        /// </summary>
        public List<Correction> Corrections
        {
            get => this.corrections;
            // The change is announced on every assignment, even when the same list is set again.
            set
            {
                this.corrections = value;
                this.NotifyPropertyChanged(nameof(Corrections));
            }
        }

        /// <summary>
        /// Subscribers are the step rows built in ApplyManufacturer, each added while its row is
        /// created and removed before TestPlanItems is cleared for the next plan.
        /// </summary>
        public event EventHandler CorrectionOptionsChanged;

        /// <summary>
        /// The rows read the sender as the selected row: the current step is sent.
        /// </summary>
        private void UpdateCorrectionOptions() => this.CorrectionOptionsChanged?.Invoke(this.CurrentTestPlanItem, EventArgs.Empty);

        /// <summary>
        /// Tells the view that the graph sources changed, so it draws their traces again.
        /// </summary>
        private void RefreshView(GraphInterface source) => this.NotifyPropertyChanged(nameof(NotificationTargets));

        /// <summary>
        /// When no pulse profile is selected yet, a default solenoid profile is put in place first,
        /// because the detected-type check below reads IsPiezoProfile from it.
        /// </summary>
        private async void CheckInjectorsAndStart()
        {
            if (this.CurrentPulseProfile == null)
            {
                this.CurrentPulseProfile = new CrPulseProfileBoschSolenoid();
            }

            // With no enabled injector the user is told and the method returns; polling keeps
            // running because the timer is only stopped after both checks pass.
            if (this.crTester.Injectors.Where(inj => inj.IsEnabled == true).ToList().Count < 1)
            {
                InformationDialogViewModel dialogVm = new InformationDialogViewModel();
                dialogVm.Message = StringTable.Get(42404);
                this.LoadDialog(dialogVm);
                return;
            }

            bool injectorFound = false;

            // Every injector is checked here, enabled or not; one match is enough.
            foreach (Injector injector in this.crTester.Injectors)
            {
                // The detected type is compared as a number: 2 is expected for a piezo profile and
                // 1 for any other profile.
                if ((int)injector.DetectedInjectorType == (this.CurrentPulseProfile.IsPiezoProfile ? 2 : 1))
                {
                    injectorFound = true;
                }
            }

            if (injectorFound == false)
            {
                InformationDialogViewModel dialogVm = new InformationDialogViewModel();
                // The message is built from three table strings, and the middle one depends on
                // whether the profile is piezo.
                dialogVm.Message = StringTable.Get(42475) + (this.CurrentPulseProfile.IsPiezoProfile ? StringTable.Get(43658) : StringTable.Get(42453)) + StringTable.Get(43763);
                this.LoadDialog(dialogVm);
                return;
            }

            // Polling is stopped only after both checks pass, right before the test is awaited.
            this.pollingTimer.Stop();

            await this.RunTestAsync();
        }

#pragma warning disable CS1998
        /// <summary>
        /// Moves the selection to the step that GetTestPlanStep finds from the current step and
        /// stepIndex, and returns true only when the selection actually changed.
        /// </summary>
        private async Task<bool> SelectTestPlanStepAsync(uint stepIndex)
        {
            // The layout is marked as not loaded on every call, even when the selection stays the
            // same.
            this.isLayoutLoaded = false;

            TestPlanStepViewModel previousStep = this.CurrentTestPlanItem;

            this.CurrentTestPlanItem = this.GetTestPlanStep(this.CurrentTestPlanItem, stepIndex);

            if (this.CurrentTestPlanItem != previousStep)
            {
                this.CurrentTestPlanItem = this.CurrentTestPlanItem;
                return true;
            }

            return false;
        }
#pragma warning restore CS1998

        private async void ApplyManufacturer(CrManufacturer manufacturer)
        {
            // The plan is marked closed first and is only reopened after the rows are rebuilt, so
            // every early return below leaves it closed.
            this.IsTestPlanOpen = false;

            if (this.isRunning)
            {
                this.RefreshView(this);
            }

            // A missing manufacturer or selected injector returns before NotificationTargets is
            // touched, so the previous graph sources stay.
            if (manufacturer == null || manufacturer.SelectedInjector == null)
            {
                return;
            }

            // The notification list is rebuilt for each manufacturer; a Bridelix coding target is
            // appended at the end only when one exists.
            this.NotificationTargets.Clear();
            this.NotificationTargets.Add(this);

            this.CurrentInjector = manufacturer.SelectedInjector;
            this.Manufacturer = manufacturer;

            if (this.CurrentInjector is CrInjectorBoschNew && this.CurrentInjector.Testplan.ValveSpringType == 0)
            {
                InformationDialogViewModel dialogVm7 = new InformationDialogViewModel("В форсунке установлен дифференцированный клапан!" + Environment.NewLine + "A differentiated valve is installed in the injector!");
                this.LoadDialog(dialogVm7);
                dialogVm7 = null;
            }

            CrInjector injector = manufacturer.SelectedInjector;

            // A present profile is loaded and its parameters exposed; when the injector has none,
            // a default solenoid profile is attached and PulseProfileParameters keeps its previous
            // value.
            if (injector.PulseProfile != null)
            {
                await injector.PulseProfile.LoadAsync();
                this.PulseProfileParameters = injector.PulseProfile.Parameters;
            }
            else
            {
                injector.PulseProfile = new CrPulseProfileBoschSolenoid();
            }

            if (injector.PulseProfile.IsPiezoProfile)
            {
                this.FlowMeter.ArePiezoControlsVisible = true;
            }
            else
            {
                this.FlowMeter.ArePiezoControlsVisible = false;
            }

            // Energy mode is on only for the two VDO piezo-charge profile types; other piezo
            // profiles only show the piezo controls.
            if (injector.PulseProfile is CrPulseProfileVDOChargePiezo || injector.PulseProfile is CrPulseProfileVDOUISPiezoCharge)
            {
                this.FlowMeter.PiezoEnergyMode = true;
            }
            else
            {
                this.FlowMeter.PiezoEnergyMode = false;
            }

            this.NotifyPropertyChanged(StringTable.Get(36013));

            // Without a test plan the method stops here, leaving corrections, coding and the
            // previous rows untouched.
            if (injector.Testplan == null)
            {
                return;
            }

            // Steps are loaded on demand, the first time a plan without steps is applied.
            if (injector.Testplan.Steps == null)
            {
                await injector.Testplan.LoadStepsAsync();
            }

            this.crTester.TestPlan = injector.Testplan;

            this.Corrections = manufacturer.SelectedInjector.Corrections;
            this.NotifyPropertyChanged(StringTable.Get(36092));
            // At this point the handlers are still the previous plan's rows, and the sender is the
            // previously selected step.
            this.UpdateCorrectionOptions();
            this.NotifyPropertyChanged(StringTable.Get(36067));

            if (injector.Testplan.Document != null || injector.Information != null)
            {
                this.Status.HasInjectorData = true;
            }
            else
            {
                this.Status.HasInjectorData = false;
            }

            this.Coder.InjectorForCoding = this.Manufacturer.SelectedInjector;

            // Old rows are cleared before the empty-plan return, so a plan with no steps shows an
            // empty list; they no longer follow the correction options.
            foreach (TestPlanItemViewModel oldItem in this.TestPlanItems)
                this.CorrectionOptionsChanged -= oldItem.CorrectionOptionsChangedHandler;
            this.TestPlanItems.Clear();

            // An empty plan returns with no rows, the plan closed, and resistance correction and
            // Bridelix coding not reset.
            if (injector.Testplan.Steps.Count < 1)
            {
                return;
            }

            foreach (CrTestPlanStep step in injector.Testplan.Steps)
            {
                // Null steps are skipped and get no row.
                if (step == null)
                {
                    continue;
                }

                TestPlanStepViewModel stepViewModel = new TestPlanStepViewModel();
                stepViewModel.TestPlanStep = step;
                // The step's ApplyCorrections asks the module to apply the injector's and the
                // step's adjustments.
                stepViewModel.ApplyCorrections += this.AttachInjector;
                stepViewModel.LoadInformationFromTestPlanStep(step);
                // Each step follows the correction options until the next plan replaces it.
                this.CorrectionOptionsChanged += stepViewModel.CorrectionOptionsChangedHandler;

                if (step.PulseProfile != null)
                {
                    await step.PulseProfile.LoadAsync();
                }

                // Each step row goes in before its result rows, so results follow their step; for
                // example, a measure step with results 1 and 2 yields the rows step, result 1,
                // result 2.
                this.TestPlanItems.Add(stepViewModel);

                if ((step is CrTestPlanStepMeasure || step is CrTestPlanStepBoschISA) && (step as CrTestPlanStepMeasure).Results != null)
                {
                    foreach (CrTestPlanStepResult result in (step as CrTestPlanStepMeasure).Results)
                    {
                        TestPlanStepResultViewModel resultViewModel = new TestPlanStepResultViewModel();
                        resultViewModel.Channels.AddRange(result.Channels);
                        // The result row's name is a table string followed by the result number,
                        // and the row keeps a link to its step's row.
                        resultViewModel.Name = StringTable.Get(35900) + result.ResultNumber.ToString();
                        resultViewModel.ResultNumber = result.ResultNumber;
                        resultViewModel.TestPlanStep = stepViewModel;
                        this.TestPlanItems.Add(resultViewModel);
                    }
                }
            }

            this.IsTestPlanOpen = true;
            // The first row is a step row, because each step's row is added ahead of its results.
            this.CurrentTestPlanItem = (TestPlanStepViewModel)this.TestPlanItems.First();
            this.NotifyPropertyChanged(StringTable.Get(45183));
            this.NotifyPropertyChanged(StringTable.Get(45615));
            this.UpdateCommands();

            // Resistance correction is reset for every channel on each load, with one stored value
            // for the Bridelix families and another for the rest.
            if (this.CurrentInjector is CrInjectorBridelixC3i || this.CurrentInjector is CrInjectorBridelixC4i || this.CurrentInjector is CrInjectorBridelix)
            {
                // Every channel injector is reset, whether or not it is enabled.
                foreach (Injector channelInjector in this.crTester.Injectors)
                {
                    channelInjector.ResistanceCorrection = EmbeddedData.GetDouble(56);
                }
            }
            else
            {
                foreach (Injector channelInjector in this.crTester.Injectors)
                {
                    channelInjector.ResistanceCorrection = EmbeddedData.GetDouble(0);
                }
            }

            if (this.CurrentInjector is CrInjectorBridelixC3i || this.CurrentInjector is CrInjectorBridelix)
            {
                // CrInjectorBridelixC3i is taken to derive from CrInjectorBridelix; otherwise this
                // cast would be null and ResetCoding would throw.
                CrInjectorBridelix bridelixInjector = this.CurrentInjector as CrInjectorBridelix;

                // Coding is reset on each load, before any coding target is filled or shown.
                bridelixInjector.ResetCoding();

                if (this.CurrentInjector is CrInjectorBridelixC3i && bridelixInjector.CodingTarget != null)
                {
                    // The C3i coding is filled from the injector it is made for.
                    bridelixInjector.CodingTarget.CodgingInfoObject = new Cascade.Model.Coding.Bridelix.BridelixC3i((CrInjectorBridelixC3i)bridelixInjector);
                }

                // The coding target is added after the module itself, so NotificationTargets lists
                // the module first; OnGraphItemChanged then lets it announce its trace.
                if (bridelixInjector.CodingTarget != null)
                {
                    bridelixInjector.CodingTarget.SetDescription(StringTable.Get(45577));
                    this.NotificationTargets.Add(bridelixInjector.CodingTarget);
                    bridelixInjector.CodingTarget.OnGraphItemChanged();
                }
            }
        }

        /// <summary>
        /// Returns without doing anything when no communicator is set; otherwise the view is
        /// refreshed before the connection is awaited.
        /// </summary>
        private async Task ConnectCommunicatorAsync()
        {
            if (this.communicator == null)
            {
                return;
            }

            this.RefreshView(this);

            await this.communicator.ConnectAsync();
        }
    }
}
