/*
 * Command sending a string list under "type", the member DeviceTypeSettingsResponse reads.
 */
using System.Collections.Generic;
using Cascade.Model;
using Newtonsoft.Json;

internal sealed class StringSettingsCommand : DeviceCommand
{
   [JsonProperty("type")]
   public List<string> Settings { get; set; }
}
