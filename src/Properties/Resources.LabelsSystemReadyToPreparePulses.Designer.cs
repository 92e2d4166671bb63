namespace Cascade.Properties {
    public partial class Resources {
        
        public static string label_system_ready {
            get {
                return ResourceManager.GetString("label_system_ready", resourceCulture);
            }
        }
        
        public static string label_t_flow_overflow {
            get {
                return ResourceManager.GetString("label_t_flow_overflow", resourceCulture);
            }
        }
        
        public static string label_tank_temperature {
            get {
                return ResourceManager.GetString("label_tank_temperature", resourceCulture);
            }
        }
        
        public static string label_temperatures_ok {
            get {
                return ResourceManager.GetString("label_temperatures_ok", resourceCulture);
            }
        }
        
        public static string label_test_plan_editor {
            get {
                return ResourceManager.GetString("label_test_plan_editor", resourceCulture);
            }
        }
        
        public static string label_test_status {
            get {
                return ResourceManager.GetString("label_test_status", resourceCulture);
            }
        }
        
        public static string label_testbench_status {
            get {
                return ResourceManager.GetString("label_testbench_status", resourceCulture);
            }
        }
        
        public static string label_tested_by {
            get {
                return ResourceManager.GetString("label_tested_by", resourceCulture);
            }
        }
        
        public static string label_testplan {
            get {
                return ResourceManager.GetString("label_testplan", resourceCulture);
            }
        }
        
        public static string label_update_firmware_date {
            get {
                return ResourceManager.GetString("label_update_firmware_date", resourceCulture);
            }
        }
        
        public static string label_vacuum_pump {
            get {
                return ResourceManager.GetString("label_vacuum_pump", resourceCulture);
            }
        }
        
        public static string lable_use_prepare_pulses {
            get {
                return ResourceManager.GetString("lable_use_prepare_pulses", resourceCulture);
            }
        }
    }
}
