using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Calibration status of the root device, for both stages.
    /// </summary>
    public class RootCalibrationStatusResponse : DeviceResponse
    {
        [JsonProperty("state")]
        public CalibrationStatus State { get; set; }

        [JsonProperty("state2")]
        public CalibrationStatus State2 { get; set; }
    }

    /// <summary>
    /// Build date and time of the device firmware.
    /// </summary>
    public class RootFirmwareDateResponse : DeviceResponse
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("time")]
        public string Time { get; set; }
    }
}
