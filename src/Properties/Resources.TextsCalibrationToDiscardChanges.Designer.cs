namespace Cascade.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        /// <summary>
        ///   Looks up a localized string similar to Calibrating mass flow meter, please wait.
        /// </summary>
        public static string text_calibration_running {
            get {
                return ResourceManager.GetString("text_calibration_running", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration successful.
        /// </summary>
        public static string text_calibration_successful {
            get {
                return ResourceManager.GetString("text_calibration_successful", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change plan type.
        /// </summary>
        public static string text_change_plan_type {
            get {
                return ResourceManager.GetString("text_change_plan_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Charging.
        /// </summary>
        public static string text_charging {
            get {
                return ResourceManager.GetString("text_charging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check.
        /// </summary>
        public static string text_check {
            get {
                return ResourceManager.GetString("text_check", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking controller ID.
        /// </summary>
        public static string text_checking_controller_id {
            get {
                return ResourceManager.GetString("text_checking_controller_id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking firmware.
        /// </summary>
        public static string text_checking_firmware {
            get {
                return ResourceManager.GetString("text_checking_firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coding.
        /// </summary>
        public static string text_coding {
            get {
                return ResourceManager.GetString("text_coding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cooling.
        /// </summary>
        public static string text_cooling {
            get {
                return ResourceManager.GetString("text_cooling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery and safety limits.
        /// </summary>
        public static string text_delivery_and_safety_limits {
            get {
                return ResourceManager.GetString("text_delivery_and_safety_limits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delivery ({0}).
        /// </summary>
        public static string text_delivery_with_unit {
            get {
                return ResourceManager.GetString("text_delivery_with_unit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discard unsaved changes.
        /// </summary>
        public static string text_discard_unsaved_changes {
            get {
                return ResourceManager.GetString("text_discard_unsaved_changes", resourceCulture);
            }
        }
    }
}
