/*
 * Picks the server settings out of the full settings list for an options dialog and exposes them
 * with OK and Cancel commands. The parameterless constructor loads all settings from
 * SettingsManager and hands them to the list constructor, which filters them. Both commands close
 * the dialog.
 */
using Cascade.Model.Settings;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


namespace Cascade.ViewModel
{
    public class SoftwareOptionsViewModel : DialogViewModel
    {

        public SoftwareOptionsViewModel()
            : this(SettingsManager.GetAllRegistrySettings())
        {
        }
        public SoftwareOptionsViewModel(List<SoftwareSetting> RegSettings)
        {
            // Get the setting values and put them in a list
            EditableOptions = new List<RegistrySetting>();
            // Each item is cast to RegistrySetting, so an item of another type makes the loop
            // throw.
            foreach (RegistrySetting reg in RegSettings)
            {
                // Kept items follow the input order, and a name that appears twice is added twice.
                if (reg.Name == SettingsCol.PdcaServer)
                    EditableOptions.Add(reg);
                if (reg.Name == SettingsCol.CcEsbServer)
                    EditableOptions.Add(reg);
                if (reg.Name == SettingsCol.CrEsbServer)
                    EditableOptions.Add(reg);
            }
            OkCommand = new RelayCommand(OK, null);
            CancelCommand = new RelayCommand(Cancel, null);

            Enable = true;
        }

        List<RegistrySetting> editableOptions;
        public List<RegistrySetting> EditableOptions { get { return editableOptions; } set { editableOptions = value; } }
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Whether the options can be edited.
        /// </summary>
        public bool Enable { get; set; }

        public ICommand CancelCommand { get; private set; }

        private void Cancel(object parameter)
        {
            this.Close();
        }

        private void OK(object parameter)
        {
            this.Close();
        }
    }
}
