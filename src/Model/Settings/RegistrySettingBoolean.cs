/*
 * Keeps a true/false setting in the registry as a DWORD of 1 or 0 and returns the default when no
 * stored value exists.
 */
using Microsoft.Win32;

namespace Cascade.Model.Settings
{
    public class RegistrySettingBoolean : RegistrySetting
    {
        public RegistrySettingBoolean(string label, bool defaultValue)
            : base(label, label, SoftwareSettingType.BOOLEAN, defaultValue)
        {
        }

        public override object Value
        {
            get
            {
                // Reads true only when the stored number equals 1, so any other stored number
                // reads as false.
                return SettingExists
                    ? (((int)reg.GetValue(Key) == 1) ? true : false)
                    : defaultValue;
            }
            set
            {
                internalValue = value;
                // The in-memory copy is updated before the write, and the change event fires only
                // after the registry write returns.
                reg.SetValue(Key, ((bool)value) ? 1 : 0, RegistryValueKind.DWord);
                OnSettingChanged();
            }
        }
    }
}
