using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;

namespace Cascade.Model
{
    /// <summary>
    /// The tester's construction, its test-sequence upload with the values of the plan step the
    /// module selected, and the result of that step, recorded when the tester reports it done.
    /// </summary>
    public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
    {
        /// <summary>
        /// Colours of the four injector channels, in channel order.
        /// </summary>
        private static readonly string[] InjectorColors = { "Red", "Green", "Blue", "Orange" };

        public double MaxPollingFrequency = EmbeddedData.GetDouble(39);
        public double MinPollingFrequency = EmbeddedData.GetDouble(16);
        public bool LogFlowMeterCommunication;
        public bool LogThermoControllerCommunication;

        public CrTester(DeviceCommunicator communicator) : base(communicator)
        {
            dbg = DebugLogger.GetLogger();
            Injectors = nameList.Select((name, i) => new Injector(name, InjectorColors[i], i + 1)).ToList();
            FlowMeter = new FlowMeter(communicator, this);
            ThermoController = new ThermoController(communicator);
            pressurePoller = new PressurePoller(communicator);
            MeasurementDevice = new CrDeviceBMA(communicator);
            StimulationDevice = this;
            communicator.ConnectionStatusChanged += OnConnectionStateChanged;
            flowRateLow = MinPollingFrequency;
            flowRateHigh = MaxPollingFrequency;
        }

        /// <summary>
        /// The device that switches the high-pressure pump.
        /// </summary>
        public DeviceBase MeasurementDevice { get; private set; }

        /// <summary>
        /// The device that drives the injectors' pulses: the tester itself, which runs the test sequence.
        /// </summary>
        public DeviceBase StimulationDevice { get; private set; }

        /// <summary>
        /// Address of the flow rate meter the pump is switched for.
        /// </summary>
        public string FRMAddress => FlowMeter.DeviceName;

        /// <summary>
        /// The host whose test plan runs; the tester hosts its own run.
        /// </summary>
        private CrTester Main => this;

        /// <summary>
        /// True while the link to the tester is up, so commands may be sent.
        /// </summary>
        public bool IsInControl => Communicator.ConnectionState == ConnectionStateEnum.CONNECTED;

        public bool IsConnected => IsInControl;

        public bool IsTestActive { get; private set; }

        /// <summary>
        /// Pulse time the operator asked for; a positive value with the run flag keeps the current
        /// sequence running.
        /// </summary>
        public double RequestedPulseTime { get; set; }

        /// <summary>
        /// The kind of test the tester runs now; the pulse-width search waits for its own kind.
        /// </summary>
        public int TestType { get; set; }

        /// <summary>
        /// Emits the run's messages to the debug log.
        /// </summary>
        public CrTesterMessages Messages => new CrTesterMessages(dbg);

        /// <summary>
        /// The injectors counted in a run, and those of them whose pulses are being measured.
        /// </summary>
        private IEnumerable<Injector> CountedStarts => Injectors;
        private IEnumerable<Injector> CountedStartsAreBeingMeasured => Injectors.Where(i => i.IsTestRunning);

        private IEnumerable<Injector> GetAttachedInjectors() => Injectors.Where(i => i.IsEnabled);

        private void RaiseInjectorPiezoChargesChanged(Injector injector)
        {
            EventHandler handler = injectorSelectedHandler;
            if (handler != null)
                handler(injector, EventArgs.Empty);
        }

        private Task<DeviceResponse> SendCommandAndAwaitResponse(DeviceCommand command, int timeout)
            => Communicator.SendCommandWaitForResultAsync(command, timeout);

        private void ResetTestState()
        {
            TestState = CrTesterState.Idle;
            CurrentPulseCount = null;
            ClearMeasurementResults();
        }

        private void StartDeviceSession() => OnStatusChanged();

        /// <summary>
        /// The correction mode the sent configuration runs in; 0 is the plain test.
        /// </summary>
        public int CorrectionConfigMode { get; private set; }

        private void SetCorrectionConfigMode(int mode) => CorrectionConfigMode = mode;

        private Task<bool> SendTestconfigurationAsync(CrTestConfiguration config, bool useOxyBlade)
            => UploadTestSequenceAsync(config, GetTestSettingProperties(), useOxyBlade);

        /// <summary>
        /// The configuration's writable settings, each sent under the same name in the test
        /// sequence commands.
        /// </summary>
        private List<PropertyInfo> GetTestSettingProperties()
            => typeof(CrTestConfiguration).GetProperties().Where(p => p.CanWrite).ToList();

        /// <summary>
        /// Sends the test sequence and the pulse data of the configuration's pulse type, with the
        /// current step's values: each listed setting goes out under the command property of the
        /// same name.
        /// </summary>
        private async Task<bool> UploadTestSequenceAsync(CrTestConfiguration config, List<PropertyInfo> properties, bool useOxyBlade)
        {
            if (CurrentStep != null)
                config = GetStepConfiguration(CurrentStep, config);
            // A Bosch ISA step detects the injectors' ISA classes while it runs.
            if (CurrentStep is CrTestPlanStepBoschISA)
                foreach (Injector injector in GetAttachedInjectors())
                    injector.StartISAClassDetection();
            testConfiguration = config;
            var sequence = new CrTesterSetTestSequenceDataCommand { DeviceName = BaseDeviceName, Command = CrTesterSetTestSequenceDataCommand.CommandName };
            DeviceCommand pulses;
            if (config.PulseType.ToString().Contains("PIEZO"))
                pulses = new CrTesterSetPiezoTestSequenceDataCommand();
            else if (config.PulseType == CrPulseProfileType.PULSE_TYPE_BOSCH_TWO_COIL)
                pulses = new CrTesterSetSecondCoilTestSequenceDataCommand();
            else
                pulses = new CrTesterSetSolenoidTestSequenceDataCommand();
            pulses.DeviceName = BaseDeviceName;
            foreach (DeviceCommand command in new[] { sequence, pulses })
            {
                foreach (PropertyInfo property in properties)
                {
                    PropertyInfo target = command.GetType().GetProperty(property.Name);
                    if (target != null && target.CanWrite && target.DeclaringType != typeof(DeviceCommand))
                        target.SetValue(command, Convert.ChangeType(property.GetValue(config), target.PropertyType));
                }
                DeviceResponse response = await Communicator.SendCommandWaitForResultAsync(command, EmbeddedData.GetInt(105));
                if (response == null || response.Code != 0)
                    return false;
            }
            foreach (Injector injector in Injectors)
                injector.PulsesApplied = true;
            return true;
        }

        #region Test plan steps

        /// <summary>
        /// The plan the module opened.
        /// </summary>
        public CrTestPlan TestPlan { get; set; }

        /// <summary>
        /// The plan step the module selected; the next test runs it and records its result.
        /// </summary>
        public CrTestPlanStep CurrentStep { get; private set; }

        /// <summary>
        /// True once a run was stopped, until the next one starts.
        /// </summary>
        public bool IsStopped { get; private set; }

        /// <summary>
        /// The test configuration a step runs with: the module's configuration with the step's
        /// pressure, pulses and pulse profile.
        /// </summary>
        private CrTestConfiguration GetStepConfiguration(CrTestPlanStep step, CrTestConfiguration baseConfiguration)
        {
            CrTestConfiguration config = baseConfiguration.ShallowCopy();
            config.SequencePressure = step.Pressure;
            config.PulseWidth = GetStepPulseWidth(step);
            config.PulseRepetitionRate = step.PulsesPerMinute;
            config.PulseTotalCount = step.MaxCycleCount;
            config.PreparePulseCount = step.PreparePulseCount;
            config.IsMeasuring = step is CrTestPlanStepMeasure;
            if (step.PulseProfile != null)
                config.PulseType = step.PulseProfile.PulseProfileType;
            return config;
        }

        /// <summary>
        /// The width a step pulses with: the Valderia and Fenberen sweep steps keep it in
        /// C1InMicroSeconds, or in C5InMicroSeconds when only the second pulse has one (a Valderia
        /// "Second" section), the other steps in PulseWidth.
        /// </summary>
        private static int GetStepPulseWidth(CrTestPlanStep step)
            => step is CrTestPlanStepFenberen ? (int)Math.Round(step.C1InMicroSeconds > 0 ? step.C1InMicroSeconds : step.C5InMicroSeconds) : step.PulseWidth;

        /// <summary>
        /// The tester reported the running test done: the current step's result is recorded, the
        /// test-done trigger is spent until the next start and the listeners are told.
        /// </summary>
        private async Task CompleteTestAsync()
        {
            TestDoneAllowedToTrigger = false;
            IsTestRunning = false;
            IsTestActive = false;
            if (CurrentStep != null)
                RecordStepResult(CurrentStep);
            await OnTestDone();
        }

        /// <summary>
        /// Records the step's measurement on each injector present: a measuring step gets one
        /// result with a channel per injector, in bounds when the flow and overflow lie within the
        /// step's tolerances.
        /// </summary>
        private void RecordStepResult(CrTestPlanStep step)
        {
            var result = new CrTestPlanStepResult { Channels = new List<FlowChannelMeasurementResult>() };
            foreach (Injector injector in GetAttachedInjectors())
            {
                double flow = injector.FlowRate ?? 0, overflow = injector.OverflowRate ?? 0;
                result.Channels.Add(new FlowChannelMeasurementResult
                {
                    ChannelNumber = injector.ChannelNumber,
                    InjectorName = injector.Name,
                    IsVisible = true,
                    FlowRate = flow,
                    OverflowRate = overflow,
                    ResponseTime = injector.ResponseTime ?? 0,
                    RealPressure = injector.RealPressure ?? step.Pressure,
                    DetectedPulseWidth = injector.AdjustedPulseWidth != 0 ? injector.AdjustedPulseWidth : step.PulseWidth,
                    HasResult = true,
                    ISAClass = injector.ISAClass,
                    FlowRateInBounds = !step.IsFlowMeasurementActive || Math.Abs(flow - step.FlowRate) <= step.FlowTolerance,
                    OverflowRateInBounds = !step.IsOverFlowMeasurementActive || Math.Abs(overflow - step.OverFlowRate) <= step.OverFlowTolerance,
                });
            }
            if (step is CrTestPlanStepMeasure measure)
            {
                if (measure.Results == null) measure.Results = new ResultsList();
                measure.Results.AddNext(result);
            }
        }

        /// <summary>
        /// Clears the flows the injectors hold, so the next measurement starts from nothing.
        /// </summary>
        public void ResetFlowMeasurement()
        {
            foreach (Injector injector in Injectors)
                injector.ClearFlows();
        }

        #endregion Test plan steps

        #region Members the module uses

        /// <summary>
        /// The bench's main power, as the product last reported it: setting it switches the
        /// product's power.
        /// </summary>
        public bool PowerState
        {
            get { return Communicator.Product?.ExtendedSystemVariables?.mainPowerOn == true; }
            set { Communicator.Product?.SetPower(value); }
        }

        /// <summary>
        /// Whether the high-pressure pump was last switched on.
        /// </summary>
        public bool FlowTarget { get; private set; }

        /// <summary>
        /// The ISA class chosen for the injectors' Bosch ISA step.
        /// </summary>
        public BoschISAClass SelectedIsaClass { get; set; }

        public event EventHandler PiezoInjectorSettingsChanged;
        public event EventHandler PiezoSettingsRequested;
        public event EventHandler InjectorOperationChanged;
        public event EventHandler ChangeRequested;

        /// <summary>
        /// A plan step was chosen: it is the step the next test runs, the flows of the step before
        /// are cleared, the injectors' pulses are to be applied again and the listeners are told.
        /// </summary>
        public void NotifyStepChanged(CrTestPlanStep step)
        {
            CurrentStep = step;
            ClearMeasurementResults();
            ApplyPulsesToInjectors(this, EventArgs.Empty);
            ChangeRequested?.Invoke(this, EventArgs.Empty);
            OnStatusChanged();
        }

        /// <summary>
        /// Runs the bench diagnostics: the tester's status, the flow meter and the temperatures are
        /// read once, and the piezo settings are requested for each injector detected as piezo.
        /// </summary>
        public async Task runDiagnostics()
        {
            await LocalReadStatusCallback(null);
            await FlowMeter.DoPoll();
            await ThermoController.Poll();
            foreach (Injector injector in Injectors.Where(i => i.DetectedInjectorType == DetectedInjectorTypes.INJECTRO_TYPE_PIEZO))
                PiezoSettingsRequested?.Invoke(injector, EventArgs.Empty);
        }

        /// <summary>
        /// Starts the automatic updates of the injectors (solenoid) and the bench inputs: the
        /// tester, its flow meter and thermo controller are polled from now on.
        /// </summary>
        public async Task enableAutomaticSolenoidAndInputsUpdates()
        {
            await ThermoController.InitializeAsync(Injectors);
            ThermoController.IsDevicePollingEnabled = true;
            IsDevicePollingEnabled = true;
            foreach (Injector injector in Injectors)
            {
                injector.PiezoVoltageChanged += (s, e) => PiezoInjectorSettingsChanged?.Invoke(s, e);
                injector.IsEnabledChanged += (s, e) => InjectorOperationChanged?.Invoke(s, e);
            }
        }

        /// <summary>
        /// Sets the pump for the corner flow (XTRIM) of the current step: the pump mode and its
        /// volume PWM go to the tester. A reset sets the pump back to pressure regulation.
        /// </summary>
        public async Task<CommandErrorResult> SetCornerFlowStateAsync(CrPumpSettings pumpSettings, bool reset)
        {
            if (!IsInControl)
                return CommandErrorResult.NoControl;
            var command = new DeviceCommand
            {
                DeviceName = BaseDeviceName,
                Command = "corner_flow",
                Action = reset ? CrPumpMode.Pressure.ToString() : pumpSettings.PumpMode.ToString(),
                Parameter = pumpSettings.PumpVolumePwm.ToString(System.Globalization.CultureInfo.InvariantCulture),
            };
            DeviceResponse response = await Communicator.SendCommandWaitForResultAsync(command, EmbeddedData.GetInt(105));
            return response == null ? CommandErrorResult.CONFIG_SEND_ERROR : CommandErrorResult.NoError;
        }

        /// <summary>
        /// Opens the file the results table is exported to; the caller writes the table into it.
        /// </summary>
        public System.IO.Stream ExportTable(string filePath)
        {
            string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(filePath));
            System.IO.Directory.CreateDirectory(folder);
            return new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
        }

