namespace Cascade.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_not_valid_c2i_code {
            get {
                return ResourceManager.GetString("text_not_valid_c2i_code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_not_valid_c3i_code {
            get {
                return ResourceManager.GetString("text_not_valid_c3i_code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_not_valid_channel_number {
            get {
                return ResourceManager.GetString("text_not_valid_channel_number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_oem_code_difference {
            get {
                return ResourceManager.GetString("text_oem_code_difference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_out_of_limits {
            get {
                return ResourceManager.GetString("text_out_of_limits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_paused {
            get {
                return ResourceManager.GetString("text_paused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_pulse_profile_not_selected {
            get {
                return ResourceManager.GetString("text_pulse_profile_not_selected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_ready {
            get {
                return ResourceManager.GetString("text_ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_rebooting {
            get {
                return ResourceManager.GetString("text_rebooting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_running {
            get {
                return ResourceManager.GetString("text_running", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_save_changes {
            get {
                return ResourceManager.GetString("text_save_changes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht nach einer lokalisierten Zeichenfolge.
        /// </summary>
        public static string text_saved {
            get {
                return ResourceManager.GetString("text_saved", resourceCulture);
            }
        }
    }
}
