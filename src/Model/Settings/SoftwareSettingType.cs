/*
 * The value kinds a software setting can have: numeric, boolean or string.
 */
namespace Cascade.Model.Settings
{
    public enum SoftwareSettingType
    {
        NUMERIC,
        BOOLEAN,
        STRING
    }
}
