using System.Globalization;
using System.Resources;

namespace Cascade.Model.Coding
{
    /// <summary>
    /// Accessor for Language.resx, the Bridelix coding messages: each property reads the string of
    /// its own name.
    /// </summary>
    public static class Language
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("Cascade.Model.Coding.Language", typeof(Language).Assembly)); }
        }

        public static CultureInfo Culture { get; set; }

        public static string ID_226 => ResourceManager.GetString("ID_226", Culture);
        public static string ID_232 => ResourceManager.GetString("ID_232", Culture);
        public static string ID_260 => ResourceManager.GetString("ID_260", Culture);
        public static string ID_281 => ResourceManager.GetString("ID_281", Culture);
        public static string ID_286 => ResourceManager.GetString("ID_286", Culture);
        public static string ID_385 => ResourceManager.GetString("ID_385", Culture);
    }
}
