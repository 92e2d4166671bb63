/*
 * Carries a single flag to the device; Json.NET writes it under the key door_closed_detection
 * through a property backed by a private field.
 */
using Cascade.Model;
using Newtonsoft.Json;

/// <summary>
/// DC0002.006.00014Software-Design Document_PC 6.6.55
/// 
/// 
/// Response type: DoorClosedDetectionDevelopment
/// </summary>
internal sealed class DoorClosedDetectionCommand : DeviceCommand
{
    private bool doorClosedDetection;

    [JsonProperty("door_closed_detection")]
    public bool DoorClosedDetection
    {
        get { return doorClosedDetection; }
        set { doorClosedDetection = value; }
    }
}
