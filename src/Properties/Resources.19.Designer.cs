namespace Cascade.Properties {
    public partial class Resources {
        public static string SaveDiaLogCanNotExcute {
            get {
                return ResourceManager.GetString("SaveDiaLogCanNotExcute", resourceCulture);
            }
        }

        public static string vdo_testplan_warning {
            get {
                return ResourceManager.GetString("vdo_testplan_warning", resourceCulture);
            }
        }
    }
}
