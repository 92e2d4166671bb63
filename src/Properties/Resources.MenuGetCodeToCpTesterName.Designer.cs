namespace Cascade.Properties {
    
    
    public partial class Resources {
        
        public static string menu_get_c2i_code {
            get {
                return ResourceManager.GetString("menu_get_c2i_code", resourceCulture);
            }
        }
        
        public static string menu_get_c3i_code {
            get {
                return ResourceManager.GetString("menu_get_c3i_code", resourceCulture);
            }
        }
        
        public static string menu_get_valderia_code {
            get {
                return ResourceManager.GetString("menu_get_valderia_code", resourceCulture);
            }
        }
        
        public static string menu_hardware_settings {
            get {
                return ResourceManager.GetString("menu_hardware_settings", resourceCulture);
            }
        }
        
        public static string menu_help {
            get {
                return ResourceManager.GetString("menu_help", resourceCulture);
            }
        }
        
        public static string menu_reinstall_drivers {
            get {
                return ResourceManager.GetString("menu_reinstall_drivers", resourceCulture);
            }
        }
        
        public static string menu_russian {
            get {
                return ResourceManager.GetString("menu_russian", resourceCulture);
            }
        }
        
        public static string menu_save_c2i_target {
            get {
                return ResourceManager.GetString("menu_save_c2i_target", resourceCulture);
            }
        }
        
        public static string menu_save_c3i_target {
            get {
                return ResourceManager.GetString("menu_save_c3i_target", resourceCulture);
            }
        }
        
        public static string menu_settings {
            get {
                return ResourceManager.GetString("menu_settings", resourceCulture);
            }
        }
        
        public static string name_cp_tester {
            get {
                return ResourceManager.GetString("name_cp_tester", resourceCulture);
            }
        }
    }
}
