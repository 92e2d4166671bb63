using Newtonsoft.Json;
using System.Collections.Generic;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Field names are fixed by the device protocol, so every JsonProperty name must match it
    /// exactly.
    /// </summary>
    public class CrTesterSetTestSequenceDataCommand : DeviceCommand
    {
        private double _motor_frequency;
        private uint _pump_volume_pwm;
        /// <summary>
        /// Each backing field holds its type's default until set, and is serialized regardless, so
        /// an unset setting goes to the device as 0 or false.
        /// </summary>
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

        /// <summary>
        /// uint rejects negative JSON values during deserialization with an exception.
        /// </summary>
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

        /// <summary>
        /// Json.NET writes this enum as its number unless a string converter is configured, so
        /// reordering CrPulseProfileType members changes what the device receives.
        /// </summary>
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

        /// <summary>
        /// The wire name "prepare_pulse_count" is what the device reads; renaming the property is
        /// harmless, changing PropertyName is not.
        /// </summary>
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
    public class DeviceTransducersDetectedResponse : DeviceResponse
    {
        /// <summary>
        /// Json.NET leaves this null, not empty, when the reply has no "transducers" field; callers
        /// must check before iterating.
        /// </summary>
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
        /// <summary>
        /// Stays null when "list" is absent; an empty JSON array gives an empty list instead.
        /// </summary>
        [JsonProperty(PropertyName = "list")]
        public List<DeviceInfo> DeviceInfos { get; set; }
    }
    public class DeviceInfo
    {
        [JsonProperty(PropertyName = "device")]
        public string Name { get; set; }
        /// <summary>
        /// Carries no JsonProperty, so Json.NET maps it under its member name "Transducers" rather
        /// than a snake_case name like its sibling "device".
        /// </summary>
        public List<string> Transducers { get; set; }
    }
}
