using System.Globalization;
using System.Resources;

namespace Cascade.Resources
{
    /// <summary>
    /// Accessor for EngStrings.resx, the English texts and database names the maker families use:
    /// each property reads the string of its own name.
    /// </summary>
    public static class EngStrings
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("Cascade.Resources.EngStrings", typeof(EngStrings).Assembly)); }
        }

        public static CultureInfo Culture { get; set; }

        public static string SiemensVdoInfo => ResourceManager.GetString("SiemensVdoInfo", Culture);
        public static string CrTestPlanImportBosch_Cr_4 => ResourceManager.GetString("CrTestPlanImportBosch_Cr_4", Culture);
    }
}
