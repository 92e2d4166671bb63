/*
 * Keeps an on/off flag for one registry value and exposes it as a Visibility. Construction reads
 * the flag from the registry. Each later change to Enabled writes it back, drops any explicit
 * visibility override so the derived one applies again, and raises a property change notification.
 */
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using System.Windows;

namespace Cascade.ViewModel {
    #region Class: ReportPrintingVisibility

    public class ReportPrintingVisibility : ViewModel {

        #region Constructor

        public ReportPrintingVisibility(string key) {
            this.RegKey = key;
            // The loader has no await, so it completes synchronously and Enabled is set before the
            // constructor returns; that assignment also writes the value straight back to the
            // registry.
            this.LoadSettingValueFromRegistry();
        }

        #endregion
        
        #region Properties

        public string RegKey;

        private string _registrySubKey = StringTable.Get(48648);

        private bool _enabled = false;
        public bool Enabled {

            get {
                return this._enabled;
            }

            set {
                this._enabled = value;
                this.visibility = null;
                this.SaveSettingValueToRegistry();
                this.OnPropertyChanged(StringTable.Get(41150));
            }
        }

        private Visibility? _visibility = null;
        public Visibility? visibility {

            get {
                // Unless a value was assigned explicitly, one is derived from Enabled on each
                // read.
                return this._visibility == null ? new Visibility?(this.Enabled ? (Visibility)EmbeddedData.GetInt(0) : (Visibility)EmbeddedData.GetInt(4)) : this._visibility;
            }

            set {
                this._visibility = value;
            }
        }

        #endregion
        
        #region Methods

        public async System.Threading.Tasks.Task LoadSettingValueFromRegistry() {

            Registry reg = Registry.Instance;

            object value = reg.get_value(this.RegKey, this._registrySubKey);

            // A missing value falls back to the default text, and stored text that bool.Parse
            // rejects throws.
            this.Enabled = bool.Parse(value != null ? value.ToString() : StringTable.Get(47372));
        }

        private async System.Threading.Tasks.Task SaveSettingValueToRegistry() {

            Registry reg = Registry.Instance;

            reg.set_value(this.RegKey, this.Enabled.ToString(), this._registrySubKey);
        }
        
        #endregion

    }
    #endregion

}
