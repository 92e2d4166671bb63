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
    /// <summary>
    /// Dialog model that lists the devices with stored EEPROM settings and writes the ones the user
    /// changed back to each device, then checks them by reading them again.
    /// </summary>
    public class SettingsViewModel : DialogViewModel
    {

        #region Members

        private ICommand _saveCommand;
        private ICommand _closeCommand;

        private ObservableCollection<EEPROMDeviceViewModel> _allSettings;

        #endregion Members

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

        #endregion Properties

        #region Methods
        /// <summary>
        /// Reads the EEPROM settings of all given devices
        /// </summary>
        public async Task InitDevices(List<DeviceBase> Configurables)
        {
            // A new collection replaces the old one on every call, so a re-read after saving
            // starts from an empty list.
            this.AllSettings = new ObservableCollection<EEPROMDeviceViewModel>();
            var enumarator = Configurables.GetEnumerator();
            while (enumarator.MoveNext())
            {
                var device = enumarator.Current;
                var deviceViewModel = new EEPROMDeviceViewModel(device);
                deviceViewModel.Logger = this.Logger;
                // A device is left out when the read fails, and also when it reads fine but has no
                // settings.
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
            // Nothing in this method sets this to false, and every failure path returns before it
            // is set to true.
            var success = false;

            // Clears earlier messages so that only the progress of this save is shown.
            this.dialogProvider.DialogClear();

            foreach (EEPROMDeviceViewModel configVM in this.AllSettings)
            {
                // traverse each IConfigurable
                foreach (var config in configVM.AllSettings.Where(cs => cs.SettingChangedByUser != null))
                {
                    // The number of changed bytes filled in for this setting's address, passed to
                    // the write below.
                    var fill_cnt = 0;
                    int count = 0;
                    EEPROMSettingViewModel returnData = null;
                    this.dialogProvider.DialogInfo(String.Format(Properties.Resources.SaveDataInDevice, configVM.EEPPath.SubPath, GetFriendlyName(configVM.Device)));

                    //更新界面控件的值到字典中总表
                    configVM.Device.ChangeGroupShowDataToRecSaveData(config.EepAddress);  //控件保存字典数据的数据保存起来用来保存数据用
                    //更新的数据填充到填充的数组中用来保存数据用
                    fill_cnt = configVM.Device.FillChangedEepromSettingsSaveData(config.EepAddress);
                    // The loop writes, reads back and checks; it makes up to eleven attempts
                    // (count 0 to 10) before it reports a check failure.
                    while (true)
                    {
                        //变化的数据保存到EEPROM中
                        if (await configVM.Device.WriteEEPROM((int)(config.EepAddress & ~255), fill_cnt) != true)
                        {
                            this.dialogProvider.DialogError(string.Format(Properties.Resources.SaveSettingsFailed, configVM.EEPPath.SubPath, GetFriendlyName(configVM.Device)));
                            // A failed write stops the whole save, so settings of later devices
                            // are not written.
                            return;
                        }

                        //重新更新EEPROM中的数据，并且读取EEPROM，重新整理EEPROM的信息
                        await configVM.Device.ReadEEPROM();

                        //***检查数据是否和保存的数据一致，多次试验，创建一个新的设置对象，用来将更改的设置，进行更改，然后看看，是否是这个EEPROM设置中的内容
                        if (count == 0)
                        {
                            // Captured only on the first pass so the error message can name the
                            // setting path.
                            returnData = configVM.AllSettings.SettingOption(o => o.SettingChangedByUser != null);
                        }
                        var check_return = configVM.AllSettings.Where(o => o.SettingChangedByUser != null).ToList().Check_2();
                        if (check_return.Item1)
                        {
                            break;
                        }
                        if (count == 10)
                        {
                            // returnData can be null when no changed setting is found, so the
                            // message then gets a null path.
                            this.dialogProvider.DialogError(string.Format(Properties.Resources.TheDataCheckFailed, returnData?.Path.Value));
                            return;
                        }
                        count++;
                    }
                }
            }

            success = true;

            this.dialogProvider.DialogClear();

            // user hat save success
            if (success)
            {
                this.dialogProvider.DialogInfo(Properties.Resources.SaveSuccessConfirmation);
                // Devices are read again only when the user confirms; otherwise the list keeps the
                // values from before the save.
                if (await this.dialogProvider.DialogConfirmation(Properties.Resources.SaveSuccessNeedRestart))
                {
                    this.dialogProvider.DialogInfo(Properties.Resources.ReadingSettings);
                    //reinitialize settings for all configurables.
                    await this.InitDevices(this.deviceProvider.Devices.ToList());
                    this.dialogProvider.DialogClear();
                }
            }
        }
        #endregion Methods
    }
}
