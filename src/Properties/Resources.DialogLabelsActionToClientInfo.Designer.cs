namespace Cascade.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Aktion eingeben:.
        /// </summary>
        public static string dialoglabel_action {
            get {
                return ResourceManager.GetString("dialoglabel_action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adresse eingeben:.
        /// </summary>
        public static string dialoglabel_address {
            get {
                return ResourceManager.GetString("dialoglabel_address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatische Druckkalibration beachten und durchführen.
        /// </summary>
        public static string dialoglabel_automatic_pressure_calibration {
            get {
                return ResourceManager.GetString("dialoglabel_automatic_pressure_calibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prüfstandsinhaber, Adresse eingeben:.
        /// </summary>
        public static string dialoglabel_bench_owner_information {
            get {
                return ResourceManager.GetString("dialoglabel_bench_owner_information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Eingabe buchstabengetreu bezogen auf den Prüfstandserwerber! Anbindung der Durchflussmesssystem_1 eingeben:.
        /// </summary>
        public static string dialoglabel_calib1 {
            get {
                return ResourceManager.GetString("dialoglabel_calib1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anbindung der Durchflussmesssystem_2 eingeben:.
        /// </summary>
        public static string dialoglabel_calib2 {
            get {
                return ResourceManager.GetString("dialoglabel_calib2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anbindung des FMS_3 eingeben:.
        /// </summary>
        public static string dialoglabel_calib3 {
            get {
                return ResourceManager.GetString("dialoglabel_calib3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anbindung des FMS_4 eingeben:.
        /// </summary>
        public static string dialoglabel_calib4 {
            get {
                return ResourceManager.GetString("dialoglabel_calib4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anbindung des FMS_5 eingeben:.
        /// </summary>
        public static string dialoglabel_calib5 {
            get {
                return ResourceManager.GetString("dialoglabel_calib5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [cr-machine] - Wechsel des dynamischen Referenzinjektors:.
        /// </summary>
        public static string dialoglabel_car_number {
            get {
                return ResourceManager.GetString("dialoglabel_car_number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beachten Sie die Zugriffsrechte entsprechend Kapitel 1.12.8!Visualisierung Kundendaten einsehen.
        /// </summary>
        public static string dialoglabel_client_info_visible {
            get {
                return ResourceManager.GetString("dialoglabel_client_info_visible", resourceCulture);
            }
        }
    }
}
