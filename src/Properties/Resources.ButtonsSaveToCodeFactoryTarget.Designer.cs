namespace Cascade.Properties {
    public partial class Resources {

        public static string button_save {
            get {
                return Resources.ResourceManager.GetString("button_save", resourceCulture);
            }
        }

        public static string button_save_as {
            get {
                return Resources.ResourceManager.GetString("button_save_as", resourceCulture);
            }
        }

        public static string button_save_result {
            get {
                return Resources.ResourceManager.GetString("button_save_result", resourceCulture);
            }
        }

        public static string button_start {
            get {
                return Resources.ResourceManager.GetString("button_start", resourceCulture);
            }
        }

        public static string button_stop_test {
            get {
                return Resources.ResourceManager.GetString("button_stop_test", resourceCulture);
            }
        }

        public static string button_yes {
            get {
                return Resources.ResourceManager.GetString("button_yes", resourceCulture);
            }
        }

        public static string buttons_previous_test {
            get {
                return Resources.ResourceManager.GetString("buttons_previous_test", resourceCulture);
            }
        }

        public static string dialog_label_coding {
            get {
                return Resources.ResourceManager.GetString("dialog_label_coding", resourceCulture);
            }
        }

        public static string dialogbutton_add_step {
            get {
                return Resources.ResourceManager.GetString("dialogbutton_add_step", resourceCulture);
            }
        }

        public static string dialogbutton_check_injector {
            get {
                return Resources.ResourceManager.GetString("dialogbutton_check_injector", resourceCulture);
            }
        }

        public static string dialogbutton_code_factory_target {
            get {
                return Resources.ResourceManager.GetString("dialogbutton_code_factory_target", resourceCulture);
            }
        }
    }
}
