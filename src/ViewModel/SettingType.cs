/*
 * The four value kinds a setting can hold: boolean, int, float and string.
 */
namespace Cascade.ViewModel
{
    public enum SettingType
    {
        BooleanSetting,
        IntSetting,
        FloatSetting,
        StringSetting
    }
}