        /// <summary>
        /// Writes the Bridelix C3I results of the plan's measuring steps to the tester, one
        /// command per injector channel with its flows; returns how many channels were written.
        /// </summary>
        public async Task<int> WriteC3IResults(DeviceCommunicator communicator)
        {
            int written = 0;
            if (TestPlan?.Steps == null)
                return written;
            foreach (Injector injector in GetAttachedInjectors())
            {
                var flows = TestPlan.Steps.OfType<CrTestPlanStepMeasure>()
                    .Select(step => step.Results?.LastOrDefault()?.GetChannel(injector.ChannelNumber))
                    .Where(channel => channel != null)
                    .Select(channel => channel.FlowRate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                var command = new DeviceCommand { DeviceName = BaseDeviceName, Command = "c3i_results", Action = injector.Name, Parameter = string.Join(";", flows) };
                if (await communicator.SendCommandWaitForResultAsync(command, EmbeddedData.GetInt(105)) != null)
                    written++;
            }
            return written;
        }

        #endregion Members the module uses
    }

    public enum CrPumpMode { Pressure, Pwm }

    /// <summary>
    /// How the module runs the high-pressure pump: regulated to pressure or at a fixed volume PWM.
    /// </summary>
    public class CrPumpSettings
    {
        public CrPumpMode PumpMode { get; set; }

