using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Ids and command names of the requests the pollers send.
    /// </summary>
    public static class DevicePollingIDs
    {
        public const int PressurePollingID = 0;
        public const string PressurePollingName = "pressure";
    }

    /// <summary>
    /// Rail pressure reply to the pressure poller's request.
    /// </summary>
    public class PressureResponse : DeviceResponse
    {
        [JsonProperty("pressure")]
        public int CurrentPressure { get; set; }

        [JsonProperty("target_pressure")]
        public int TargetPressure { get; set; }
    }
}
