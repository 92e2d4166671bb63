#pragma warning disable 1591

namespace Cascade.Properties {
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Current pressure.
        /// </summary>
        public static string label_current_pressure {
            get {
                return ResourceManager.GetString("label_current_pressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current pulse count.
        /// </summary>
        public static string label_current_pulse_count {
            get {
                return ResourceManager.GetString("label_current_pulse_count", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current step.
        /// </summary>
        public static string label_current_step {
            get {
                return ResourceManager.GetString("label_current_step", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Devices.
        /// </summary>
        public static string label_devices {
            get {
                return ResourceManager.GetString("label_devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door closed.
        /// </summary>
        public static string label_door_closed {
            get {
                return ResourceManager.GetString("label_door_closed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Empty&gt;.
        /// </summary>
        public static string label_empty {
            get {
                return ResourceManager.GetString("label_empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware update for testbench.
        /// </summary>
        public static string label_firmware_update_for_testbench {
            get {
                return ResourceManager.GetString("label_firmware_update_for_testbench", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flow /.
        /// </summary>
        public static string label_flow {
            get {
                return ResourceManager.GetString("label_flow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flow averaging.
        /// </summary>
        public static string label_flow_averaging {
            get {
                return ResourceManager.GetString("label_flow_averaging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Graph.
        /// </summary>
        public static string label_graph {
            get {
                return ResourceManager.GetString("label_graph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HI, LOW-voltages.
        /// </summary>
        public static string label_hi_low_voltages {
            get {
                return ResourceManager.GetString("label_hi_low_voltages", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