        public int PumpVolumePwm { get; set; }
    }

    /// <summary>
    /// Writes the tester's run messages to its debug log.
    /// </summary>
    public class CrTesterMessages
    {
        private readonly DebugLogger log;

        public CrTesterMessages(DebugLogger log) { this.log = log; }

        public void EmitMessageByParameters(Parameter parameter) => log?.Info(parameter.ToString());
    }

    public enum ParameterType { PSettingsTest }

    public enum StepTestType { Blank }

    /// <summary>
    /// A run message: its kind, the step's test type, a value, its unit and a text.
    /// </summary>
    public class Parameter
    {
        private readonly ParameterType type;
        private readonly StepTestType testType;
        private readonly double value;
        private readonly string unit;
        private readonly string text;

        public Parameter(ParameterType type, StepTestType testType, double value, string unit, string text)
        {
            this.type = type;
            this.testType = testType;
            this.value = value;
            this.unit = unit;
            this.text = text;
        }

        public override string ToString() => type + " " + testType + " " + value + unit + " " + text;
    }

    public enum LogOption { Red }

    /// <summary>
    /// Prints the tester's set-up lines to the debug log.
    /// </summary>
    public static class Printf
    {
        public const string ParameterNone = "";

        public static void PrintLine(string text) => DebugLogger.GetLogger().Info(text);

