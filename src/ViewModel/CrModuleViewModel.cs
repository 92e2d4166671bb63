/*
 * Declares the state of a CR test module view model: timers, connection and status flags,
 * temperature and pressure readouts, test plan items, commands and child view models. Most of it
 * is fields with initial values, and only two properties carry logic. IgnoreAllCodingErrors keeps
 * its backing flag and the IGNORE_ALL_ERRORS entry in Coder.CalculationOptions in step and raises
 * a change notification. AllowRelaxedTolerancesEnabled reads that same flag and returns its
 * inverse, so the two settings are tied together.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.Valderia;
using Cascade.ViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        #region

        DispatcherTimer timer;
        List<BoschISAClass> isaClasses;
        int currentIndex;
        double scaleFactor;
        bool ignoreCodingErrors;
        bool allowRelaxedTolerances;
        /// <summary>
        /// Setting true adds the option to Coder.CalculationOptions and setting false removes it,
        /// so the list follows the flag. The flag is stored first, so the getter returns the new
        /// value even before the list is updated.
        /// </summary>
        public bool IgnoreAllCodingErrors
        {
            get
            {
                return ignoreCodingErrors;
            }
            set
            {
                ignoreCodingErrors = value;
                if (value)
                {
                    // The Contains check keeps repeated true assignments from adding the option
                    // twice: setting true three times still leaves one entry.
                    if (!Coder.CalculationOptions.Contains(CodeCalulationOptions.IGNORE_ALL_ERRORS))
                    {
                        Coder.CalculationOptions.Add(CodeCalulationOptions.IGNORE_ALL_ERRORS);
                    }
                }
                else
                {
                    // RemoveAll removes every matching entry and does nothing when none is
                    // present, so setting false twice leaves the list without the option and does
                    // not throw.
                    Coder.CalculationOptions.RemoveAll(i => i == CodeCalulationOptions.IGNORE_ALL_ERRORS);
                }
                // This notification is raised on every assignment, even when the value is
                // unchanged.
                OnPropertyChanged("IgnoreAllCodingErrors");
            }
        }
        private bool boschRelaxedTolerances;
        private bool valderiaRelaxedTolerances;
        private bool isInitialized;
        Root modelRoot;
        int currentIndex2 = 0;
        int lastCode = 0;
        string graphColorValue;
        EventHandler graphItemChangedHandler;
        DateTime lastUpdate;
        TestResultAddingViewModel resultAddingViewModel;
        public int col1w;
        public int col2w;
        public int col3w;
        public int col4w;

        public Product Product;

        protected DeviceCommunicator communicator;

        public CrTester crTester;
        DispatcherTimer pollingTimer;

        CrTestConfiguration testConfigStore;

        #region ViewModels
        public CrProgressViewModel ProgressViewModel;
        public CurrentBlocksViewModel CurrentBlocks;
        PhysicalCurve cur;
        FCommandButtonsViewModel commandButtons;
        GraphViewModel primaryGraph;
        GraphViewModel mdpGraph;
        public SettingsViewModel Settings;
        public DebugLogger debuglogger;
        LicenseManagerViewModel licenseManager;
        #endregion
        /// <summary>
        /// The dispatcher reference starts as null, so any code using it needs it assigned first.
        /// </summary>
        private Dispatcher uiDispatcher = null;

        /// <summary>
        /// One Random instance is created with the view model and reused, rather than a new one per
        /// call.
        /// </summary>
        private Random random = new Random();

        private CrTestPlan loadedTestPlan;
        protected CrInjector CurrentInjector;

        List<CrPulseProfile> pulseProfileList;

        bool boschPiezoState;
        bool piezoState;
        bool averageFlowState;
        bool vacuumState;
        bool bridelixState;
        CrPulseProfile currentPulseProfile;
        bool systemReady;
        bool doorClosed;
        bool powerOn;
        bool temperaturesOk;
        bool oilLevelOk;
        bool motorConnectionOk;
        EventHandler closeDialogHandler;
        Tuple<string, BoschISAClass> isaClassSetting;
        bool automaticExecutionSetting;
        bool skipPrepareStepsSetting;
        bool testplanToEndFlag;
        int stepSkipValue;
        int pressureStep;
        int temperatureStep;
        int flowStep;
        int voltageStep;
        int delayStep;
        double lastErrorValue;

        bool executionActiveFlag;
        CrTesterValderiaMDPTester mdpTester;

        MDPTesterGraphViewModel mdpGraphViewModel;

        FlowCalibrator injectorData;

        private CancellationTokenSource cancellationSource;

        /// <summary>
        /// The module starts inactive, with its layout not loaded, as set just below.
        /// </summary>
        private bool isActive = false;

        List<PropertyInfo> propertyInfos = null;

        private bool isLayoutLoaded = false;

        private bool isCommandPending;

        double highVoltageLevel;

        double lowVoltageLevel;

        double highVoltageLevel2;

        double lowVoltageLevel2;
        String connectionMessage;

        private ConnectionStateEnum connectionState;

        SettingsManager settingsStore;

        /// <summary>
        /// Both the connection and running flags start false.
        /// </summary>
        bool isConnected = false;
        bool isRunning = false;

        DispatcherTimer DPPConnectionWatchdog;

        #endregion

        #region Commands
        ICommand fKeyProcess;
        RelayCommand openOrCloseTestPlanCommand;
        ICommand editCorrectionsCommand;
        ICommand addResultCommand;
        ICommand deleteResultCommand;
        ICommand saveResultCommand;
        ICommand openReportPrintingWindow;
        RelayCommand runTestCommand;
        RelayCommand stopTestCommand;
        RelayCommand pauseTestCommand;
        RelayCommand previousTestCommand;
        RelayCommand nextTestCommand;
        RelayCommand exitCommandField;
        RelayCommand powerCommandField;
        RelayCommand pumpCommandField;
        RelayCommand helpCommandField;
        RelayCommand testInfoCommandField;
        RelayCommand flowMeterDrainCommandField;
        RelayCommand flowMeterResetCommandField;
        RelayCommand nextInjectorCommandField;
        BridelixCoding bridelixCoding;
        BridelixC3iTarget C3ITarget;
        BridelixC3i c3i;

        /// <summary>
        /// The pump starts off with a volume of zero.
        /// </summary>
        int pumpVolumeValue = 0;
        bool pumpOn = false;

        string injectorName;
        string pulseProfileName;
        #endregion

        CrManufacturer manufacturer;

        public LastSearchObject LastSearch;

        TemperatureStatusEnum tankStatus;
        double tankTemperature;
        double flowTemperature;
        double overFlowTemperature;
        string combinedFlowTemperature;
        /// <summary>
        /// The test is not paused and no test plan is open when the view model is created.
        /// </summary>
        bool isTestPausedValue = false;
        string pauseButtonTextValue;
        bool isTestPlanOpenValue = false;
        string openOrCloseTestPlanButtonTextValue;
        double currentPressureReadoutValue;
        double pressureTargetReadout;
        double pressurePwmReadout;
        int? pulseCount;
        /// <summary>
        /// Parameter editing starts enabled.
        /// </summary>
        bool editParametersEnabled = true;

        /// <summary>
        /// The collection is created with the view model, so it starts empty rather than null.
        /// </summary>
        ObservableCollection<TestPlanItemViewModel> testPlanItems = new ObservableCollection<TestPlanItemViewModel>();
        NotifyCollectionChangedEventHandler testPlanItemsChanged;
        CrTesterState testerState;
        bool isLocked;
        TestPlanItemViewModel selectedItem;
        TestPlanStepViewModel selectedPlanStep;
        EventHandler testplanItemChanged;
        FlowMeterViewModel flowMeterValue;
        DebugOptionsViewModel debugOptionsValue;

        /// <summary>
        /// Status text starts as an empty string, so reading it before any update gives no null.
        /// </summary>
        string statusTextValue = "";
        object keyBindingValue;
        object inputBindingsValue;

        /// <summary>
        /// This is the inverse of IgnoreAllCodingErrors: when ignoring all coding errors is off,
        /// this returns true, and when it is on, this returns false. The value is computed on each
        /// read and stores no state of its own.
        /// </summary>
        public bool AllowRelaxedTolerancesEnabled
        {
            get
            {
                if (!IgnoreAllCodingErrors)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
