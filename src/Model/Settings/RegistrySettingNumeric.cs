using System;

namespace Cascade.Model.Settings
{
    public class RegistrySettingNumeric : RegistrySetting
    {
        public double DefaultValue;
        public RegistrySettingNumeric(string label, int defaultValue) : base(label, label, SoftwareSettingType.NUMERIC, defaultValue) { DefaultValue = defaultValue; }
        public new double Value
        {
            get
            {
                if (SettingExists)
                {
                    object setting = reg.GetValue(Key);
                    if (setting == null) return DefaultValue;
                    // A DWORD written through the base class converts directly; the string written
                    // by this setter is parsed with the current culture, which is also the culture
                    // ToString uses below.
                    return Convert.ToDouble(setting);
                }
                else return DefaultValue;
            }
            set
            {
                internalValue = value;
                reg.SetValue(Key, value.ToString(), Microsoft.Win32.RegistryValueKind.String);
                OnSettingChanged();
            }
        }
    }
}
