/*
 * Reads a device's settings list and values through its communicator, and writes them back in
 * batches. The Communicator setter wires timeout handlers so that communicator timeouts surface as
 * this device's CommunicationError event. ReadAvailableSettings rebuilds Settings from two
 * requests: one for the list of supported settings and one for their values. SaveSettings turns
 * each entry of Settings into a one-property JSON object and sends them in blocks of up to 24, one
 * awaited command per block. Communicator must be assigned before EnableQueryLogging or
 * ReadAvailableSettings are called.
 */
#pragma warning disable CS8618 // Non-null field must contain a non-null value when exiting constructor. Consider adding the 'required' modifier or declaring as nullable.
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Cascade.Model.DeviceCommunication;

namespace Cascade.Model
{
    /// <summary>
    /// Base Class of Devices
    /// Defines basic properties that all devices must have regardless of type
    /// </summary>
    public abstract class DeviceBase : ICrTestHost
    {
        private string _baseDeviceName;
        /// <summary>
        /// The abstract base name of this device (ie: "MCD 5012")
        /// </summary>
        public virtual string BaseDeviceName
        {
            get { return _baseDeviceName; }
            set { _baseDeviceName = value; }
        }

        /// <summary>
        /// Communication object for communicating with an instantiated device
        /// </summary>
        private DeviceCommunicator _deviceCommunicator;
        /// <summary>
        /// Assigning a communicator subscribes both timeout handlers to its event. Each handler is
        /// removed before it is added, so assigning the same communicator again does not subscribe
        /// it twice.
        /// </summary>
        public DeviceCommunicator Communicator
        {
            get { return _deviceCommunicator; }
            set
            {
                _deviceCommunicator = value;
                _deviceCommunicator.CommunicationTimeOut -= CoriFlowMeter_CommunicationTimeOut;
                _deviceCommunicator.CommunicationTimeOut += CoriFlowMeter_CommunicationTimeOut;
                _deviceCommunicator.CommunicationTimeOut -= K_CommunicationTimeOut;
                _deviceCommunicator.CommunicationTimeOut += K_CommunicationTimeOut;
            }
        }

        /// <summary>
        /// Logs this device's queries: the communicator gets the program's debug logger if it has
        /// none.
        /// </summary>
        public void EnableQueryLogging()
        {
            // An existing logger on the communicator is kept. The shared debug logger is only
            // assigned when none is set.
            if (_deviceCommunicator.Logger == null) _deviceCommunicator.Logger = DebugLogger.GetLogger();
        }

        /// <summary>
        /// Forwards a communicator timeout as CommunicationError, with this device as the sender
        /// and null event arguments.
        /// </summary>
        private void CoriFlowMeter_CommunicationTimeOut(object sender, System.EventArgs e)
        {
            this.FireCommunicationTimeoutEvent(null);
        }

        /// <summary>
        /// Raised when a command to the device got no reply in time
        /// </summary>
        public event System.EventHandler CommunicationError;

        /// <summary>
        /// The null-conditional invoke means a timeout with no subscribers raises nothing and
        /// throws nothing.
        /// </summary>
        private void FireCommunicationTimeoutEvent(System.EventArgs e) => CommunicationError?.Invoke(this, e);

