/*
 * Lets the user view and edit the EEPROM settings of a set of devices and write the edits back.
 * InitDevices reads each device into an EEPROMDeviceViewModel and keeps only those that have
 * settings. SaveSettings, bound to SaveCommand, walks those view models, writes a device whenever
 * one of its settings was changed by the user, reads the EEPROM back and repeats until the
 * read-back matches, then offers to reread everything. Progress and errors reach the view through
 * Message via DialogClear, DialogInfo and DialogError, and EEPROMSettingListEx supplies the lookup
 * and check used by the repeat loop.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Cascade.Model;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System.Windows.Input;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace Cascade.ViewModel
{
    public class SettingsViewModel : DialogViewModel
    {

        #region Members

        private ICommand _saveCommand;
        private ICommand _closeCommand;

        /// <summary>
        /// Holds one view model per device that read successfully and has at least one setting;
        /// InitDevices replaces it with a new collection on each call.
        /// </summary>
        private ObservableCollection<EEPROMDeviceViewModel> _allSettings;

        #endregion Members

        /// <summary>
        /// Pump volume for the flow meter's preconditioning; the CR module's PumpVol writes it.
        /// </summary>
        public int FlowMeterPreconditionVolume { get; set; }

        #region Commands
        public ICommand SaveCommand
        {
            get { return _saveCommand; }
            private set { _saveCommand = value; }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            set { _closeCommand = value; }
        }
        #endregion Commands

        #region Constructor
        public SettingsViewModel()
        {
            // Close comes from DialogViewModel; the command ignores its parameter.
            this.CloseCommand = new RelayCommand(obj => this.Close());
            this.SaveCommand = new RelayCommand(SaveSettings);
        }
        #endregion Constructor

        #region Properties

        public ObservableCollection<EEPROMDeviceViewModel> AllSettings
        {
            get { return _allSettings; }
            set { _allSettings = value; }
        }

        /// <summary>
        /// The program's logger, handed on to each device's settings.
        /// </summary>
        public DebugLogger Logger = DebugLogger.Logger;

        private string _message;

        /// <summary>
        /// Progress and error text of the current save, shown by the view.
        /// </summary>
        public string Message
        {
            get { return _message; }
            private set { _message = value; OnPropertyChanged(nameof(Message)); }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns the InitDevices task itself, so awaiting it tells the caller when every device
        /// has been read.
        /// </summary>
        public Task ConfigureDevices(List<DeviceBase> devices) => InitDevices(devices);

        public Cascade.Model.Coding.ModuleType ModuleType { get; set; }

        private void DialogClear() => Message = "";
        private void DialogInfo(string message) => Message = message;

        /// <summary>
        /// Unlike DialogInfo, the text also goes to ErrorLogger, so it is kept after the next
        /// DialogClear empties Message.
        /// </summary>
        private void DialogError(string message)
        {
            Message = message;
            ErrorLogger.LogError(message);
        }

        /// <summary>
        /// The result is read as soon as ShowDialog returns and wrapped in an already completed
        /// task; any answer other than Yes counts as no.
        /// </summary>
        private Task<bool> DialogConfirmation(string message)
        {
            var confirmation = new ConfirmationDialogViewModel { Message = message, ShowModal = true };
            ShowDialog(confirmation);
            return Task.FromResult(confirmation.Result == ConfirmationDialogResult.Yes);
        }

        private static string GetFriendlyName(DeviceBase device) => device.BaseDeviceName;

        /// <summary>
        /// Reads the EEPROM settings of all given devices
        /// </summary>
        public async Task InitDevices(List<DeviceBase> Configurables)
        {
            this.AllSettings = new ObservableCollection<EEPROMDeviceViewModel>();
            // Devices are read one after another, each awaited before the next starts; a device
            // whose ReadEEPROM returns false is left out without any message.
            var enumarator = Configurables.GetEnumerator();
            while (enumarator.MoveNext())
            {
                var device = enumarator.Current;
                var deviceViewModel = new EEPROMDeviceViewModel(device);
                deviceViewModel.Logger = this.Logger;
                if (await deviceViewModel.ReadEEPROM())
                {
                    // only devices with EEPROM settings are shown
                    if (deviceViewModel.AllSettings.Count() > 0)
                        this.AllSettings.Add(deviceViewModel);
                }
            }
        }

        /// <summary>
        /// Saves the changes. Saving is done for all IConfigurable e.g. Injectors and CRControlUnits
        /// </summary>
        private async void SaveSettings(object sender)
        {
            var success = false;

            this.DialogClear();

            // Only view models listed in AllSettings are saved, so devices that failed to read or
            // had no settings are never written.
            foreach (EEPROMDeviceViewModel configVM in this.AllSettings)
            {
                // traverse each IConfigurable
                foreach (var config in configVM.AllSettings.Where(cs => cs.SettingChangedByUser != null))
                {
                    int count = 0;
                    EEPROMSettingViewModel returnData = null;
                    // Shown before the first attempt for each changed setting; the text stays
                    // unchanged while the attempts repeat.
                    this.DialogInfo(String.Format(Properties.Resources.SaveDataInDevice, configVM.DeviceName, GetFriendlyName(configVM.DeviceInstance)));

                    while (true)
                    {
                        // The shown values of all the device's settings are parsed and written.
                        if (await configVM.SetSettingsToDevice() != true)
                        {
                            // The first failed write ends the whole save, so later devices are not
                            // written and no success message appears.
                            this.DialogError(string.Format(Properties.Resources.SaveSettingsFailed, configVM.DeviceName, GetFriendlyName(configVM.DeviceInstance)));
                            return;
                        }

                        //重新更新EEPROM中的数据，并且读取EEPROM，重新整理EEPROM的信息
                        await configVM.ReadEEPROM();

                        //***检查数据是否和保存的数据一致，多次试验，创建一个新的设置对象，用来将更改的设置，进行更改，然后看看，是否是这个EEPROM设置中的内容
                        if (count == 0)
                        {
                            // Taken only after the first read-back: the first setting still
                            // showing a user change, used to name it in the error after the last
                            // attempt; it can be null, hence the ?. below.
                            returnData = configVM.AllSettings.SettingOption(o => o.SettingChangedByUser != null);
                        }
                        // Check_2 passes when no setting of this device still carries a user
                        // change after the read-back.
                        var check_return = configVM.AllSettings.Where(o => o.SettingChangedByUser != null).ToList().Check_2();
                        if (check_return.Item1)
                        {
                            break;
                        }
                        // count runs from 0 to 10, so a device gets up to 11 writes and
                        // read-backs; if the check still fails when count is 10, the error is
                        // shown and the save stops.
                        if (count == 10)
                        {
                            this.DialogError(string.Format(Properties.Resources.TheDataCheckFailed, returnData?.Label));
                            return;
                        }
                        count++;
                    }
                }
            }

            success = true;

            this.DialogClear();

            // user hat save success
            if (success)
            {
                this.DialogInfo(Properties.Resources.SaveSuccessConfirmation);
                // Rereading happens only on Yes; otherwise the success text stays shown.
                if (await this.DialogConfirmation(Properties.Resources.SaveSuccessNeedRestart))
                {
                    this.DialogInfo(Properties.Resources.ReadingSettings);
                    //reinitialize settings for all configurables.
                    await this.InitDevices(this.AllSettings.Select(d => d.DeviceInstance).ToList());
                    this.DialogClear();
                }
            }
        }
        #endregion Methods
    }

    /// <summary>
    /// Helpers for lists of setting view models, used by the read-back check in SaveSettings.
    /// </summary>
    public static class EEPROMSettingListEx
    {
        /// <summary>
        /// The first setting matching the condition, or null.
        /// </summary>
        public static EEPROMSettingViewModel SettingOption(this IEnumerable<EEPROMSettingViewModel> settings, Func<EEPROMSettingViewModel, bool> condition)
            => settings.FirstOrDefault(condition);

        /// <summary>
        /// True when none of the given settings still differs from the value read back from the
        /// device; the second item counts those that do.
        /// </summary>
        public static Tuple<bool, int> Check_2(this List<EEPROMSettingViewModel> settings)
        {
            // Example: three settings of which one still has SettingChangedByUser set give (false,
            // 1); none set, or an empty list, give (true, 0).
            int differing = settings.Count(s => s.SettingChangedByUser != null);
            return Tuple.Create(differing == 0, differing);
        }
    }
}
