namespace Cascade.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Name:.
        /// </summary>
        public static string dialoglabel_name {
            get {
                return ResourceManager.GetString("dialoglabel_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open test plan:.
        /// </summary>
        public static string dialoglabel_open_testplan {
            get {
                return ResourceManager.GetString("dialoglabel_open_testplan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overflow range:.
        /// </summary>
        public static string dialoglabel_overflow_range {
            get {
                return ResourceManager.GetString("dialoglabel_overflow_range", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phone:.
        /// </summary>
        public static string dialoglabel_phone {
            get {
                return ResourceManager.GetString("dialoglabel_phone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source:.
        /// </summary>
        public static string dialoglabel_plan_source {
            get {
                return ResourceManager.GetString("dialoglabel_plan_source", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure:.
        /// </summary>
        public static string dialoglabel_pressure_setpoint {
            get {
                return ResourceManager.GetString("dialoglabel_pressure_setpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report configuration.
        /// </summary>
        public static string dialoglabel_report_configuration {
            get {
                return ResourceManager.GetString("dialoglabel_report_configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search:.
        /// </summary>
        public static string dialoglabel_search {
            get {
                return ResourceManager.GetString("dialoglabel_search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the injector from list:.
        /// </summary>
        public static string dialoglabel_select_injector {
            get {
                return ResourceManager.GetString("dialoglabel_select_injector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the manufacturer from list:.
        /// </summary>
        public static string dialoglabel_select_manufacturer {
            get {
                return ResourceManager.GetString("dialoglabel_select_manufacturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select test plan:.
        /// </summary>
        public static string dialoglabel_select_testplan {
            get {
                return ResourceManager.GetString("dialoglabel_select_testplan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status:.
        /// </summary>
        public static string dialoglabel_status {
            get {
                return ResourceManager.GetString("dialoglabel_status", resourceCulture);
            }
        }
    }
}
