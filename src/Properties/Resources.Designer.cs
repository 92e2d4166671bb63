namespace Cascade.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Help.
        /// </summary>
        public static string button_help {
            get {
                return ResourceManager.GetString("button_help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HP Pump On/Off.
        /// </summary>
        public static string button_hp_pump_onoff {
            get {
                return ResourceManager.GetString("button_hp_pump_onoff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Test.
        /// </summary>
        public static string button_next_test {
            get {
                return ResourceManager.GetString("button_next_test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string button_no {
            get {
                return ResourceManager.GetString("button_no", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string button_ok {
            get {
                return ResourceManager.GetString("button_ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string button_open {
            get {
                return ResourceManager.GetString("button_open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pause Test.
        /// </summary>
        public static string button_pause_test {
            get {
                return ResourceManager.GetString("button_pause_test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power On/Off.
        /// </summary>
        public static string button_power_onoff {
            get {
                return ResourceManager.GetString("button_power_onoff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Print Report.
        /// </summary>
        public static string button_print_report {
            get {
                return ResourceManager.GetString("button_print_report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abort.
        /// </summary>
        public static string button_reset {
            get {
                return ResourceManager.GetString("button_reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Test.
        /// </summary>
        public static string button_run_test {
            get {
                return ResourceManager.GetString("button_run_test", resourceCulture);
            }
        }
    }
}
