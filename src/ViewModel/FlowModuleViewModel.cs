/*
 * Holds a command-buttons view model and two double values for a flow test module, raising a
 * change notification each time either double is set. The constructor routes commands, attaches an
 * instance from InstanceHolder277 and binds the module, each step keyed by a string looked up from
 * StringTable.
 */
using Cascade.TPSDK;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Cascade.ViewModel
{
    public class FlowModuleViewModel : TestModuleViewModel
    {
        private FCommandButtonsViewModel fbuttons_r;
        private double _TestDouble1;
        private double _TestDouble2;

        public FlowModuleViewModel()
        {
            ModuleCommandRouter.Route(this, StringTable.GetString(41428));
            ModuleHookup.Attach(this, InstanceHolder277.GetInstance());
            ModuleBinding.Bind(this, StringTable.GetString(41409));
        }

        /// <summary>
        /// Unlike the two doubles, setting this raises no change notification.
        /// </summary>
        public FCommandButtonsViewModel fbuttons
        {
            get { return this.fbuttons_r; }
            set { this.fbuttons_r = value; }
        }

        public double TestDouble1 { 
            get {
                return this._TestDouble1; 
            }
            set { 
                this._TestDouble1 = value;
                // The notification is raised after the field is stored, so handlers that read
                // TestDouble1 see the new value. It fires even when the value is unchanged.
                PropertyNotifier.RaisePropertyChanged(this, StringTable.GetString(41325));
            } 
        }

        public double TestDouble2
        {
            get {
                return this._TestDouble2; 
            }
            set { 
                this._TestDouble2 = value;
                PropertyNotifier.RaisePropertyChanged(this, StringTable.GetString(41308));
            } 
        }

    }
}
