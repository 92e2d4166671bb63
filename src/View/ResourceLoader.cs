using System.Globalization;

namespace Cascade.View
{
    /// <summary>
    /// Points the string resources at the UI culture App chose, before the main window reads any
    /// caption.
    /// </summary>
    public static class ResourceLoader
    {
        public static void Initialize()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            Cascade.Resources.Strings.Culture = culture;
            Cascade.Properties.Resources.Culture = culture;
        }
    }
}
