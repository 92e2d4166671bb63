/*
 * Builds and wires the CR test module's view model. The constructor creates the product, then a
 * device communicator for that product, then the tester, settings store, polling timer, model
 * root, licence manager and coder, most of them from objects made just before, and subscribes the
 * module's handlers to their events. The public properties forward to private fields that the
 * module's other parts share. Graph column widths pass to and from four stored settings named by
 * graph number, and are loaded when construction ends. The two private helpers turn calibration
 * points and step values into numbers by piecewise rules.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cascade.Model.Testplans;
using Cascade.Model.DeviceCommunication;
using System.Windows;
using Cascade.Model;
using System.Numerics;
using Cascade.Model.Settings;
using Cascade.Model.Coding;
using System.Windows.Threading;
using Cascade;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        public CrTestConfiguration testConfig
        {
            get => testConfigStore;
            set => testConfigStore = value;
        }
        public FCommandButtonsViewModel fbuttons
        {
            get => commandButtons;
            set => commandButtons = value;

        }
        public GraphViewModel ResultsGraphContent
        {
            get => primaryGraph;
            set => primaryGraph = value;

        }
        public GraphViewModel MDPGraphContent
        {
            get => mdpGraph;
            set => mdpGraph = value;
        }
        public LicenseManagerViewModel LicenseManagerViewModel
        {
            get => licenseManager;
            set => licenseManager = value;
        }

        public virtual Product GetProduct
        {
            // Each read builds a new product, so the constructor reads this once and keeps that
            // instance in Product. A derived module can override it to supply another product.
            get 
            { 
                return new TriumphProduct(); 
            }
        }

        private double InterpolatePressure(BoschISAClass c , double x)
        {
            double y = 0;
            double dy = 0, dx = 0;

            // With a middle point, the curve is two straight segments. Example: low (P 100, U 1),
            // middle (200, 2), high (400, 3) gives dy = 1/200 = 0.005 and dx = 1/100 = 0.01.
            if (c.PMiddlePressure > 0)
            {
                dy = (c.UHighPressure - c.UMiddlePressure) / (c.PHighPressure - c.PMiddlePressure);
                dx = (c.UMiddlePressure - c.ULowPressure) / (c.PMiddlePressure - c.PLowPressure);
            }
            else
            {
                dx = (c.UHighPressure - c.ULowPressure) / (c.PHighPressure - c.PLowPressure);
            }

            // Tracing the example: x = 300 gives 2 + 0.005 × 100 = 2.5, x = 150 gives 1 + 0.01 ×
            // 50 = 1.5, and x = 50 clamps to 1. Above the high point the upper slope keeps
            // extending.
            if (x >= c.PMiddlePressure && c.PMiddlePressure > 0)
            {
                y = c.UMiddlePressure + dy * (x - c.PMiddlePressure);
            }
            else if (x >= c.PLowPressure)
            {
                y = c.ULowPressure + dx * (x - c.PLowPressure);
            }
            else
            {
                y = c.ULowPressure;
            }

            return y;
        }

        public CrModuleViewModel()
        {
            random = new Random();
            // Captures the dispatcher of the thread that runs the constructor, so uiDispatcher is
            // the UI's only if the module is built on the UI thread.
            uiDispatcher = Dispatcher.CurrentDispatcher;
            debuglogger = new DebugLogger(this);
            // The static logger is overwritten, so the most recently built module's logger becomes
            // the shared one.
            DebugLogger.Logger = debuglogger;
            // Called once by hand for the items already present, because the subscription on the
            // next line only sees later changes.
            OnTestPlanItemsChanged(TestPlanItems, null);
            TestPlanItems.CollectionChanged += OnTestPlanItemsChanged;
            ProgressViewModel = new CrProgressViewModel(this);
            FlowMeter = new FlowMeterViewModel();

            lastUpdate = DateTime.Now;
            Product = GetProduct;
            Product.PowerNotDetected += ShowInformationDialog;
            Product.TreeChanged += ShowInformationDialog2;
            Product.ProductStatusChanged += RefreshSystemStatus;
            // The communicator is chosen for the product, so Product must be set first.
            communicator = DeviceCommunicatorFactory.MakeCommunicatorForProduct(Product);
            communicator.comms_established += On_comms_established;
            communicator.comms_lost += On_comms_lost;
            communicator.CommandFailed += OnCommunicationErrorCodeEventArgsReceived;
            crTester = CrTesterFactory.MakeCrTester(communicator);
            crTester.dbg = debuglogger;
            crTester.TestDone += HandleTestDone;
            crTester.StatusChanged += CrTester_StatusChanged;

            // Settings are read through the communicator, and the lookups below find them by name
            // in StoredSettings.
            settingsStore = new SettingsManager(communicator);

            CommandLibrary = engineersCommandLibrary;
            TestCommandLibrary = testCommandLibrary;
            
            Settings = new SettingsViewModel();


            List<SoftwareSetting> SoftwareSettings = settingsStore.StoredSettings;

            SoftwareSetting MinimumEventCycleTime = SoftwareSettings.Find(s =>
                s.Name == SettingsCol.MinimumEventCycleTime
            );
            // A change to the minimum event cycle time re-runs the status handler.
            MinimumEventCycleTime.ValueChanged += OnCrStatusReceived;

            SoftwareSetting framerate = SoftwareSettings.Find(s => s.Name == SettingsCol.AdjustmentsLoopFrameRate);
            // A change to the adjustments-loop frame rate re-applies the stored adjustments.
            framerate.ValueChanged += ApplyStoredAdjustments;

            communicator.Logger = debuglogger;
            
            pollingTimer = new DispatcherTimer();
            // The timer ticks every 16 ms into RefreshSystemStatus, the same handler that product
            // status changes use. It is created here but not started.
            pollingTimer.Interval = new TimeSpan(0, 0, 0, 0, 16);
            pollingTimer.Tick += RefreshSystemStatus;

            modelRoot = new Root();
            modelRoot.Communicator = communicator;
            modelRoot.PollingFrequency = EmbeddedData.GetDouble(16);
            modelRoot.CommunicationError += HandleCommunicatorError;
            // The licence manager talks to the device's root, so it is built once the root exists.
            LicenseManagerViewModel = new LicenseManagerViewModel(communicator, modelRoot);
            
            Coder = new Coding();
            // The coding types follow the licences last read from the device: none before a read.
            Coder.SetEnabledCodingTypes(LicenseManagerViewModel);
            // The lambda keeps the coder's enabled types in step with every later licence read.
            LicenseManagerViewModel.LicensesUpdated += (s, e) => Coder.SetEnabledCodingTypes(LicenseManagerViewModel);
            
            testConfig = new CrTestConfiguration();

            cur = new PhysicalCurve(this);

            fbuttons = new FCommandButtonsViewModel(this);
            ResultsGraphContent = new GraphViewModel("tm", "Measurements");
            MDPGraphContent = new GraphViewModel("Delivery", "MDP");

            CurrentInjector = new Cascade.Model.Testplans.CrInjectorUser();
            crTester.ChangeRequested += OnChangeRequested;
            crTester.PiezoSettingsRequested += ApplyPiezoInjectorSettings;

            // This is a second instance, separate from the one assigned to CurrentInjector above.
            CurrentInjectorUser = new CrInjectorUser();
            CurrentBlocks = new CurrentBlocksViewModel(this, communicator);

            // The commands exist before the F-key buttons take them.
            SubscribeViewActions();
            RefreshCommandButtons();
            // Runs last, so the graph widths start from the stored settings.
            LoadLayout();
        }

        // The command libraries the module offers, by name: the engineers' and the test commands.
        private readonly Dictionary<string, System.Windows.Input.ICommand> engineersCommandLibrary = new Dictionary<string, System.Windows.Input.ICommand>();
        private readonly Dictionary<string, System.Windows.Input.ICommand> testCommandLibrary = new Dictionary<string, System.Windows.Input.ICommand>();
        /// <summary>
        /// The constructor points these at the private dictionaries, so the public properties and
        /// the fields share one dictionary instance each.
        /// </summary>
        public Dictionary<string, System.Windows.Input.ICommand> CommandLibrary { get; private set; }
        public Dictionary<string, System.Windows.Input.ICommand> TestCommandLibrary { get; private set; }

        public CrInjectorUser CurrentInjectorUser { get; private set; }

        /// <summary>
        /// The tester chose another plan step: the step's values go to the injector again.
        /// </summary>
        private void OnChangeRequested(object sender, EventArgs e)
        {
            // When no plan item is current, a null step is passed on.
            ApplyAdjustments(CurrentInjector, CurrentTestPlanItem?.TestPlanStep);
        }

        public void SaveLayout()
        {
            // A setting that cannot be found is skipped, and its width is not saved.
            var col1wsettings = settingsStore.StoredSettings.Find(s => s.Name == "Graph-1-Width");
            var col2wsettings = settingsStore.StoredSettings.Find(s => s.Name == "Graph-2-Width");
            var col3wsettings = settingsStore.StoredSettings.Find(s => s.Name == "Graph-3-Width");
            var col4wsettings = settingsStore.StoredSettings.Find(s => s.Name == "Graph-4-Width");

            // Only ProposedNumber is written; this method stores nothing further.
            if (col1wsettings != null) col1wsettings.ProposedNumber = col1w;
            if (col2wsettings != null) col2wsettings.ProposedNumber = col2w;
            if (col3wsettings != null) col3wsettings.ProposedNumber = col3w;
            if (col4wsettings != null) col4wsettings.ProposedNumber = col4w;  
        }
        public void LoadLayout()
        {
            var col1wsetting = settingsStore.StoredSettings.Find(s => s.Name == "Graph-1-Width");
            var col2wsetting = settingsStore.StoredSettings.Find(s => s.Name == "Graph-2-Width");
            var col3wsetting = settingsStore.StoredSettings.Find(s => s.Name == "Graph-3-Width");
            var col4wsetting = settingsStore.StoredSettings.Find(s => s.Name == "Graph-4-Width");

            // A missing setting leaves the current width unchanged.
            if (col1wsetting != null) col1w = (int)col1wsetting.ProposedNumber;
            if (col2wsetting != null) col2w = (int)col2wsetting.ProposedNumber;
            if (col3wsetting != null) col3w = (int)col3wsetting.ProposedNumber;
            if (col4wsetting != null) col4w = (int)col4wsetting.ProposedNumber;
        }

        /// <summary>
        /// Maps a step to a result code through thresholds read from embedded data. The checks run
        /// in a fixed order, so an earlier rule wins over a later one.
        /// </summary>
        private int EvaluateStep(TestPlanStepViewModel x)
        {
            double pressure;
            // The step-index limit is checked first, before any pressure is computed.
            bool ok = x.StepIndex < EmbeddedData.GetInt(56);
            if (ok == false)
                return EmbeddedData.GetInt(57);
            // Pressure is the step index times one factor plus the two closing-pressure values,
            // each times a shared factor, then divided by a scale.
            pressure = x.StepIndex * EmbeddedData.GetDouble(1) + x.PressureDefaultsToClosingPressure * EmbeddedData.GetDouble(17) + x.PressureDefaultsToNegotiatedInjectorClosingPressure * EmbeddedData.GetDouble(17);
            pressure /= EmbeddedData.GetDouble(39);
            // Below this index the result is 0 even though pressure was already computed.
            if (x.StepIndex < EmbeddedData.GetInt(32))
                return 0;
            // Either an over-limit pressure or an over-limit index gives the same code.
            if (pressure > EmbeddedData.GetDouble(43) || x.StepIndex > EmbeddedData.GetInt(21))
                return EmbeddedData.GetInt(58);
            ok = pressure > EmbeddedData.GetDouble(44);
            if (ok == true)
                return EmbeddedData.GetInt(16);
            // This code is reached only when no earlier threshold matched.
            return EmbeddedData.GetInt(29);
        }

        private void ResetState()
        {
            CurrentTestPlan = null;
        }

        private void HandleCommunicatorError(object sender, EventArgs e)
        {
            // Raises change notifications for two properties named from the string table, so
            // bindings re-read them after a communication error.
            OnPropertyChanged(StringTable.GetString(50715));
            OnPropertyChanged(StringTable.GetString(50915));
        }
    }
}