        public static void PrintLine(string text, LogOption option) => DebugLogger.GetLogger().Error(text);
    }

    /// <summary>
    /// Switches the high-pressure pump of the bench.
    /// </summary>
    public class CrDeviceBMA : DeviceBase
    {
        public CrDeviceBMA(DeviceCommunicator communicator)
        {
            Communicator = communicator;
        }

        public async Task SetHPPumpState(bool state, string flowMeterAddress, CrTestConfiguration config)
        {
            var command = new DeviceCommand { DeviceName = Communicator.Product?.BaseDeviceName, Command = "pump", Parameter = state ? "on" : "off" };
            await Communicator.SendCommandWaitForResultAsync(command, EmbeddedData.GetInt(58));
        }
    }
}

namespace Cascade.Model
{
    /// <summary>
    /// Warns in the log when the drive the results are written to runs short of space.
    /// </summary>
    public static class HardDriveSpaceIndicator
    {
        public static Task CheckDriveSpace()
        {
            var drive = new System.IO.DriveInfo(System.IO.Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory));
            if (drive.IsReady && drive.AvailableFreeSpace < (long)EmbeddedData.GetInt(96) * 1024 * 1024)
                DebugLogger.GetLogger().Error("Low disk space on " + drive.Name);
            return Task.CompletedTask;
        }
    }
}

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The heating-up plan; it writes no results, so the tester skips its disk space check.
    /// </summary>
    public class HeatenTestPlan : CrTestPlan
    {
    }

    /// <summary>
    /// The tip (spray) plan; it writes no results, so the tester skips its disk space check.
    /// </summary>
    public class SpitzenTestPlan : CrTestPlan
    {
    }
}

