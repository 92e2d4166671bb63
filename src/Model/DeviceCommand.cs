using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Cascade.Model
{
    /// <summary>
    /// DeviceCommand used in the DU project to send a CAN message over PipeVoice.
    /// </summary>
    public class DeviceCommand
    {
        /// <summary>
        /// Shared by all instances and built once in the static constructor.
        /// </summary>
        private static readonly JsonSerializerSettings serializerSettings;

        private int id;
        private string deviceName;
        private string command;
        private string action;
        private string parameter;

        /// <summary>
        /// Initialize the JSON-serializer settings
        /// </summary>
        static DeviceCommand()
        {
            var jsonSettings = new JsonSerializerSettings();
            // Null properties are left out of the JSON, so an unset parameter, device name or
            // action is not sent at all.
            jsonSettings.NullValueHandling = NullValueHandling.Ignore;
            serializerSettings = jsonSettings;
        }

        /// <summary>
        /// Id not in use - always set to 0.
        /// </summary>
        [JsonProperty("id", Order = 3)]
        public int Id
        {
            get => id;
            set => id = value;
        }

        /// <summary>
        /// Name of the device - sent to device over PipeVoice. Named according to device in PipeVoice.
        /// </summary>
        [JsonProperty("device", Order = 1)]
        public string DeviceName
        {
            get => deviceName;
            set => deviceName = value;
        }

        /// <summary>
        /// Name of the command - sent to device over PipeVoice. Named according to command in PipeVoice.
        /// </summary>
        [JsonProperty("command", Order = 2)]
        public string Command
        {
            get => command;
            set => command = value;
        }

        /// <summary>
        /// Name of the action - sent to device over PipeVoice. Named according to action in PipeVoice.
        /// </summary>
        [JsonProperty("action", Order = 3)]
        public string Action
        {
            get => action;
            set => action = value;
        }

        /// <summary>
        /// Sent to device over PipeVoice. Named according to parameter in PipeVoice. Optional.
        /// </summary>
        [JsonProperty("parameter")]
        public string Parameter
        {
            get => parameter;
            set => parameter = value;
        }

        private string responseStringExpected;

        /// <summary>
        /// The "response" key of the reply that answers this command; the command name unless set.
        /// </summary>
        [JsonIgnore]
        public string ResponseStringExpected
        {
            get => responseStringExpected ?? command;
            set => responseStringExpected = value;
        }

        /// <summary>
        /// Starts a numbered command: clears what an earlier use of this object wrote.
        /// </summary>
        public void Initialize()
        {
            command = null;
            action = null;
            parameter = null;
        }

        /// <summary>
        /// Writes the command number as the command name.
        /// </summary>
        public void WriteUnsignedShort(ushort value) => command = value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Writes a value as the parameter.
        /// </summary>
        public void WriteFloat(double value) => parameter = value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Get the JSON-formated string with this DeviceCommand.
        /// </summary>
        public static class Enums
        {
            /// <summary>
            /// The tester's injector channels, named in channel order.
            /// </summary>
            public enum InjectorNumber { One, Two, Three, Four }
        }

        public string GetJson()
        {
            // An id of 0 is still written because only nulls are ignored.
            return JsonConvert.SerializeObject(this, serializerSettings);
        }
    }
}
