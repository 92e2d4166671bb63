/*
 * Sends a speed under the key speed, rounded to one decimal place.
 */
using Cascade.Model;
using Newtonsoft.Json;
using System;

/// <summary>
/// DC0002.006.00014Software-Design Document_PC 6.6.17.30
/// 
/// 
/// Response type: FlowMeterStableMeasurement
/// </summary>
internal sealed class SpeedCommand : DeviceCommand
{
    double targetFlowRate = 0;
    [JsonProperty("speed", Order = 10)]
    public double Speed
    {
        // Math.Round defaults to rounding halves to even: 2.25 reads as 2.2, 2.75 as 2.8; the
        // field keeps full precision.
        get { return Math.Round(targetFlowRate, 1); }
        set { targetFlowRate = value; }
    }
}
