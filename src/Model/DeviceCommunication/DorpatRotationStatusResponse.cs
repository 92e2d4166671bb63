using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014
    /// Software-Design Document_PC
    /// Response: DorpatRotationStatusComman (6.6.62)
    /// 
    /// ID: DorpatRotationStatus
    /// </summary>
    public class DorpatRotationStatusResponse : DeviceResponse
    {
        /// <summary>
        /// The set speed; LiveSpeed carries the currently measured value from the "live" key.
        /// </summary>
        [JsonProperty("speed")]
        public double Speed { get; set; }

        [JsonProperty("live")]
        public double LiveSpeed { get; set; }

        /// <summary>
        /// Angle is read as a double, exactly as the controller sends it.
        /// </summary>
        [JsonProperty("angle")]
        public double Angle { get; set; }

        /// <summary>
        /// The second angle the sensor reports.
        /// </summary>
        [JsonProperty("angle2")]
        public double FrictionCollection { get; set; }
    }
}
