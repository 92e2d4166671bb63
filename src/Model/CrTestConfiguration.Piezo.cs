/*
 * Exposes the configuration's piezo test settings as properties over private fields. Each setter
 * stores the value and then raises a property-changed event through PropertyChangeNotifier,
 * passing the property's own name. The event fires on every set, even when the value is unchanged.
 */
using System.ComponentModel;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
        #region Public Properties

        public double PiezoCurrent
        {
            // The getter and setter use the field currentOffset, so any write to that field also
            // changes what PiezoCurrent reports.
            get { return currentOffset; }
            set
            {
                currentOffset = value;
                // The name passed here must match the property name exactly for listeners that
                // match on name.
                PropertyChangeNotifier.RaisePropertyChanged(this, "PiezoCurrent");
            }
        }

        public double PiezoVoltage
        {
            get { return piezoVoltage; }
            // This setter raises a change event, so a screen bound to it shows the new value at once.
            set
            {
                piezoVoltage = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, "PiezoVoltage");
            }
        }

        public double PiezoPulseEnergy
        {
            get { return piezoPulseEnergy; }
            set
            {
                piezoPulseEnergy = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, "PiezoPulseEnergy");
            }
        }

        public int PiezoMeasureDelay
        {
            get { return piezoMeasureDelay; }
            set
            {
                this.piezoMeasureDelay = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, "PiezoMeasureDelay");
            }
        }

        public double PiezoVoltageInjector1
        {
            // The getter and setter use the field peakCurrent.
            get { return peakCurrent; }
            set
            {
                peakCurrent = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, "PiezoVoltageInjector1");
            }
        }

        public double PiezoVoltageInjector2
        {
            // The getter and setter use the field holdCurrent.
            get { return holdCurrent; }
            set
            {
                holdCurrent = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, "PiezoVoltageInjector2");
            }
        }


        #endregion
    }
}
