/*
 * Stores a DateTime setting as an ISO 8601 round-trip string (format "o"), so both the value and
 * its DateTimeKind survive a write followed by a read.
 */
using System;

namespace Cascade.Model.Settings
{
    public class RegistrySettingDate : RegistrySetting
    {
        public DateTime DefaultValue;
        public RegistrySettingDate(string label, DateTime defaultValue) : base(label, label, SoftwareSettingType.STRING, defaultValue) { DefaultValue = defaultValue; }
        public new DateTime Value
        {
            get
            {
                if (SettingExists)
                {
                    object setting = reg.GetValue(Key);
                    if (setting == null) return DefaultValue;
                    // RoundtripKind restores the Kind that ToString("o") wrote; a stored string in
                    // any other format throws FormatException.
                    return DateTime.ParseExact(Convert.ToString(setting), "o", null, System.Globalization.DateTimeStyles.RoundtripKind);
                }
                else return DefaultValue;
            }
            set
            {
                internalValue = value;
                reg.SetValue(Key, value.ToString("o"), Microsoft.Win32.RegistryValueKind.String);
                OnSettingChanged();
            }
        }
    }
}
