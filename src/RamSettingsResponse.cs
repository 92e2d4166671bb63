/*
 * Response whose "ram" member is read as a list of setting entries holding any named values.
 */
using System.Collections.Generic;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Newtonsoft.Json;

internal sealed class RamSettingsResponse : DeviceResponse
{
   [JsonProperty("ram")]
   public List<EEPROMSetting> Settings { get; set; }
}
