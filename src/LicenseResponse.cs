/*
 * Receives a device reply with a code string, whose JSON key contains a space, and a list of
 * licenses.
 */
using Cascade.Model;
using Cascade.Model.Licenses;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// DC0002.006.00014Software-Design Document_PC 6.6.5
/// 
/// 
/// Response type: LicenseInfo
/// </summary>
internal sealed class LicenseResponse : DeviceResponse
{
    [JsonProperty("unique code")]
    public string UniqueCode;

    [JsonProperty("license")]
    public List<License> Licenses { get; set; }
}
