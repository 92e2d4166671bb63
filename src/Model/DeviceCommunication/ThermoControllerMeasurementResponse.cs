/*
 * Thermo controller measurement reply: Json.NET fills Unit from the "unit" key and Transducers
 * from the "transducers" key.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    public class ThermoControllerMeasurementResponse : DeviceResponse
    {
        [JsonProperty("unit")]
        public int Unit { get; set; }
        [JsonProperty("transducers")]
        public System.Collections.Generic.List<Transducer> Transducers { get; set; }

        public ThermoControllerMeasurementResponse()
        {
        }
    }
}
