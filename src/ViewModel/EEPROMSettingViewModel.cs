using Cascade.Model;

namespace Cascade.ViewModel {

    #region Class: EEPROMSettingViewModel

    /// <summary>
    /// One EEPROM setting row; Value is untyped and its kind is described only by Type.
    /// </summary>
    public class EEPROMSettingViewModel {

        #region Fields

        private string _label;

        private object _value;

        private EEPROMSettingTypes _type;

        private string _description;
        #endregion
        
        #region Properties

        public string Label {
            get => this._label;
            set => this._label = value;
        }

        public object Value {
            get => this._value;
            set => this._value = value;
        }

        public EEPROMSettingTypes Type {
            get => this._type;
            set => this._type = value;
        }

        public string Description {
            get => this._description;
            set => this._description = value;
        }

        /// <summary>
        /// The value the device holds, as last read.
        /// </summary>
        public object ReadValue { get; set; }

        /// <summary>
        /// The value the user entered where it differs from the device's, else null.
        /// </summary>
        public object SettingChangedByUser => System.Convert.ToString(Value) == System.Convert.ToString(ReadValue) ? null : Value;
        
        #endregion

    }
    #endregion

}
