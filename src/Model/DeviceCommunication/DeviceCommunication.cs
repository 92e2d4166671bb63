/*
 * Defines the JSON messages sent to and read back from measurement devices. Command classes derive
 * from DeviceCommand and response classes from DeviceResponse, and Newtonsoft.Json maps each
 * property to the key in its JsonProperty attribute. A flow meter command asks for one measurement
 * over a time frame in a given unit for named transducers, and its response returns a reading per
 * transducer that GetTransducerByName finds. Pressure correction, spring compensation and PID
 * gains each have a command and a response with matching numeric fields. Two small holders carry a
 * COM port with a signaling event and the details of a communication error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;
using Cascade.View;
using System.Timers;
using System.Linq.Expressions;
using Cascade.Model.Testplans;
using System.Collections.Concurrent;
using Cascade.Model.Coding;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Holds only a COM port name and a ManualResetEvent, with no logic of its own, so any waiting
    /// or signaling on the event is done by the code that uses an instance.
    /// </summary>
    public class myThreadPool
    {
        public ManualResetEvent myevent; // signaling event
        public string comport; // current COM port
    }

    /// <summary>
    /// Code starts at -16 and both strings start as "Not assinged", and these defaults stay unless
    /// whoever raises the event overwrites them.
    /// </summary>
    public class CommunicationErrorCodeEventArgs : EventArgs
    {
        public int Code = -16;
        public string DeviceName = "Not assinged";
        public string Command = "Not assinged";
    }


    #region Commands

    /// <summary>
    /// Asks a flow meter for a single measurement, with the time frame, unit and transducer names
    /// written under the lowercase keys below.
    /// </summary>
    public class FlowMeterSingleMeasurementCommand : DeviceCommand
    {

        int _timeFrame;
        [JsonProperty("timeFrame")]
        public int TimeFrame
        {
            get { return _timeFrame; }
            set { _timeFrame = value; }
        }
        FlowMeterUnit _unit;
        [JsonProperty("unit")]
        public FlowMeterUnit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        List<string> _transducers;
        /// <summary>
        /// Order = 100 makes Newtonsoft write this array after the properties that have no explicit
        /// order, so the transducer list ends the serialized object.
        /// </summary>
        [JsonProperty("transducers", Order = 100)]
        public List<string> Transducers
        {
            get { return _transducers; }
            set { _transducers = value; }
        }

    }




    public class FlowMeterMeasurementResponse : DeviceResponse
    {
        /// <summary>
        /// The reply's unit is read as a plain integer, not as the FlowMeterUnit enum that the
        /// command sends.
        /// </summary>
        int _unit;
        [JsonProperty("unit")]
        public int Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        List<Transducer> _transducers;
        [JsonProperty("transducers")]
        public List<Transducer> Transducers
        {
            get { return _transducers; }
            set { _transducers = value; }
        }

        /// <summary>
        /// Throws for a null or empty name, returns null when the reply held no transducers, and
        /// otherwise returns the first entry whose SensorName equals name exactly and
        /// case-sensitively. For example, with entries "T1" and "t1", asking for "t1" returns the
        /// second entry, a missing name returns null, and with duplicate names only the first is
        /// reachable.
        /// </summary>
        public Transducer GetTransducerByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            //Check that we are processing transducers
            return (Transducers != null) ? Transducers.FirstOrDefault((Transducer t) => (t.SensorName == name)) : null;
        }

    }

    /// <summary>
    /// Holds one sensor's entry in a flow meter reply, where Stable and Valid are separate flags
    /// and Status uses TemperatureStatusEnum.
    /// </summary>
    public class Transducer
    {
        string _sensorName;
        [JsonProperty("sensor")]
        public string SensorName
        {
            get { return _sensorName; }
            set { _sensorName = value; }
        }
        double _measurementValue;
        [JsonProperty("measurement")]
        public double MeasurementValue
        {
            get { return _measurementValue; }
            set { _measurementValue = value; }
        }


        bool _stable;
        [JsonProperty("stable")]
        public bool Stable
        {
            get { return _stable; }
            set { _stable = value; }
        }

        bool _valid;
        [JsonProperty("valid")]
        public bool Valid
        {
            get { return _valid; }
            set { _valid = value; }
        }

        TemperatureStatusEnum _status;
        [JsonProperty("status")]
        public TemperatureStatusEnum Status
        {
            get { return _status; }
            set { _status = value; }
        }

    }

    /// <summary>
    /// Reads the supply voltage from the key "PressureSupplyVoltage", while
    /// PressureCorrectionCommand writes "PressureSensorSupplyVoltage", so the two classes name that
    /// value differently on the wire.
    /// </summary>
    public class PressureCorrectionResponse : DeviceResponse
    {

        double _presssureCorrection;
        [JsonProperty("PressureCorrection")]
        public double PresssureCorrection
        {
            get { return _presssureCorrection; }
            set { _presssureCorrection = value; }
        }

        double _pressureSupplyVoltage;
        [JsonProperty("PressureSupplyVoltage")]
        public double PressureSupplyVoltage
        {
            get { return _pressureSupplyVoltage; }
            set { _pressureSupplyVoltage = value; }
        }

        double _pressureSensorNominal;
        [JsonProperty("PressureSensorNominal")]
        public double PressureSensorNominal
        {
            get { return _pressureSensorNominal; }
            set { _pressureSensorNominal = value; }
        }


    }

    public class PressureCorrectionCommand : DeviceCommand
    {

        double _presssureCorrection;
        [JsonProperty("PressureCorrection")]
        public double PresssureCorrection
        {
            get { return _presssureCorrection; }
            set { _presssureCorrection = value; }
        }

        double _pressureSensorNominal;
        [JsonProperty("PressureSensorNominal")]
        public double PressureSensorNominal
        {
            get { return _pressureSensorNominal; }
            set { _pressureSensorNominal = value; }
        }

        double _pressureSensorSupplyVoltage;
        [JsonProperty("PressureSensorSupplyVoltage")]
        public double PressureSensorSupplyVoltage
        {
            get { return _pressureSensorSupplyVoltage; }
            set { _pressureSensorSupplyVoltage = value; }
        }


    }
    /// <summary>
    /// Carries a single compensation value under the same key that SpringCompensationResponse
    /// reads.
    /// </summary>
    public class SpringCompensationCommand : DeviceCommand
    {

        double _springCompensation;
        [JsonProperty("springCompensation")]
        public double springCompensation
        {
            get { return _springCompensation; }
            set { _springCompensation = value; }
        }

    }
    public class SpringCompensationResponse : DeviceResponse
    {

        double _springCompensation;
        [JsonProperty("springCompensation")]
        public double springCompensation
        {
            get { return _springCompensation; }
            set { _springCompensation = value; }
        }

    }
    /// <summary>
    /// Reads the three PID gains from the keys pid1_proportional, pid2_integral and
    /// pid3_differential.
    /// </summary>
    public class PIDResponse : DeviceResponse
    {

        double _pid1_proportional;
        [JsonProperty("pid1_proportional")]
        public double pid1_proportional
        {
            get { return _pid1_proportional; }
            set { _pid1_proportional = value; }
        }

        double _pid2_integral;
        [JsonProperty("pid2_integral")]
        public double pid2_integral
        {
            get { return _pid2_integral; }
            set { _pid2_integral = value; }
        }

        double _pid3_differential;
        [JsonProperty("pid3_differential")]
        public double pid3_differential
        {
            get { return _pid3_differential; }
            set { _pid3_differential = value; }
        }

    }
    #endregion
}

/// <summary>
/// Writes the same three keys that PIDResponse reads, so a serialized command has the same shape as
/// that reply. It is declared outside the namespace and is internal, so only code in this assembly
/// can use it.
/// </summary>
internal sealed class PidSettingsCommand : Cascade.Model.DeviceCommand
{

    double _pidProportional;
    [JsonProperty("pid1_proportional")]
    public double PidProportional
    {
        get { return _pidProportional; }
        set { _pidProportional = value; }
    }

    double _pidIntegral;
    [JsonProperty("pid2_integral")]
    public double PidIntegral
    {
        get { return _pidIntegral; }
        set { _pidIntegral = value; }
    }

    double _pidDifferential;
    [JsonProperty("pid3_differential")]
    public double PidDifferential
    {
        get { return _pidDifferential; }
        set { _pidDifferential = value; }
    }

}
