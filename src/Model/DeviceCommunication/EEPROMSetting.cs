using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cascade.Model.DeviceCommunication
{
   /// <summary>
   /// Every JSON member of a setting object lands in Data under its own name, so one entry
   /// can carry any number of named values of any JSON type.
   /// </summary>
   public class EEPROMSetting
   {
      [JsonExtensionData]
      public IDictionary<string, JToken> Data { get; set; }
   }

   /// <summary>
   /// Same shape as EEPROMSetting, but deserialization fails if any member value cannot be read as
   /// an int.
   /// </summary>
   public class EEPROMSettingInt
   {
      [JsonExtensionData]
      public Dictionary<string, int> KeyValuePair { get; set; }
   }

   public class EEPROMSettingFloat
   {
      [JsonExtensionData]
      public Dictionary<string, double> KeyValuePair { get; set; }
   }
}
