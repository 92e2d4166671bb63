/*
 * Keeps each setting as a named value under Cascade\Settings in the current user's registry hive
 * and converts between the registry data and the setting's declared type. Every read goes to the
 * registry and falls back to the default when no value exists. Every write stores internalValue,
 * then writes the registry, then calls OnSettingChanged.
 */
using System;

namespace Cascade.Model.Settings
{
    public class RegistrySetting : SoftwareSetting
    {
        protected Microsoft.Win32.RegistryKey reg;
        public string Key;
        public RegistrySetting(string label, SoftwareSettingType type, object defaultValue) : this(label, label, type, defaultValue) { }
        public RegistrySetting(string key, string label, SoftwareSettingType type, object defaultValue) : base(label, type, defaultValue)
        {
            // CreateSubKey opens the subkey and creates it if it is absent, so all instances share
            // one location; two settings with the same key read and write the same value.
            reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Cascade\\Settings");
            Key = key;
        }
        public override object Value
        {
            get
            {
                object value;
                if (SettingExists)
                {
                    object setting = reg.GetValue(Key);
                    switch (Type)
                    {
                        case SoftwareSettingType.NUMERIC:
                            value = setting;
                            break;
                        case SoftwareSettingType.BOOLEAN:
                            // A stored DWORD of 1 reads as true and any other integer as false; a
                            // value that is not a boxed int, such as a string, makes the cast
                            // throw and reads as true.
                            try { value = (int)setting == 1 ? true : false; } catch (InvalidCastException) { value = true; }
                            break;
                        case SoftwareSettingType.STRING:
                        default:
                            value = (string)setting;
                            break;
                    }
                }
                else value = defaultValue;
                return value;
            }
            set
            {
                internalValue = value;
                switch (Type)
                {
                    case SoftwareSettingType.NUMERIC:
                        reg.SetValue(Key, value, Microsoft.Win32.RegistryValueKind.DWord);
                        break;
                    case SoftwareSettingType.BOOLEAN:
                        // Booleans are stored as DWORD 1 or 0, the form the getter above expects.
                        reg.SetValue(Key, (bool)value ? 1 : 0, Microsoft.Win32.RegistryValueKind.DWord);
                        break;
                    case SoftwareSettingType.STRING:
                    default:
                        reg.SetValue(Key, (string)value, Microsoft.Win32.RegistryValueKind.String);
                        break;
                }
                OnSettingChanged();
            }
        }
        /// <summary>
        /// GetValue returns null for an absent name, so this stays false until a value is written.
        /// </summary>
        public override bool SettingExists => reg.GetValue(Key) == null ? false : true;
    }
}
