/*
 * Holds user settings as UserSetting objects, here one boolean setting, and lets derived classes
 * raise PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Cascade.ViewModel
{
    public class UserSettings
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public UserSetting AutomaticTest { get; set; } = new UserSetting("51", SettingType.BooleanSetting);

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a property setter can call this
        /// with no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The local copy keeps a handler removed after the null check from causing a null
            // call.
            var handler = PropertyChanged;
            if (handler == null)
                return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class IntSetting
    {
    }
}
