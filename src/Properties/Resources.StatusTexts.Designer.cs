namespace Cascade.Properties {
    public partial class Resources {
        public static string SaveDiaLogCanNotExcute {
            get {
                return ResourceManager.GetString("SaveDiaLogCanNotExcute", resourceCulture);
            }
        }

        public static string MicroVersion {
            get {
                return ResourceManager.GetString("MicroVersion", resourceCulture);
            }
        }

        public static string CRSystem {
            get {
                return ResourceManager.GetString("CRSystem", resourceCulture);
            }
        }

        public static string WalkPlan_String {
            get {
                return ResourceManager.GetString("WalkPlan_String", resourceCulture);
            }
        }

        public static string TentativePlanString {
            get {
                return ResourceManager.GetString("TentativePlanString", resourceCulture);
            }
        }

        public static string TemperatureStatus_Ok {
            get {
                return ResourceManager.GetString("TemperatureStatus_Ok", resourceCulture);
            }
        }

        public static string TemperatureStatus_Invalid {
            get {
                return ResourceManager.GetString("TemperatureStatus_Invalid", resourceCulture);
            }
        }

        public static string TemperatureStatus_CoolingTank {
            get {
                return ResourceManager.GetString("TemperatureStatus_CoolingTank", resourceCulture);
            }
        }

        public static string TemperatureStatus_HeatingTank {
            get {
                return ResourceManager.GetString("TemperatureStatus_HeatingTank", resourceCulture);
            }
        }

        public static string TemperatureStatus_Empty {
            get {
                return ResourceManager.GetString("TemperatureStatus_Empty", resourceCulture);
            }
        }

        public static string UIS_NO_TEST_RESULTS {
            get {
                return ResourceManager.GetString("UIS_NO_TEST_RESULTS", resourceCulture);
            }
        }

        public static string vdo_testplan_warning {
            get {
                return ResourceManager.GetString("vdo_testplan_warning", resourceCulture);
            }
        }
    }
}
