/*
 * Adds a vacuum pump flag, read from JSON "vacuumPump", to the product status response.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    public class TriumphStatusResponse : ProductStatusResponse
    {
        [JsonProperty("vacuumPump")]
        public bool vacuumPump { get; set; }
    }
}
