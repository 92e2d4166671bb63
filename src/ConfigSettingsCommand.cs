/*
 * Command that sends a list of setting entries under "config"; Order 1000 places that member after
 * members with a lower order.
 */
using System.Collections.Generic;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Newtonsoft.Json;

internal sealed class ConfigSettingsCommand : DeviceCommand
{
   [JsonProperty("config", Order = 1000)]
   public List<EEPROMSetting> Settings { get; set; }
}
