/*
 * Wraps one DeviceBase so its stored settings can be shown and edited. ReadEEPROM asks the device
 * to load its settings and merges them by name into AllSettings and Settings. SetSettingsToDevice
 * does the reverse: it converts each entry in Settings to its declared type, replaces the device's
 * Settings list and asks the device to save. Both methods use DeviceInstance, which is set only
 * when the constructor receives a non-null device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model;

namespace Cascade.ViewModel
{
    public class EEPROMDeviceViewModel : ViewModel
    {
        private ObservableCollection<EEPROMSettingViewModel> allSettings;
        private ObservableCollection<EEPROMSettingViewModel> settings;
        private ObservableCollection<EEPROMSettingViewModel> oldSettings;
        private string deviceName;
        public DeviceBase DeviceInstance;
        private bool savedToEprom = false;

        public ObservableCollection<EEPROMSettingViewModel> AllSettings
        {
            get => allSettings;
            set => allSettings = value;
        }

        public ObservableCollection<EEPROMSettingViewModel> Settings
        {
            get => settings;
            set => settings = value;
        }

        public ObservableCollection<EEPROMSettingViewModel> OldSettings
        {
            get => oldSettings;
            set => oldSettings = value;
        }

        public string DeviceName
        {
            get => deviceName;
            set => deviceName = value;
        }

        public string VisibleDeviceName => DeviceName;

        public EEPROMDeviceViewModel(DeviceBase dev)
        {
            // With a null device the constructor returns before creating the collections, so they
            // and DeviceInstance all stay null.
            if (dev == null)
                return;
            AllSettings = new ObservableCollection<EEPROMSettingViewModel>();
            Settings = new ObservableCollection<EEPROMSettingViewModel>();
            OldSettings = new ObservableCollection<EEPROMSettingViewModel>();
            DeviceInstance = dev;
            DeviceName = dev.BaseDeviceName;
        }

        public DebugLogger Logger;

        /// <summary>
        /// Reads the device's settings. The first read fills the lists; a later read only updates
        /// the value each setting holds on the device, so what the user entered stays shown.
        /// </summary>
        public async Task<bool> ReadEEPROM()
        {
            try
            {
                await DeviceInstance.ReadAvailableSettings();
            }
            catch (Exception ex)
            {
                // The log line is written only if a Logger has been assigned. The method returns
                // false either way and leaves the lists as they were.
                Logger?.Log(DeviceName + ": " + ex.Message);
                return false;
            }
            foreach (EEPROMSettingsModel model in DeviceInstance.Settings)
            {
                // Entries are matched by Label against the model's Name. A repeated name in the
                // device list therefore updates the same entry rather than adding a second one.
                EEPROMSettingViewModel setting = AllSettings.FirstOrDefault(s => s.Label == model.Name);
                if (setting == null)
                {
                    // Value is seeded from the device only when the entry is new. The cast
                    // requires model.Value to be a string or null.
                    setting = new EEPROMSettingViewModel { Label = model.Name, Type = model.Type, Value = (string)model.Value };
                    AllSettings.Add(setting);
                    Settings.Add(setting);
                }
                // ReadValue is refreshed on every read, including the first.
                setting.ReadValue = (string)model.Value;
            }
            return true;
        }

        public async Task<bool> SetSettingsToDevice()
        {
            List<EEPROMSettingsModel> setting = new List<EEPROMSettingsModel>();
            foreach (EEPROMSettingViewModel eepromSettingViewModel in this.Settings)
            {
                EEPROMSettingViewModel s = eepromSettingViewModel;
                object obj = null;
                try
                {
                    EEPROMSettingTypes type = s.Type;
                    switch (type)
                    {
                        case EEPROMSettingTypes.UINT:
                        case EEPROMSettingTypes.INT:
                            // Both UINT and INT parse to long with invariant culture. For example,
                            // "42" gives 42L, while "4.2" throws FormatException.
                            obj = long.Parse(Convert.ToString(s.Value), CultureInfo.InvariantCulture);
                            break;
                        case EEPROMSettingTypes.DOUBLE:
                            obj = double.Parse(Convert.ToString(s.Value), CultureInfo.InvariantCulture);
                            break;
                        case EEPROMSettingTypes.BOOL:
                            // Only text that reads as true or false is accepted, in any letter
                            // case. For example, "1" throws FormatException.
                            obj = bool.Parse(Convert.ToString(s.Value));
                            break;
                        case EEPROMSettingTypes.STRING:
                            obj = Convert.ToString(s.Value);
                            break;
                    }
                    EEPROMSettingsModel eepromSettingsModel = new EEPROMSettingsModel();
                    eepromSettingsModel.Name = s.Label;
                    // A type not handled by the switch leaves obj null, and the stored value then
                    // becomes an empty string.
                    eepromSettingsModel.Value = Convert.ToString(obj, CultureInfo.InvariantCulture);
                    eepromSettingsModel.Type = s.Type;
                    setting.Add(eepromSettingsModel);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    // A value that is malformed or out of range for its type makes the whole
                    // save return false.
                    return false;
                }
            }

            // The device's list is replaced only after every entry has converted, so a bad value
            // leaves it unchanged.
            DeviceInstance.Settings = setting;
            // Exceptions from SaveSettings are not caught here and reach the caller.
            await DeviceInstance.SaveSettings();

            return true;
        }
    }
}
