/*
 * Tracks the live BIP time, crank angles and pump speed that the tester and angle poller report
 * for a UIS test. Whenever settings change it recomputes the BIP windows, the tolerance band and
 * the pulse width from the current pulse profile and test step. It writes the chosen BIP mode, the
 * correction and any hand-entered width back into the shared testConfig. It also builds
 * flow-versus-time graph traces from test plan steps and results, opens the report, test plan
 * selection and pulse dialogs, and scales the flow meter by motor frequency. The pollers and
 * graphs exist only after communications are established, so reports carry a pulse graph only from
 * then on.
 */
using Cascade.Model;
using Cascade.Model.Testplans;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Cascade.ViewModel
{
    public partial class CrUISModuleViewModel : CrModuleViewModel
    {
        /// <summary>
        /// Created in the constructor as a RelayCommand around OpenReportPrintingWindow.
        /// </summary>
        private ICommand openUISReportPrintingWindow;
        public ICommand OpenUISReportPrintingWindow { get { return openUISReportPrintingWindow; } private set { openUISReportPrintingWindow = value; } }
        private ICommand correctionApplyCommand;
        public ICommand CorrectionApplyCommand { get { return correctionApplyCommand; } private set { correctionApplyCommand = value; } }
        /// <summary>
        /// Read from the base Product in the constructor, so the TreeChanged handler stays attached
        /// to that same instance.
        /// </summary>
        private Product product;
        public override Product GetProduct { get { return base.GetProduct; } }
        /// <summary>
        /// Integer marks for the BIP graph, all filled in by Settings_PropertyChanged: the capture
        /// window, the calculation window centred inside it, and the tolerance band around the
        /// step's BIP time centre.
        /// </summary>
        private int bipstart = 0;
        public int BIPStart { get { return bipstart; } set { bipstart = value; OnPropertyChanged(nameof(BIPStart)); } }
        private int bipstop = 0;
        public int BIPStop { get { return bipstop; } set { bipstop = value; OnPropertyChanged(nameof(BIPStop)); } }
        private int biptolstart = 0;
        public int BIPTolStart { get { return biptolstart; } set { biptolstart = value; OnPropertyChanged(nameof(BIPTolStart)); } }
        private int biptolstop = 0;
        public int BIPTolStop { get { return biptolstop; } set { biptolstop = value; OnPropertyChanged(nameof(BIPTolStop)); } }
        private int bipwindowstart = 0;
        public int BIPWindowStart { get { return bipwindowstart; } set { bipwindowstart = value; OnPropertyChanged(nameof(BIPWindowStart)); } }
        private int bipwindowstop = 0;
        public int BIPWindowStop { get { return bipwindowstop; } set { bipwindowstop = value; OnPropertyChanged(nameof(BIPWindowStop)); } }
        private int bipcenter = 0;
        public int BIPCenter { get { return bipcenter; } set { bipcenter = value; OnPropertyChanged(nameof(BIPCenter)); } }
        /// <summary>
        /// True only for the two UIS profile classes tested by cast; a null or any other profile
        /// hides the BIP display. It has no setter, so the view refreshes it only when other code
        /// raises its name.
        /// </summary>
        public bool BIPVisible { get { return CurrentPulseProfile != null && (((CurrentPulseProfile as CrPulseProfileBoschUIS) != null) || ((CurrentPulseProfile as CrPulseProfileUserUIS) != null)); } }
        /// <summary>
        /// Null until On_comms_established creates the poller, so every use must allow for null.
        /// </summary>
        private PulseCurvePoller pulsePoller { get; set; }
        private AngleDevicePoller pulseGraph { get; set; }
        private PulseDerivativeGraph pulseDerivativeGraph { get; set; }
        private PulseGraph pulseCurveGraph;
        private bool BIPPlusStop_ = false;
        /// <summary>
        /// The setter also runs Settings_PropertyChanged with null arguments so the derived windows
        /// and width refresh at once; the handler ignores both arguments.
        /// </summary>
        public bool BIPPlusStop { get { return BIPPlusStop_; } set { BIPPlusStop_ = value; OnPropertyChanged(nameof(BIPPlusStop)); Settings_PropertyChanged(this, null); } }
        private double BIPValue_ = 0;
        /// <summary>
        /// The raw value is stored but reads are rounded to a whole number, so BIPDelta and the
        /// pulse width work from the rounded value. Math.Round rounds halves to even: 1234.6 reads
        /// as 1235, 1234.5 as 1234.
        /// </summary>
        public double BIPValue { get { return Math.Round(BIPValue_, 0); } set { BIPValue_ = value; OnPropertyChanged(nameof(BIPValue)); } }
        private bool BIPInRange_ = false;
        public bool BIPInRange { get { return BIPInRange_; } set { BIPInRange_ = value; OnPropertyChanged(nameof(BIPInRange)); } }
        /// <summary>
        /// Setting the time delta also recomputes BIPDeltaAngle by scaling it with
        /// testConfig.MotorFrequency and the embedded constants.
        /// </summary>
        public double BIPDelta { get { return BIPDelta_; } set { BIPDelta_ = value; OnPropertyChanged(nameof(BIPDelta)); BIPDeltaAngle = value * (testConfig.MotorFrequency / EmbeddedData.GetInt(36) * EmbeddedData.GetInt(37)) / EmbeddedData.GetDouble(40); } }
        private double BIPDelta_ = 0;
        private double BIPDeltaAngle_ = 0;
        public double BIPDeltaAngle { get { return Math.Round(BIPDeltaAngle_, 2); } set { BIPDeltaAngle_ = value; OnPropertyChanged(nameof(BIPDeltaAngle)); } }
        private double bipAngle = 0;
        public double BIPAngle { get { return Math.Round(bipAngle, 2); } set { bipAngle = value; OnPropertyChanged(nameof(BIPAngle)); } }
        private double angle = 0;
        /// <summary>
        /// Fed from the angle poller in PulseGraph_AngleChanged and shown to one decimal.
        /// </summary>
        public double Angle { get { return Math.Round(angle, 1); } set { angle = value; OnPropertyChanged(nameof(Angle)); } }
        private double liveSpeed = 0;
        private double correctionValue = 0;
        /// <summary>
        /// The BIP angle correction the user enters; ApplyCorrection writes it to the test
        /// configuration while IsCorrectionActive is set.
        /// </summary>
        public double CorrectionValue { get { return correctionValue; } set { correctionValue = value; OnPropertyChanged(nameof(CorrectionValue)); } }
        private bool isCorrectionActive = false;
        public bool IsCorrectionActive { get { return isCorrectionActive; } set { isCorrectionActive = value; OnPropertyChanged(nameof(IsCorrectionActive)); } }
        /// <summary>
        /// Each status update sets this, and the setter then runs Settings_PropertyChanged, so
        /// windows and width follow every fresh BIP reading.
        /// </summary>
        public double LiveSpeed { get { return Math.Round(liveSpeed, 1); } set {
                liveSpeed = value;
                OnPropertyChanged(nameof(LiveSpeed));
                Settings_PropertyChanged(this, null);
            } }

        /// <summary>
        /// The testConfig subscription makes every configuration change recompute the BIP values.
        /// product must be read from the base before TreeChanged can be attached.
        /// </summary>
        public CrUISModuleViewModel()
        {
            Header = StringTable.Get(33832);
            CorrectionApplyCommand = new RelayCommand(ApplyCorrection);
            OpenUISReportPrintingWindow = new RelayCommand(OpenReportPrintingWindow);
            product = Product;
            testConfig.PropertyChanged += Settings_PropertyChanged;
            product.TreeChanged += Product_Changed;
            Abbreviation = StringTable.Get(34107);
            BIPAngle = 0;
        }

        /// <summary>
        /// Builds one trace set per step index among the steps with ShowResult set: limit lines
        /// from the steps, plus one result line per injector name from the results. Returns an
        /// empty list when no step shows results. Example: index 1 steps at measure times 30 and 60
        /// with lower limits 5 and 10 give a lower bound line of (0,0), (30,5), (60,10).
        /// </summary>
        public override List<TraceWithBounds> GetGraphTraces()
        {
            List<TraceWithBounds> graphTraces = new List<TraceWithBounds>();
            IEnumerable<TestPlanStepViewModel> steps = TestPlanItems.OfType<TestPlanStepViewModel>().Where(_ => _.ShowResult);
            if (steps.Count() < 1)
                return graphTraces;
            // Each distinct step index becomes one trace set, however many steps share it.
            IEnumerable<IGrouping<int, TestPlanStepViewModel>> injectorGroups = steps.GroupBy(_ => _.StepIndex);
            foreach (IGrouping<int, TestPlanStepViewModel> injectorGroup in injectorGroups)
            {
                // A new matcher per group matters because the Where queries below are lazy and
                // read TraceIndex only when enumerated.
                TraceIndexMatcher matcher = new TraceIndexMatcher();
                TraceWithBounds graphTrace = new TraceWithBounds();
                // Every member of a group has the same StepIndex, so First yields the group key.
                matcher.TraceIndex = injectorGroup.Select(_ => _.StepIndex).First();
                graphTrace.ResultTraces = new List<ResultTrace>();
                graphTrace.GlobalTraceColor = StringTable.Get(33182);
                graphTrace.TraceLabel = matcher.TraceIndex.ToString() + StringTable.Get(33254);
                IEnumerable<TestPlanStepViewModel> injectorSteps = steps.Where(matcher.MatchesTraceIndex);
                // Results are filtered with MatchesResult while steps use MatchesTraceIndex; both
                // match by the step index of the group.
                IEnumerable<TestPlanStepResultViewModel> injectorResults = TestPlanItems.OfType<TestPlanStepResultViewModel>().Where(matcher.MatchesResult);
                // Points are added in ascending measure-time order so each trace is drawn left to
                // right without folding back.
                foreach (TestPlanStepViewModel step in injectorSteps.OrderBy(_ => _.TestPlanStep.QuantityMeasureTime))
                {
                    // Steps with a lower limit of zero or below are left off the graph, because they
                    // carry no flow target to draw.
                    if (step.TestPlanStep.LowerLimit > 0)
                    {
                        // The steps and bound traces are created lazily on the first step with a
                        // positive setpoint, so an injector with no such step keeps LowerBoundTrace and
                        // UpperBoundTrace null instead of getting a lone origin point.
                        if (graphTrace.LowerBoundTrace == null)
                        {
                            graphTrace.UpperBoundTrace = new PointCollection();
                            graphTrace.LowerBoundTrace = new PointCollection();
                            // Both lines start at the origin so the plotted curve runs from zero
                            // time and zero flow up to the first limits.
                            graphTrace.LowerBoundTrace.Add(new Point(0, 0));
                            graphTrace.UpperBoundTrace.Add(new Point(0, 0));
                        }
                        graphTrace.LowerBoundTrace.Add(new Point(step.TestPlanStep.QuantityMeasureTime, step.TestPlanStep.LowerLimit));
                        graphTrace.UpperBoundTrace.Add(new Point(step.TestPlanStep.QuantityMeasureTime, step.TestPlanStep.UpperLimit));
                    }
                }
                // Results come from all plan items, not only the ShowResult steps, and are sorted
                // by their step's measure time so each injector line runs left to right.
                foreach (TestPlanStepResultViewModel result in injectorResults.OrderBy(_ => _.TestPlanStep.TestPlanStep.QuantityMeasureTime))
                {
                    foreach (FlowChannelMeasurementResult measurement in result.Channels)
                    {
                        if (measurement.HasResult)
                        {
                            Point point = new Point(result.TestPlanStep.TestPlanStep.QuantityMeasureTime, measurement.FlowRate);
                            // Channels are merged by injector name, so two channels reporting the
                            // same name add their points to one line.
                            ResultTrace existing = graphTrace.ResultTraces.Find(_ => _.TraceLabel == measurement.InjectorName);
                            bool resultExist = existing != null;
                            if (resultExist) existing.Trace.Add(point);
                            else
                            {
                                ResultTrace tmpTrace = new ResultTrace();
                                tmpTrace.TraceLabel = measurement.InjectorName;
                                tmpTrace.Trace = new PointCollection();
                                // A new result line starts at the origin, like the bound lines.
                                tmpTrace.Trace.Add(new Point(0, 0));
                                tmpTrace.Trace.Add(point);
                                try
                                {
                                    // Takes the colour of the tester injector with the same name.
                                    // First throws InvalidOperationException when none matches,
                                    // and the catch then falls back to the global trace colour.
                                    tmpTrace.TraceColor = crTester.Injectors.First(_ => _.Name == measurement.InjectorName).IDColor;
                                    graphTrace.ResultTraces.Add(tmpTrace);
                                }
                                catch (InvalidOperationException)
                                {
                                    tmpTrace.TraceColor = graphTrace.GlobalTraceColor;
                                    graphTrace.ResultTraces.Add(tmpTrace);
                                }
                            }
                        }
                    }
                }
                // The group is added even when it has no bound or result points.
                graphTraces.Add(graphTrace);
            }
            return graphTraces;
        }

        /// <summary>
        /// Any change to the product tree only shows a modal information message; nothing is
        /// reloaded here.
        /// </summary>
        private void Product_Changed(object sender, EventArgs e)
        {
            InformationDialogViewModel dialog = new InformationDialogViewModel(StringTable.Get(34120));
            dialog.ShowModal = true;
            ShowDialog(dialog);
        }

        /// <summary>
        /// Writes CorrectionValue when IsCorrectionActive is set and 0 otherwise, so applying with
        /// the option cleared removes an earlier correction. Example: 1.5 while active writes 1.5;
        /// while inactive it writes 0.
        /// </summary>
        private void ApplyCorrection(object parameter)
        {
            double correction = 0;
            correction += CorrectionValue * (IsCorrectionActive ? 1 : 0);
            // The angle after the BIP that the UIS pulse width is derived from (Settings_PropertyChanged).
            testConfig.PulseBIPStopCorrection = correction;
        }

        private void OpenReportPrintingWindow(object parameter)
        {
            // With no result items there is nothing to report, so a message is shown and no report
            // dialog opens.
            bool noResults = !TestPlanItems.Any(_ => _ is TestPlanStepResultViewModel);
            if (noResults)
            {
                InformationDialogViewModel info = new InformationDialogViewModel();
                info.Message = Properties.Resources.UIS_NO_TEST_RESULTS;
                ShowDialog(info);
                return;
            }
            ReportConfigurationViewModel report;
            // The pulse dialog is built only once both the poller and the derivative graph
            // exist; while either is still null, the report is configured with no pulse graph.
            if (pulsePoller != null && pulseDerivativeGraph != null)
            {
                // This dialog is never shown; it is built only to hand its PulseGraphViewModel to
                // the report. Both casts can yield null when the current step or profile is of
                // another kind.
                PulseGraphDialogViewModel crQAPulseDialog = new PulseGraphDialogViewModel(pulsePoller, pulseDerivativeGraph, testConfig, CurrentTestPlanItem?.TestPlanStep as ICrTestPlanStepUIS, CurrentPulseProfile as CrPulseProfileBoschUIS, this);
                report = new ReportConfigurationViewModel(Manufacturer, Coder, crQAPulseDialog.PulseGraphViewModel, ResultSelectionList);
            }
            else
            {
                report = new ReportConfigurationViewModel(Manufacturer, Coder, null, ResultSelectionList);
            }
            // The report receives the whole plan, steps and results together.
            report.PlanWithResults = TestPlanItems;
            ShowDialog(report);
        }

        private void PulseCurveGraph_Updated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs the base handler first so communicator is ready. The poller, curve graph and
        /// derivative graph are created on the first call and kept afterwards. The derivative graph
        /// is taken from the curve graph, so both read the same poller. InitializeAsync is awaited
        /// on every call before polling is switched on.
        /// </summary>
        protected override async void On_comms_established(object sender, EventArgs e)
        {
            base.On_comms_established(sender, e);
            if (pulsePoller == null)
            {
                pulsePoller = new PulseCurvePoller(communicator, 0, 0);
            }
            await pulsePoller.InitializeAsync();
            // The angle poller belongs to the communicator and is not created here.
            pulseGraph = communicator.AnglePoller;
            pulsePoller.IsDevicePollingEnabled = true;
            pulseGraph.IsDevicePollingEnabled = true;
            pulseGraph.AngleChanged += PulseGraph_AngleChanged;
            if (pulseCurveGraph == null)
            {
                pulseCurveGraph = new PulseGraph(pulsePoller);
                pulseCurveGraph.SourcePulseUpdated += PulseCurveGraph_Updated;
            }
            if (pulseDerivativeGraph == null)
            {
                pulseDerivativeGraph = pulseCurveGraph.DerivativeGraph;
            }
        }

        /// <summary>
        /// Updates the live BIP values only when the current step is a UIS measure or prepare step
        /// and the profile implements IBipSettings; otherwise the previous values stay.
        /// </summary>
        protected override void CrTester_StatusChanged(object sender, EventArgs e)
        {
            base.CrTester_StatusChanged(sender, e);
            ICrTestPlanStepUIS tax = CurrentTestPlanItem?.TestPlanStep as CrTestPlanStepMeasureUIS;
            if (tax == null)
                tax = CurrentTestPlanItem?.TestPlanStep as CrTestPlanStepPrepareUIS;
            if (tax == null) return;
            if (!(CurrentPulseProfile is IBipSettings)) return;
            // Only the first injector's BIP time is tracked.
            BIPValue = crTester.Injectors[0].BIPTime;
            BIPDelta = BIPValue - tax.BIPTimeCenter;
            // In range means strictly inside the tolerance band and a positive centre. Example:
            // centre 1000 and tolerance 50 put 1049 in range but 1050 out; a centre of 0 is never
            // in range.
            BIPInRange = (BIPValue > tax.BIPTimeCenter - tax.BIPTimeTolerance && BIPValue < tax.BIPTimeCenter + tax.BIPTimeTolerance) ? tax.BIPTimeCenter > 0 : false;
            // Set last, because its setter runs Settings_PropertyChanged and the width there must
            // see the new BIPValue.
            LiveSpeed = Product.SystemStatusVariables.Act_FMC_Hz;
        }

        /// <summary>
        /// Copies the poller's primary angle and its secondary (BIP) angle into the bound
        /// properties.
        /// </summary>
        private void PulseGraph_AngleChanged(object sender, EventArgs e)
        {
            Angle = pulseGraph.Angle;
            BIPAngle = pulseGraph.SecondaryAngle;
        }

        /// <summary>
        /// Called by testConfig changes and directly by the LiveSpeed and BIPPlusStop setters.
        /// </summary>
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(StringTable.Get(46878));
            OnPropertyChanged(StringTable.Get(46912));
            // While the width is entered by hand, this returns before any recomputing, so the
            // window marks are also left as they were.
            if (UseUISPulseWidth) return;
            IBipSettings bipSettings = CurrentPulseProfile as IBipSettings;
            if (bipSettings == null) return;
            // Width is the BIP time plus the stop correction, with that angle converted to time
            // through the motor frequency and the embedded constants. It is the inverse of the
            // conversion in the UISPulseWidth setter.
            UISPulseWidth = BIPValue + EmbeddedData.GetDouble(40) * (testConfig.PulseBIPStopCorrection / (testConfig.MotorFrequency / EmbeddedData.GetDouble(34) * EmbeddedData.GetDouble(41)));
            // The calculation window sits centred in the capture window, half the margin on each
            // side. Example: WindowStart 100, capture 40 and calculation 30 give margin 10, window
            // 100 to 140 and BIP marks 105 to 135. Integer division drops an odd unit, so a margin
            // of 11 puts the calculation window one unit left of centre.
            int margin = bipSettings.BIPFangWindow - bipSettings.BIPCalulcationWindow;
            BIPWindowStart = bipSettings.WindowStart;
            BIPWindowStop = bipSettings.WindowStart + bipSettings.BIPFangWindow;
            BIPStart = bipSettings.WindowStart + margin / 2;
            BIPStop = bipSettings.WindowStart + bipSettings.BIPCalulcationWindow + margin / 2;
            // The tolerance band needs a UIS step; without one the band keeps its earlier values.
            ICrTestPlanStepUIS step = CurrentTestPlanItem?.TestPlanStep as CrTestPlanStepMeasureUIS;
            if (step == null)
                step = CurrentTestPlanItem?.TestPlanStep as CrTestPlanStepPrepareUIS;
            if (step == null) return;
            BIPTolStart = step.BIPTimeCenter - step.BIPTimeTolerance;
            BIPTolStop = step.BIPTimeCenter + step.BIPTimeTolerance;
            BIPCenter = step.BIPTimeCenter;
        }

        /// <summary>
        /// Two mutually exclusive flags for the view's mode choice; the default selects measuring
        /// from the BIP.
        /// </summary>
        private bool[] bipModeArray_ = new bool[] { true, false };
        public bool[] BIPModeArray
        {
            get
            {
                // The mode is taken only when exactly one of the two flags is set; with both
                // equal, testConfig.PulseBIPType keeps its previous value.
                if (bipModeArray_[0] != bipModeArray_[1])
                {
                    // Index 0 set measures the pulse from the BIP, index 1 from the pulse start.
                    BIPType mode = System.Array.IndexOf(bipModeArray_, true) == 0 ? BIPType.FROM_BIP : BIPType.FROM_START;
                    // The getter raises a change notification on every read in which exactly one
                    // flag is set.
                    OnPropertyChanged(StringTable.Get(47139));
                    testConfig.PulseBIPType = mode;
                }
                return bipModeArray_;
            }
            // Setting the array does not touch testConfig; the next read of the getter writes the
            // mode.
            set { bipModeArray_ = value; OnPropertyChanged(StringTable.Get(47545)); }
        }
        /// <summary>
        /// Reading this property also writes testConfig.PulseBIPType, so a binding that only reads it
        /// still pushes the mode into the settings.
        /// </summary>
        public BIPType SelectedBIPMode { get { BIPType mode = System.Array.IndexOf(bipModeArray_, true) == 0 ? BIPType.FROM_BIP : BIPType.FROM_START; testConfig.PulseBIPType = mode; return mode; } set { BIPModeArray = (value == BIPType.FROM_BIP ? new bool[] { true, false } : new bool[] { false, true }); } }
        public bool PulseProfileIsUIS4pinType 
        {
            get
            {
                try
                {
                    if (CurrentPulseProfile != null)
                    {
                        // The pulse profile type is compared as an int against two embedded values;
                        // any other type, or a missing profile, counts as not 4-pin.
                        return (int)CurrentPulseProfile.PulseProfileType == EmbeddedData.GetInt(20) || (int)CurrentPulseProfile.PulseProfileType == EmbeddedData.GetInt(24);
                    }
                    return false;
                }
                catch(NullReferenceException ex)
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// The value is stored as given, whether it was computed in Settings_PropertyChanged or
        /// typed in.
        /// </summary>
        public double UISPulseWidth
        {
            get { return UISPulseWidth_; }
            set
            {
                UISPulseWidth_ = value;
                OnPropertyChanged(nameof(UISPulseWidth));
                // The hand-entered width is converted back through the pump speed into
                // testConfig.PulseWidthAngle only when UseUISPulseWidth is set, which mirrors the
                // conversion in Settings_PropertyChanged.
                if (UseUISPulseWidth)
                    testConfig.PulseWidthAngle = testConfig.MotorFrequency / EmbeddedData.GetDouble(34) * EmbeddedData.GetDouble(41) * (UISPulseWidth / EmbeddedData.GetDouble(40));
            }
        }
        /// <summary>
        /// Switching this on writes nothing to testConfig by itself; PulseWidthAngle changes only
        /// at the next UISPulseWidth assignment.
        /// </summary>
        public bool UseUISPulseWidth { get { return UseUISPulseWidth_; } set { UseUISPulseWidth_ = value; OnPropertyChanged(nameof(UseUISPulseWidth)); } }
        private double UISPulseWidth_ { get; set; }
        private bool UseUISPulseWidth_ { get; set; }
        /// <summary>
        /// Builds a fresh manufacturer list on every call and awaits each injector list in turn
        /// before the selection dialog opens. Closing the dialog is handled in
        /// DialogViewModel_Closed.
        /// </summary>
        public override async void OpenOrCloseTestPlan(object parameter)
        {
            List<CrManufacturer> manufacturers = new List<CrManufacturer>();
            // The UIS makers of this tree: Siemens UIS plans are the VDO UIS family; Bosch UIS is
            // out of the build.
            // The Bridelix UIS and VDO UIS makers each read the serials of their own project in the
            // factory database.
            manufacturers.Add(new Cascade.Model.Testplans.BridelixUIS.CrManufacturerBridelixUIS { ProjectID = 1 });
            manufacturers.Add(new CrManufacturerValderia());
            manufacturers.Add(new Cascade.Model.Testplans.BridelixUIS.CrManufacturerVDOUIS { ProjectID = 2 });
            manufacturers.Add(new Cascade.Model.Testplans.CatepillarUIS.CrManufacturerCatepillarUIS());
            manufacturers.Add(new CrManufacturerUserUIS());
            foreach (CrManufacturer maker in manufacturers)
                await maker.GetInjectorsList();
            TestPlanSelectionBaseDialogViewModel selectionDialog = new TestPlanSelectionDialogViewModel(LastSearch, manufacturers);
            selectionDialog.Closed += DialogViewModel_Closed;
            selectionDialog.ShowModal = true;
            ShowDialog(selectionDialog);
        }
        /// <summary>
        /// The base class handles the command first; one further command string opens the pulse
        /// view.
        /// </summary>
        public override async void ProcessMenuCommand(Object sender)
        {
            base.ProcessMenuCommand(sender);
            string command = sender as string;
            if (command == StringTable.Get(33077))
            {
                ShowPulse();
            }
        }
        /// <summary>
        /// Does nothing without a pulse profile; otherwise the pulse graph opens non-modally, so
        /// testing can go on while it is visible.
        /// </summary>
        void ShowPulse()
        {
            DialogViewModel profile = null;
            if (CurrentPulseProfile == null) return;
            if ((CurrentPulseProfile as CrPulseProfileBoschUIS) != null)
                profile = new PulseSimpleGraphDialogViewModel(communicator, CurrentPulseProfile, crTester.Injectors);
            else
                profile = new PulseSimpleGraphDialogViewModel(communicator, CurrentPulseProfile, crTester.Injectors);
            profile.ShowModal = false;
            ShowDialog(profile);
        }
        /// <summary>
        /// Returns at once when the tester has no flow meter. Otherwise it clears both offsets and
        /// gives flow and overflow the same multiplier, an embedded constant divided by the motor
        /// frequency.
        /// </summary>
        public override void ApplyFlowMeterAdjustments(CrInjector injector, CrTestPlanStep step)
        {
            if (crTester.FlowMeter == null) return;
            crTester.FlowMeter.flow_offset = 0;
            crTester.FlowMeter.overflow_offset = 0;
            crTester.FlowMeter.flow_multiplier = EmbeddedData.GetDouble(18) / testConfig.MotorFrequency;
            crTester.FlowMeter.overflow_multiplier = EmbeddedData.GetDouble(18) / testConfig.MotorFrequency;
        }

        internal sealed partial class TraceIndexMatcher
        {
            /// <summary>
            /// Set once per group before either filter runs, and read by both methods below.
            /// </summary>
            public int TraceIndex;

            internal bool MatchesTraceIndex(TestPlanStepViewModel step) => step.StepIndex == TraceIndex;

            internal bool MatchesResult(TestPlanStepResultViewModel result) => result.TestPlanStep.StepIndex == TraceIndex;
        }
    }
}
