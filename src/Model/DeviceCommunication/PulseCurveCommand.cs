/*
 * Builds a pulse curve request: the constructor fixes the command name, and callers set injector,
 * coil, averaging and a start and stop time, each under its own key.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014
    /// Software-Design Document_PC
    /// 
    /// Response: PulseCurve (6.6.12.3)
    /// ID: PulseCurve_REQ
    /// </summary>
    public class PulseCurveCommand : DeviceCommand
    {
        public PulseCurveCommand()
        {
            // Set here so every instance carries PulseCurve without the caller naming it.
            Command = "PulseCurve";
        }

        [JsonProperty("injector_number")]
        public int InjectorNumberToPoll { get; set; }

        [JsonProperty("coil_no")]
        public int CoilNumber { get; set; }

        [JsonProperty("averaged")]
        public bool Averaged { get; set; }

        [JsonProperty("start_time")]
        public int StartTime { get; set; }

        [JsonProperty("stop_time")]
        public int StopTime { get; set; }
    }
}
