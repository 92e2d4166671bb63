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

        // The VDO UIS plan tables and columns of the factory database.
        public static string CrInjectorIdentificatorVDOUIS => ResourceManager.GetString("CrInjectorIdentificatorVDOUIS", resourceCulture);
        public static string LocalizedNo => ResourceManager.GetString("LocalizedNo", resourceCulture);
        public static string MappingTableTypeColumn => ResourceManager.GetString("MappingTableTypeColumn", resourceCulture);
        public static string TableTestplans => ResourceManager.GetString("TableTestplans", resourceCulture);
        public static string TableTestplanSteps => ResourceManager.GetString("TableTestplanSteps", resourceCulture);
        public static string TableAssemblyGroups => ResourceManager.GetString("TableAssemblyGroups", resourceCulture);
        public static string TableAssemblyGroupsNameColumn => ResourceManager.GetString("TableAssemblyGroupsNameColumn", resourceCulture);
        public static string TableAssemblyGroupsTypeColumn => ResourceManager.GetString("TableAssemblyGroupsTypeColumn", resourceCulture);
        public static string TableBenches => ResourceManager.GetString("TableBenches", resourceCulture);
        public static string TableBenchesNameColumn => ResourceManager.GetString("TableBenchesNameColumn", resourceCulture);
        public static string TableBenchesTypeColumn => ResourceManager.GetString("TableBenchesTypeColumn", resourceCulture);
        public static string TableTestplanStepsAssemblyGroupType => ResourceManager.GetString("TableTestplanStepsAssemblyGroupType", resourceCulture);
        public static string TableTestplanStepsControlGasPressure => ResourceManager.GetString("TableTestplanStepsControlGasPressure", resourceCulture);
        public static string TableTestplanStepsFlowQBaseline => ResourceManager.GetString("TableTestplanStepsFlowQBaseline", resourceCulture);
        public static string TableTestplanStepsForwardFlow => ResourceManager.GetString("TableTestplanStepsForwardFlow", resourceCulture);
        public static string TableTestplanStepsInjectorColumn => ResourceManager.GetString("TableTestplanStepsInjectorColumn", resourceCulture);
        public static string TableTestplanStepsInjectorsRButtonsColumn => ResourceManager.GetString("TableTestplanStepsInjectorsRButtonsColumn", resourceCulture);
        public static string TableTestplanStepsMeasureColumn => ResourceManager.GetString("TableTestplanStepsMeasureColumn", resourceCulture);
        public static string TableTestplanStepsMinimalFlow => ResourceManager.GetString("TableTestplanStepsMinimalFlow", resourceCulture);
        public static string TableTestplanStepsPreparationStandColumn => ResourceManager.GetString("TableTestplanStepsPreparationStandColumn", resourceCulture);
        public static string TableTestplanStepsStepNumberColumn => ResourceManager.GetString("TableTestplanStepsStepNumberColumn", resourceCulture);
        public static string TableTestplanStepsTestplanID => ResourceManager.GetString("TableTestplanStepsTestplanID", resourceCulture);
        public static string TableTestplanStepsTestplanType => ResourceManager.GetString("TableTestplanStepsTestplanType", resourceCulture);
        public static string TableTestplanStepsVTram => ResourceManager.GetString("TableTestplanStepsVTram", resourceCulture);

        /// <summary>
        /// The names the VDO UIS plan query gives its joined preparation columns.
        /// </summary>
        public static class PreparationVDO {
            public static string VDOAssemblyGroup => ResourceManager.GetString("PreparationVDO_VDOAssemblyGroup", resourceCulture);
            public static string VDOPreparationStandName => ResourceManager.GetString("PreparationVDO_VDOPreparationStandName", resourceCulture);
        }
    }
}
