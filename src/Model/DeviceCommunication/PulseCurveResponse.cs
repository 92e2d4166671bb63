/*
 * Receives a pulse curve reply: length, start gap and start time as integers, time and value
 * constants as doubles, and the curve samples.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014
    /// Software-Design Document_PC
    /// 
    /// Command: PulseCurveCommand (6.6.12.2)
    /// 
    /// ID: PulseCurve
    /// </summary>
    public class PulseCurveResponse : DeviceResponse
    {
        [JsonProperty("curve_length")]
        public int CurveLength { get; set; }

        [JsonProperty("start_gap")]
        public int StartGap { get; set; }

        [JsonProperty("time_start")]
        public int TimeStart { get; set; }

        [JsonProperty("time_constant")]
        public double TimeConstant { get; set; }

        [JsonProperty("value_constant")]
        public double ValueConstant { get; set; }

        /// <summary>
        /// No attribute, so it binds to the key curve; it stays null when the reply omits that key.
        /// </summary>
        public List<int> curve { get; set; }
    }
}
