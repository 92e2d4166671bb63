/*
 * Maps a device status reply of seven boolean flags and an actual frequency; the frequency has no
 * attribute, so Json.NET binds it by its property name.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014Software-Design Document_PC 6.6.5
    /// 
    /// 
    /// Response type: ProductStatus
    /// </summary>
    public class ProductStatusResponse : DeviceResponse
    {
        [JsonProperty("door")]
        public bool door { get; set; }

        [JsonProperty("hpPumpStatus")]
        public bool hpPumpStatus { get; set; }

        [JsonProperty("vacuumPump")]
        public bool vacuumPump { get; set; }

        [JsonProperty("oilSensor")]
        public bool oilSensor { get; set; }

        [JsonProperty("systemReadyStatus")]
        public bool systemReadyStatus { get; set; }

        /// <summary>
        /// These two flags only say whether an error code or error string exists; this reply does
        /// not carry the code or string.
        /// </summary>
        [JsonProperty("errorCodeAvailable")]
        public bool errorCodeAvailable { get; set; }

        [JsonProperty("errorStringAvailable")]
        public bool errorStringAvailable { get; set; }

        /// <summary>
        /// Actual frequency in Hz.
        /// </summary>
        public double Act_FMC_Hz { get; set; }
    }
}
