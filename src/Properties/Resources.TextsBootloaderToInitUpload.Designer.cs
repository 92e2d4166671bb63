namespace Cascade.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        public static string text_entering_bootloader {
            get {
                return ResourceManager.GetString("text_entering_bootloader", resourceCulture);
            }
        }
        
        public static string text_error {
            get {
                return ResourceManager.GetString("text_error", resourceCulture);
            }
        }
        
        public static string text_error_encountered {
            get {
                return ResourceManager.GetString("text_error_encountered", resourceCulture);
            }
        }
        
        public static string text_finding_port {
            get {
                return ResourceManager.GetString("text_finding_port", resourceCulture);
            }
        }
        
        public static string text_firing_main_pulses {
            get {
                return ResourceManager.GetString("text_firing_main_pulses", resourceCulture);
            }
        }
        
        public static string text_firing_prepare_pulses {
            get {
                return ResourceManager.GetString("text_firing_prepare_pulses", resourceCulture);
            }
        }
        
        public static string text_firmware_upgrade {
            get {
                return ResourceManager.GetString("text_firmware_upgrade", resourceCulture);
            }
        }
        
        public static string text_heating {
            get {
                return ResourceManager.GetString("text_heating", resourceCulture);
            }
        }
        
        public static string text_holding_temperature {
            get {
                return ResourceManager.GetString("text_holding_temperature", resourceCulture);
            }
        }
        
        public static string text_idle {
            get {
                return ResourceManager.GetString("text_idle", resourceCulture);
            }
        }
        
        public static string text_init_upload {
            get {
                return ResourceManager.GetString("text_init_upload", resourceCulture);
            }
        }
    }
}
