/*
 * Maps a device status reply onto flags and a frequency setpoint; several JSON keys differ from
 * property names, and the motor flag arrives inverted.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014
    /// Software-Design Document_PC
    /// 
    /// Response: ProductFullStatus (6.6.1.1)
    /// 
    /// ID: ProductFullStatusResponse
    /// </summary>
    public class ProductFullStatusResponse : DeviceResponse
    {
        [JsonProperty("oilLevelOk")]
        public bool oilSensor { get; set; }

        [JsonProperty("mainPowerOn")]
        public bool mainPowerOn { get; set; }

        [JsonProperty("doorClosed")]
        public bool door { get; set; }

        [JsonProperty("TemperatureOk")]
        public bool temperatureOK { get; set; }

        /// <summary>
        /// The attribute lets Json.NET use this private property; a key value of true sets motorOK
        /// false, and false sets it true.
        /// </summary>
        [JsonProperty("Motor connection lost")]
        private bool motorConnectionLost
        {
            get { return !motorOK; }
            set { motorOK = !value; }
        }

        /// <summary>
        /// Ignored so the motor state travels only through the inverted key.
        /// </summary>
        [JsonIgnore]
        public bool motorOK { get; set; }

        /// <summary>
        /// Frequency setpoint in Hz.
        /// </summary>
        public double Act_FMC_sp_ms1_Hz { get; set; }
    }
}
