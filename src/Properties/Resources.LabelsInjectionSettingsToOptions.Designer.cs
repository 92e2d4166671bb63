namespace Cascade.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Injector Setting parameters.
        /// </summary>
        public static string label_injection_settings {
            get {
                return ResourceManager.GetString("label_injection_settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firing Profile.
        /// </summary>
        public static string label_injector_firing_profile {
            get {
                return ResourceManager.GetString("label_injector_firing_profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injector Info Code.
        /// </summary>
        public static string label_injector_info {
            get {
                return ResourceManager.GetString("label_injector_info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injector Producer.
        /// </summary>
        public static string label_injector_producer {
            get {
                return ResourceManager.GetString("label_injector_producer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injector Type.
        /// </summary>
        public static string label_injector_type {
            get {
                return ResourceManager.GetString("label_injector_type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injectors.
        /// </summary>
        public static string label_injectors {
            get {
                return ResourceManager.GetString("label_injectors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installed firmware date.
        /// </summary>
        public static string label_installed_firmware_date {
            get {
                return ResourceManager.GetString("label_installed_firmware_date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ISA class.
        /// </summary>
        public static string label_isa_class {
            get {
                return ResourceManager.GetString("label_isa_class", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak test.
        /// </summary>
        public static string label_leak_test {
            get {
                return ResourceManager.GetString("label_leak_test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        public static string label_max {
            get {
                return ResourceManager.GetString("label_max", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min.
        /// </summary>
        public static string label_min {
            get {
                return ResourceManager.GetString("label_min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Options.
        /// </summary>
        public static string label_options {
            get {
                return ResourceManager.GetString("label_options", resourceCulture);
            }
        }
    }
}
