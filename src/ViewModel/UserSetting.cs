/*
 * Wraps one setting kept in the registry under RegKey at the fixed RegLocation path. Setting
 * Enabled passes its text, "True" or "False", to Registry.set_value at once, and
 * LoadSettingValueFromRegistry reads the stored value back into _Value.
 */
using Cascade.Model;
using System;
using System.Threading.Tasks;

namespace Cascade.ViewModel
{
    public class UserSetting : ViewModel
    {

        public string RegKey;
        private SettingType Type;
        private bool _Enabled;
        private object _Value;
        private object OriginalValue;
        private string RegLocation = @"software\ixdalin\bhs";
        public bool Enabled
        {
            get => _Enabled;
            set
            {
                _Enabled = value;
                OnPropertyChanged(nameof(Enabled));
                // Runs after the change notification and its task is discarded. Because
                // AssignValueAsync has no await, the write finishes before the setter returns, and
                // any exception it throws lands in that discarded task instead of reaching the
                // caller.
                AssignValueAsync();
            }
        }
        public virtual object Value
        {
            get
            {
                return OriginalValue;
            }
            set
            {
                OriginalValue = value;
            }
        }
        public UserSetting(string key, SettingType type)
        {
            RegKey = key;
            Type = type;
        }
        public async Task LoadSettingValueFromRegistry()
        {
            Registry reg = null;
            try
            {
                reg = Registry.Instance;
                _Value = reg.get_value(RegKey, RegLocation);
            }
            finally
            {
                reg = null;
            }

        }
        async Task AssignValueAsync()
        {
            Registry reg = null;
            try
            {
                reg = Registry.Instance;
                reg.set_value(RegKey, Enabled.ToString(), RegLocation);
            }
            finally
            {
                reg = null;
            }

        }
    }
}
