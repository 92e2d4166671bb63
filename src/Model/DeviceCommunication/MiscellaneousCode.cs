/*
 * Defines the JSON message shapes exchanged with the devices, plus a small family of tester
 * commands that send themselves. Payload classes map their properties to snake_case keys through
 * Newtonsoft attributes, so renaming a C# property leaves the wire format alone but changing a
 * PropertyName does not. The sequence commands set the tester's device name and a command name in
 * their constructors. Most of them hide the constructor and expose a static OneShot, and every
 * OneShot goes through one Send helper that awaits the tester's communicator and reduces the reply
 * to a boolean. Responses bring back transducer lists, device lists or pressure values as plain
 * properties.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Carries the parameters of one test sequence. Each value sits in a private backing field and
    /// is read and written unchanged, with no checks or conversions in the accessors.
    /// </summary>
    public class CrTesterSetTestSequenceDataCommand : DeviceCommand
    {
        /// <summary>
        /// The command that carries the test sequence, and with an action the pulse data of its
        /// pulse type.
        /// </summary>
        public const string CommandName = "set_test_sequence_data";

        private double _motor_frequency;
        private uint _pump_volume_pwm;
        private bool _canMeasuringEndTest;
        private bool _ismeasuring;
        private CrPulseProfileType _pulse_type_enum;
        private int _pressure;
        private int _pressure_shutdown_timeout;
        private int _pulse_width;
        private int _pulse_total_count;
        private int _pulse_repetition_rate;
        private int _prepare_pulse_count;
        private int _flow_measurement_minimum_time;

        public CrTesterSetTestSequenceDataCommand()
            : base()
        { }

        [JsonProperty(PropertyName = "motor_frequency")]
        public double MotorFrequency
        {
            get
            { return _motor_frequency; }
            set
            { _motor_frequency = value; }
        }

        [JsonProperty(PropertyName = "pump_volume_pwm")]
        public uint PumpVolumePWM
        {
            get
            { return _pump_volume_pwm; }
            set
            { _pump_volume_pwm = value; }
        }

        [JsonProperty(PropertyName = "can_measuring_end_test")]
        public bool CanMeasuringEndTest
        {
            get
            { return _canMeasuringEndTest; }
            set
            { _canMeasuringEndTest = value; }
        }

        [JsonProperty(PropertyName = "ismeasuring")]
        public bool IsMeasuring
        {
            get
            { return _ismeasuring; }
            set
            { _ismeasuring = value; }
        }

        [JsonProperty(PropertyName = "pulse_type_enum")]
        public CrPulseProfileType PulseType
        {
            get
            { return _pulse_type_enum; }
            set
            { _pulse_type_enum = value; }
        }

        [JsonProperty(PropertyName = "pressure")]
        public int SequencePressure
        {
            get
            { return _pressure; }
            set
            { _pressure = value; }
        }

        [JsonProperty(PropertyName = "pressure_shutdown_timeout")]
        public int SequencePressureShutdownTimeout
        {
            get
            { return _pressure_shutdown_timeout; }
            set
            { _pressure_shutdown_timeout = value; }
        }

        [JsonProperty(PropertyName = "pulse_width")]
        public int PulseWidth
        {
            get
            { return _pulse_width; }
            set
            { _pulse_width = value; }
        }

        [JsonProperty(PropertyName = "pulse_total_count")]
        public int PulseTotalCount
        {
            get
            { return _pulse_total_count; }
            set
            { _pulse_total_count = value; }
        }

        [JsonProperty(PropertyName = "pulse_repetition_rate")]
        public int PulseRepetitionRate
        {
            get
            { return _pulse_repetition_rate; }
            set
            { _pulse_repetition_rate = value; }
        }

        [JsonProperty(PropertyName = "prepare_pulse_count")]
        public int PreparePulsecount
        {
            get
            { return _prepare_pulse_count; }
            set
            { _prepare_pulse_count = value; }
        }

        [JsonProperty(PropertyName = "flow_measurement_minimum_time")]
        public int FlowMeasurementMinimumTime
        {
            get
            { return _flow_measurement_minimum_time; }
            set
            { _flow_measurement_minimum_time = value; }
        }
    }
    /// <summary>
    /// Has the same shape as DeviceTransducersResponse and the same transducers key, so the
    /// caller's choice of type alone decides which of the two a reply becomes.
    /// </summary>
    public class DeviceTransducersDetectedResponse : DeviceResponse
    {
        [JsonProperty(PropertyName = "transducers")]
        public List<string> Transducers { get; set; }
    }
    public class DeviceTransducersResponse : DeviceResponse
    {
        [JsonProperty(PropertyName = "transducers")]
        public List<string> Transducers { get; set; }
    }

    public class DeviceListResponse : DeviceResponse
    {
        [JsonProperty(PropertyName = "list")]
        public List<DeviceInfo> DeviceInfos { get; set; }
    }
    public class DeviceInfo
    {
        [JsonProperty(PropertyName = "device")]
        public string Name { get; set; }
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft uses the property name itself as the key. Its
        /// deserializer matches names case-insensitively, so a lowercase transducers key also fills
        /// this list.
        /// </summary>
        public List<string> Transducers { get; set; }
    }
}

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// A test-sequence command of the tester: it is sent once, and succeeds when the tester
    /// answers it with no error code.
    /// </summary>
    public class CrTesterSequenceCommand : DeviceCommand
    {
        /// <summary>
        /// Setting DeviceName here makes every subclass address the tester, and the subclass only
        /// chooses the command name.
        /// </summary>
        protected CrTesterSequenceCommand(string command)
        {
            DeviceName = CrTester.DeviceName;
            Command = command;
        }

        /// <summary>
        /// Awaits the communicator's reply to the command. A null response and any nonzero Code
        /// both yield false, so callers cannot tell the two apart.
        /// </summary>
        protected static async Task<bool> Send(CrTester tester, DeviceCommand command)
        {
            DeviceResponse response = await tester.Communicator.SendCommandWaitForResultAsync(command, EmbeddedData.GetInt(105));
            return response != null && response.Code == 0;
        }
    }

    public class StartTestCommand : CrTesterSequenceCommand
    {
        public StartTestCommand(CrTestConfiguration configuration) : base(CrTester.StartSequenceCommandName) { }

        /// <summary>
        /// Maps Send's boolean onto the tester's error enum: true gives SEND_OK and false gives
        /// START_SEND_ERROR.
        /// </summary>
        public async Task<CrTester.CommandErrorResult> OneShot(CrTester tester)
            => await Send(tester, this) ? CrTester.CommandErrorResult.SEND_OK : CrTester.CommandErrorResult.START_SEND_ERROR;
    }

    public class PauseTestCommand : CrTesterSequenceCommand
    {
        public PauseTestCommand() : base(CrTester.PauseSequenceCommandName) { }
    }

    public class InjectorNextCommand : CrTesterSequenceCommand
    {
        /// <summary>
        /// The private constructor leaves OneShot as the only way to build and send this command,
        /// and each call sends a fresh instance.
        /// </summary>
        private InjectorNextCommand() : base(CrTester.SelectNextInjectorCommandName) { }

        public static Task<bool> OneShot(CrTester tester) => Send(tester, new InjectorNextCommand());
    }

    /// <summary>
    /// Ends the running test sequence.
    /// </summary>
    public class FinishLoopCommand : CrTesterSequenceCommand
    {
        /// <summary>
        /// As with the other private constructors, OneShot below is the only entry point, and each
        /// call builds a new command.
        /// </summary>
        private FinishLoopCommand() : base(CrTester.StopSequenceCommandName) { }

        public static Task<bool> OneShot(CrTester tester) => Send(tester, new FinishLoopCommand());
    }

    /// <summary>
    /// Ends the measuring loop of the components (flow meter) after the sequence stopped.
    /// </summary>
    public class StopComponentFinishLoopCommand : CrTesterSequenceCommand
    {
        /// <summary>
        /// Uses the same command name as FinishLoopCommand, and only the Action value of components
        /// distinguishes the two.
        /// </summary>
        private StopComponentFinishLoopCommand() : base(CrTester.StopSequenceCommandName) { Action = "components"; }

        public static Task<bool> OneShot(CrTester tester) => Send(tester, new StopComponentFinishLoopCommand());
    }

    public class HPPumpRPMSetCommand : CrTesterSequenceCommand
    {
        private HPPumpRPMSetCommand() : base("pump_rpm") { }

        /// <summary>
        /// The rpm becomes Parameter formatted with the invariant culture, so 1500 is sent as 1500
        /// and -20 as -20 whatever the current thread culture is. No range is enforced here.
        /// </summary>
        public static Task<bool> OneShot(CrTester tester, int rpm) => Send(tester, new HPPumpRPMSetCommand { Parameter = rpm.ToString(System.Globalization.CultureInfo.InvariantCulture) });
    }

    public class VacuumPumpSetStateCommand : CrTesterSequenceCommand
    {
        private VacuumPumpSetStateCommand() : base("vacuum_pump") { }

        /// <summary>
        /// The state is passed through as text the same way, so 1 becomes 1, and any int is
        /// accepted without checking.
        /// </summary>
        public static Task<bool> OneShot(CrTester tester, int state) => Send(tester, new VacuumPumpSetStateCommand { Parameter = state.ToString(System.Globalization.CultureInfo.InvariantCulture) });
    }

    /// <summary>
    /// The flow meter's stable (averaged) measurement of the listed transducers.
    /// </summary>
    public class FlowMeterStableMeasurementCommand : FlowMeterSingleMeasurementCommand
    {
        /// <summary>
        /// Starts with an empty Transducers list instead of null, so callers can add transducer
        /// names before the command is sent.
        /// </summary>
        public static FlowMeterStableMeasurementCommand Create()
            => new FlowMeterStableMeasurementCommand { DeviceName = FlowMeter.DeviceName, Command = FlowMeter.StableMeasurementCommandName, Transducers = new List<string>() };

        /// <summary>
        /// Kept out of the JSON, so it only travels with the object inside the process.
        /// </summary>
        [JsonIgnore]
        public System.Threading.ExecutionContext Context { get; set; }

        /// <summary>
        /// Returns whatever Transducers returns under a second name, and JsonIgnore keeps it out of
        /// the JSON.
        /// </summary>
        [JsonIgnore]
        public List<string> Parameters => Transducers;

        /// <summary>
        /// Written and read under the key average.
        /// </summary>
        [JsonProperty("average")]
        public int AverageMode { get; set; }
    }
}

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// The tester's rail pressure: the current value and the one it regulates to.
    /// </summary>
    public class PressureResponse : DeviceResponse
    {
        /// <summary>
        /// Filled from the pressure key; if the reply lacks the key, the property stays at 0.
        /// </summary>
        [JsonProperty("pressure")]
        public int CurrentPressure { get; set; }

        /// <summary>
        /// Read from target_pressure, and like CurrentPressure it stays at 0 when the key is
        /// absent.
        /// </summary>
        [JsonProperty("target_pressure")]
        public int TargetPressure { get; set; }
    }
}
