/*
 * Command for a single thermo controller measurement: Json.NET writes Unit as "unit", and the
 * constructor fills DeviceName and Command from StringTable.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    public class ThermoControllerSingleMeasurementCommand : DeviceCommand
    {
        [JsonProperty("unit")]
        public int Unit { get; set; }

        public ThermoControllerSingleMeasurementCommand()
        {
            // Every construction addresses the thermo controller's measurement.
            DeviceName = StringTable.GetString(12254);
            Command = StringTable.GetString(12257);
        }
    }
}