namespace Cascade.Model
{
    /// <summary>
    /// The Bosch injector list the tester keeps (Get_Available_Injectors in
    /// CrTester.InjectorEvents.cs): the injectors its serial number read reports installed, those
    /// attached to a test, and those gone offline; each read is a command whose reply the tester
    /// keeps.
    /// </summary>
    public partial class CrTester
    {
        private readonly ActionTaskScheduler _taskScheduler = new ActionTaskScheduler();
        private readonly List<CrInjectorBosch> Installed_Injectors = new List<CrInjectorBosch>();
        private readonly List<CrInjector> Attached_Injectors = new List<CrInjector>();
        private readonly List<CrInjectorBosch> Offline_Injectors = new List<CrInjectorBosch>();
        private TaskCompletionSource<bool> installedInjectorsChanged = new TaskCompletionSource<bool>();
        private ConnectDisconnectCommand connectDisconnectCommand;

        public bool Connected => IsInControl;

        /// <summary>
        /// Connects the tester again; a run of it completes its task completion source.
        /// </summary>
        public ConnectDisconnectCommand ConnectDisconnectCommand => connectDisconnectCommand ??= new ConnectDisconnectCommand(Communicator);

        private TesterReadCommand UpdateTimeCommand => new TesterReadCommand(this, "update_time");
        private TesterReadCommand UpdateConfigurationCommand => new TesterReadCommand(this, "update_configuration");
        private TesterReadCommand GetInjectorSerialNumbersCommand => serialNumbersCommand ??= new TesterReadCommand(this, "injector_serial_numbers");
        private TesterReadCommand GetInjectorISA_M_Classification_InternalCommand => new TesterReadCommand(this, "isa_m_internal");
        private TesterReadCommand GetInjectorISA_M_Classification_ExternalCommand => new TesterReadCommand(this, "isa_m_external");
        private TesterReadCommand GetInjectorISA_M_Classification_UserDefinedCommand => new TesterReadCommand(this, "isa_m_user");
        private TesterReadCommand GetInjectorISA_C_Classification_InternalCommand => new TesterReadCommand(this, "isa_c_internal");
        private TesterReadCommand GetInjectorISA_C_Classification_ExternalCommand => new TesterReadCommand(this, "isa_c_external");
        private TesterReadCommand GetInjectorISA_C_Classification_UserDefinedCommand => new TesterReadCommand(this, "isa_c_user");
        private TesterReadCommand serialNumbersCommand;

