/*
 * Receives a response buffer reply: a declared curve length and the list of integer samples.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014Software-Design Document_PC 6.6.13.3
    /// 
    /// 
    /// Response type: ResponseBuffer
    /// </summary>
    public class ResponseBufferResponse : DeviceResponse
    {
        [JsonProperty("curve_length")]
        public int CurveLength { get; set; }

        /// <summary>
        /// Bound by its own name; null if the reply has no curve key.
        /// </summary>
        public List<int> curve { get; set; }
    }
}
