/*
 * Deserializes a device response whose JSON "strings" array becomes a list of text lines.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Cascade.Model.DeviceCommunication
{
    public class TriumphListStringResponse : DeviceResponse
    {
        [JsonProperty("strings")]
        public List<string> strings { get; set; }
    }
}
