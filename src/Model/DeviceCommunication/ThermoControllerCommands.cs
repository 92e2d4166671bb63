using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Set-up requests the thermo controller is sent once (ThermoController.InitializeAsync); each
    /// names the thermo controller and its own command.
    /// </summary>
    public class ThermoControllerCommand : DeviceCommand
    {
        public ThermoControllerCommand(string command)
        {
            DeviceName = ThermoController.DeviceName;
            Command = command;
        }
    }

    public class InterfaceVersionCommand : ThermoControllerCommand { public InterfaceVersionCommand() : base("InterfaceVersion") { } }

    public class ProductTypeCommand : ThermoControllerCommand { public ProductTypeCommand() : base("ProductType") { } }

    public class ProductNameCommand : ThermoControllerCommand { public ProductNameCommand() : base("ProductName") { } }

    public class DeviceStateListCommand : ThermoControllerCommand { public DeviceStateListCommand() : base("DeviceStateList") { } }

    public class TransducerDataListStringCommand : ThermoControllerCommand { public TransducerDataListStringCommand() : base("TransducerDataListString") { } }

    public class TransducerSettingsListStringCommand : ThermoControllerCommand { public TransducerSettingsListStringCommand() : base("TransducerSettingsListString") { } }

    /// <summary>
    /// Configures one transducer channel, the first unless given.
    /// </summary>
    public class ConfigureTransducerCommand : ThermoControllerCommand
    {
        public ConfigureTransducerCommand(int channel = 1) : base("ConfigureTransducer") { Channel = channel; }

        [JsonProperty("channel")]
        public int Channel { get; set; }
    }

    public class IOConfigurationCommand : ThermoControllerCommand
    {
        public IOConfigurationCommand(int mode) : base("IOConfiguration") { Mode = mode; }

        [JsonProperty("mode")]
        public int Mode { get; set; }
    }

    public class DeviceStateListResponse : DeviceResponse
    {
    }

    public static class DeviceResponseLog
    {
        /// <summary>
        /// Writes the reply to a set-up request to the log; a missing reply is logged as such.
        /// </summary>
        public static void LogResponse(this DeviceResponse response, string request)
        {
            ErrorLogger.Log(request + ": " + (response == null ? "no reply" : response.Json));
        }
    }
}
