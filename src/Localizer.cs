using Cascade.Resources;

namespace Cascade
{
    /// <summary>
    /// Text of a key in the program's strings; a key without an entry is shown as itself.
    /// </summary>
    public static class Localizer
    {
        public static string GetLocalized(string key) => Strings.ResourceManager.GetString(key, Strings.Culture) ?? key;
    }
}
