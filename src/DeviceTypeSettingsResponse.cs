/*
 * Response whose "type" member is read as a list of setting entries, each holding any named
 * values.
 */
using System.Collections.Generic;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Newtonsoft.Json;

internal sealed class DeviceTypeSettingsResponse : DeviceResponse
{
   [JsonProperty("type")]
   public List<EEPROMSetting> Settings { get; set; }
}
