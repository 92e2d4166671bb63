namespace Cascade.Properties {
    public partial class Resources {
        // Messages of the settings screen (SettingsViewModel).
        public static string SaveDataInDevice => ResourceManager.GetString("SaveDataInDevice", resourceCulture);
        public static string SaveSettingsFailed => ResourceManager.GetString("SaveSettingsFailed", resourceCulture);
        public static string TheDataCheckFailed => ResourceManager.GetString("TheDataCheckFailed", resourceCulture);
        public static string SaveSuccessConfirmation => ResourceManager.GetString("SaveSuccessConfirmation", resourceCulture);
        public static string SaveSuccessNeedRestart => ResourceManager.GetString("SaveSuccessNeedRestart", resourceCulture);
        public static string ReadingSettings => ResourceManager.GetString("ReadingSettings", resourceCulture);

        
        public static string text_success {
            get {
                return ResourceManager.GetString("text_success", resourceCulture);
            }
        }
        
        public static string text_target_for_family {
            get {
                return ResourceManager.GetString("text_target_for_family", resourceCulture);
            }
        }
        
        public static string text_target_saving_error {
            get {
                return ResourceManager.GetString("text_target_saving_error", resourceCulture);
            }
        }
        
        public static string text_test_finished {
            get {
                return ResourceManager.GetString("text_test_finished", resourceCulture);
            }
        }
        
        public static string text_unknown {
            get {
                return ResourceManager.GetString("text_unknown", resourceCulture);
            }
        }
        
        public static string text_update_failed {
            get {
                return ResourceManager.GetString("text_update_failed", resourceCulture);
            }
        }
        
        public static string text_waiting_pressure {
            get {
                return ResourceManager.GetString("text_waiting_pressure", resourceCulture);
            }
        }
        
        public static string text_writing_firmware {
            get {
                return ResourceManager.GetString("text_writing_firmware", resourceCulture);
            }
        }
        
        public static string text_wrong_code_length {
            get {
                return ResourceManager.GetString("text_wrong_code_length", resourceCulture);
            }
        }
        
        public static string vdo_testplan_2weeks {
            get {
                return ResourceManager.GetString("vdo_testplan_2weeks", resourceCulture);
            }
        }
        
        public static string vdo_testplan_understood {
            get {
                return ResourceManager.GetString("vdo_testplan_understood", resourceCulture);
            }
        }
    }
}