        private async void K_CommunicationTimeOut(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Datacollection of settings that this device is capable of holding
        /// This collection can be updated as more settings are retrieved from the device
        /// </summary>
        private List<EEPROMSettingsModel> _settings;
        public List<EEPROMSettingsModel> Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        /// <summary>
        /// Reads the device and adds "supported" settings to "Settings" collection
        /// </summary>
        public async Task ReadAvailableSettings()
        {
            // Settings is replaced before any request is sent. If the list request returns null,
            // the collection is left empty rather than keeping earlier values.
            _settings = new List<EEPROMSettingsModel>();
            DeviceCommand readCmd = new DeviceCommand();
            readCmd.DeviceName = BaseDeviceName;
            readCmd.Command = "Get Settings";
            readCmd.Action = "Get Settings List";
            // The first request returns the supported settings. Each setting's name is taken as
            // the first key of its Data object.
            var readResponse = await this.Communicator.SendCommandWaitForResultAsync<RamSettingsResponse>(readCmd, 50);
            if (readResponse != null)
            {
                List<string> innerNames = new List<string>();
                foreach (var setting in readResponse.Settings)
                {
                    innerNames.Add(setting.Data.First().Key);
                }
                DeviceCommand cmd = new DeviceCommand();
                cmd.DeviceName = BaseDeviceName;
                cmd.Command = "Get Settings";
                cmd.Action = "Get Settings Value";
                // The value request is only sent once the list reply is non-null. If this reply is
                // null, Settings stays empty.
                var cmdResponse = await this.Communicator.SendCommandWaitForResultAsync<DeviceTypeSettingsResponse>(cmd, 50);
                if (cmdResponse != null)
                {
                    foreach (var setting in readResponse.Settings)
                    {
                        var model = new EEPROMSettingsModel();
                        // The model is added before its fields are filled. Because the list holds
                        // the same object, the name, type and value set below appear in Settings.
                        _settings.Add(model);
                        model.Name = setting.Data.First().Key;
                        // The type is chosen from the entry in the value reply whose first key
                        // equals this setting's name. For example, a matched value of "Cal Zero"
                        // gives INT, "Disc Max" gives UINT, and any string not listed gives
                        // STRING.
                        var match = cmdResponse.Settings.Find(x => x.Data.First().Key == model.Name);
                        var value = (string)match.Data.First().Value;
                        switch (value)
                        {
                            case "Cal Offset":
                            case "Cal Coef_1":
                            case "Cal Coef_2":
                            case "Cal Coef_3":
                            case "Cal Zero":
                            case "Cal Full":
                            {
                                model.Type = EEPROMSettingTypes.INT;
                                break;
                            }
                            case "Cal Offset Flow":
                            {
                                model.Type = EEPROMSettingTypes.DOUBLE;
                                break;
                            }
                            case "Disc Max":
                            {
                                model.Type = EEPROMSettingTypes.UINT;
                                break;
                            }
                            default:
                            {
                                model.Type = EEPROMSettingTypes.STRING;
                                break;
                            }
                        }
                        // The stored value comes from the list reply's entry, not from the matched
                        // entry used to pick the type.
                        model.Value = setting.Data.First().Value;
                    }
                }
            }
        }

        /// <summary>
        /// Iterates over current Settings Collection, and sends WRITE commands to device
        /// </summary>
        public async Task SaveSettings()
        {
            // Without settings or a communicator the method returns silently, sending and logging
            // nothing.
            if (Settings == null)
            {
                return;
            }
            if (Communicator == null)
            {
                return;
            }
            DebugLogger DeviceDebugLog = DebugLogger.GetLogger();
            ConfigSettingsCommand cmd = new ConfigSettingsCommand();
            cmd.DeviceName = BaseDeviceName;
            cmd.Command = "Set Settings";
            List<EEPROMSetting> WrittenSettings = new List<EEPROMSetting>();
            // Each model becomes one JObject holding a single name-to-value pair, kept in the same
            // order as Settings.
            foreach (var model in Settings)
            {
                var setting = new EEPROMSetting();
                setting.Data = new JObject();
                setting.Data.Add(model.Name, model.Value);
                WrittenSettings.Add(setting);
            }
            int SettingIndex = 0;
            // The inner loop always advances SettingIndex by 24, even past the end, so the last
            // block can be short. For example, 50 settings give blocks of 24, 24 and 2, and the
            // loop ends at index 72.
            while (SettingIndex < WrittenSettings.Count())
            {
                List<EEPROMSetting> block = new List<EEPROMSetting>();
                for (int i = 0; i < 24; i++)
                {
                    if (SettingIndex < WrittenSettings.Count())
                    {
                        DeviceDebugLog.Log(WrittenSettings[SettingIndex].Data.First().Key);
                        block.Add(WrittenSettings[SettingIndex]);
                    }
                    SettingIndex++;
                }
                // The same command object is reused for every block. Only its Settings list is
                // swapped, so DeviceName and Command carry over.
                cmd.Settings = block;
                // Each block is awaited before the next is built, so blocks go out in order one at
                // a time. A null reply is logged and does not stop later blocks.
                var cmdResponse = await this.Communicator.SendCommandWaitForResultAsync<DeviceResponse>(cmd, 50);
                if (cmdResponse == null)
                {
                    DeviceDebugLog.Log(string.Format("Command {0} Failed", cmd.ToString()));
                }
                else
                {
                    // A reply of exactly "error" is not logged. Any other reply text is written to
                    // the debug log.
                    if (cmdResponse.Response != "error")
                    {
                        DeviceDebugLog.Log(string.Format("Command reported {0}", cmdResponse.Response));
                    }
                }
            }
        }
    }
}
