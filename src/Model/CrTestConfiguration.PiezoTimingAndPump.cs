/*
 * Exposes piezo voltages, pump PWM and piezo timing as bindable properties; each setter stores the
 * value first, then raises a change notification whose name comes from StringTable.rnf.
 */
namespace Cascade.Model
{
using System.ComponentModel;

public partial class CrTestConfiguration : INotifyPropertyChanged
{
    /// <summary>
    /// Backed by minCurrent, so any other code in the class that uses minCurrent sees this value.
    /// </summary>
    public double PiezoVoltageInjector3 {
		get { 
					return this.minCurrent; 
		}
		set {
                        this.minCurrent = value;
PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(2013));
		}
        }
	
    /// <summary>
    /// Backed by maxCurrent.
    /// </summary>
    public double PiezoVoltageInjector4 {
		get { 
					return this.maxCurrent; 
		}
		set {
                        this.maxCurrent = value;
PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(2288));
		}
        }
	
    public int PumpVolPWM {
		get { 
					return this.pumpVolPwmValue; 
		}
		set {
                        this.pumpVolPwmValue = value;
PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(2084));
		}
        }
	
    public int PiezoBoostTime {
		get { 
					return this.piezoBoostTimeValue; 
		}
		set {
                        this.piezoBoostTimeValue = value;
PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(2131));
		}
        }
	
    public int PiezoDischargeTime {
		get { 
					return this.delayCycles; 
		}
		set {
                        // Notification fires on every set, even when the value is unchanged.
                        this.delayCycles = value;
PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(2477));
		}
        }

}
}
