using System.Globalization;
using System.Resources;

namespace Cascade.Properties
{
    /// <summary>
    /// The resource manager behind the Resources designer parts (Properties/Resources.resx).
    /// </summary>
    public partial class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("Cascade.Properties.Resources", typeof(Resources).Assembly)); }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
    }

    /// <summary>Hands the designer parts the resource manager of Resources.</summary>
    internal static class ResourceManagerProvider
    {
        internal static ResourceManager GetResourceManager() => Resources.ResourceManager;
    }

    /// <summary>Reads one string of a resource manager in a culture.</summary>
    internal static class ResourceStringLookup
    {
        internal static string GetString(ResourceManager manager, string name, CultureInfo culture) => manager.GetString(name, culture);
    }
}
