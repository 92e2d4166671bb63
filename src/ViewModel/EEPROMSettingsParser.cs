using Cascade.Model;
using System;
using System.Globalization;
using System.Linq;

namespace Cascade.ViewModel
{
    public static class EEPROMSettingsParser
    {
        /// <summary>
        /// Turns the voltage setting last entered (callers move it to the end of the list), held
        /// as a decimal value with a label ending "(uC)", into the hexadecimal steps the device
        /// holds.
        /// </summary>
        public static void ParseVData(EEPROMDeviceViewModel device)
        {
            EEPROMSettingViewModel setting = device.Settings.LastOrDefault();
            if (setting != null && setting.Label.EndsWith("(uC)") && double.TryParse(Convert.ToString(setting.Value), out double value))
                setting.Value = UnitTranslator.MicrovoltsToHexStep(value);
        }
    }
}