        /// <summary>
        /// The injectors the last serial number read reports installed, one per IVM unit.
        /// </summary>
        private IEnumerable<CrInjectorBosch> Get_Installed_Injectors()
        {
            var units = serialNumbersCommand?.Response?.Transducers ?? new List<string>();
            return units.Select(unit => Installed_Injectors.Concat(Offline_Injectors).FirstOrDefault(i => i.IVM_Unit == unit) ?? new CrInjectorBosch { IVM_Unit = unit });
        }

        /// <summary>
        /// Awaited until the installed injectors change.
        /// </summary>
        private Task Installed_Injectors_Changed => installedInjectorsChanged.Task;

        private void IsInactiveChanged()
        {
            installedInjectorsChanged.TrySetResult(true);
            installedInjectorsChanged = new TaskCompletionSource<bool>();
            OnStatusChanged();
        }

        private void RaiseCurrentPressureChanged(int pressure)
        {
            CurrentPressure = pressure;
            OnStatusChanged();
        }

        private void RaiseCurrentTargetPressureChanged(int pressure)
        {
            CurrentTargetPressure = pressure;
            OnStatusChanged();
        }
    }

    public enum TaskStatus { Start, Running, End, Ended }

    /// <summary>
    /// A named task of the tester; its status tells whether it runs.
    /// </summary>
    public class ActionTask
    {
        public ActionTask(object owner, string name)
        {
            Owner = owner;
            Name = name;
        }

        public object Owner { get; }
        public string Name { get; }
        public TaskStatus Status { get; set; }
    }

    /// <summary>
    /// Starts the tester's tasks: a scheduled task runs.
    /// </summary>
    public class ActionTaskScheduler
    {
        public void ScheduleTask(ActionTask task) => task.Status = TaskStatus.Running;
    }

    /// <summary>
    /// Connects the tester's communicator again; IsRunning while it does, and its task completion
    /// source completes when it ends.
    /// </summary>
    public class ConnectDisconnectCommand
    {
        private readonly DeviceCommunicator communicator;

        public ConnectDisconnectCommand(DeviceCommunicator communicator) { this.communicator = communicator; }

        public bool IsRunning { get; private set; }

        public TaskCompletionSource<int> TaskCompletionSource { get; set; } = new TaskCompletionSource<int>();

        public async void Execute(object parameter)
        {
            IsRunning = true;
            bool connected = await communicator.ConnectAsync();
            IsRunning = false;
            TaskCompletionSource.TrySetResult(connected ? 1 : 0);
        }
    }

    /// <summary>
    /// A read the tester sends; the reply (the transducers it lists) is kept.
    /// </summary>
    public class TesterReadCommand
    {
        private readonly CrTester tester;
        private readonly string command;

        public TesterReadCommand(CrTester tester, string command)
        {
            this.tester = tester;
            this.command = command;
        }

        public DeviceTransducersResponse Response { get; private set; }

        public async Task ExecuteAsync()
        {
            var request = new DeviceCommand { DeviceName = tester.BaseDeviceName, Command = command };
            Response = await tester.Communicator.SendCommandWaitForResultAsync<DeviceTransducersResponse>(request, EmbeddedData.GetInt(105));
        }
    }
}
