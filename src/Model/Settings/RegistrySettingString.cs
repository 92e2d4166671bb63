/*
 * Narrows the base setting to plain strings and reads and writes a registry String value without
 * any type switch.
 */
using System;

namespace Cascade.Model.Settings
{
    public class RegistrySettingString : RegistrySetting
    {
        public RegistrySettingString(string label, string defaultValue) : base(label, label, SoftwareSettingType.STRING, defaultValue) { }
        public override object Value
        {
            get
            {
                object value;
                if (SettingExists)
                {
                    object setting = reg.GetValue(Key);
                    // The cast throws InvalidCastException when the stored value is not a string,
                    // for example a DWORD written under the same key by another setting.
                    value = (string)setting;
                }
                else value = defaultValue;
                return value;
            }
            set
            {
                internalValue = value;
                reg.SetValue(Key, (string)value, Microsoft.Win32.RegistryValueKind.String);
                OnSettingChanged();
            }
        }
    }
}
