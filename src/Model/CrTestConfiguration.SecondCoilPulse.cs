/*
 * Exposes the second-coil pulse settings and the pulse profile type as bindable properties. Each
 * setter stores the value in a backing field without any range check. It then raises a change
 * notification through PropertyChangeNotifier, even when the value has not changed.
 */
using System.ComponentModel;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
        /// <summary>
        /// Reads and writes the dwellTime field, so any other member using dwellTime sees this
        /// value.
        /// </summary>
        public double SecondCoilFirstCurrent
        {
            get { return dwellTime; }
            set
            {
                dwellTime = value;
                // The notified property name is looked up in StringTable by number, not written as
                // a literal, so renaming this property does not change what listeners receive.
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(4150));
            }
        }

        /// <summary>
        /// Backed by the injectionPressure field, which it shares with any other member using that
        /// field.
        /// </summary>
        public double SecondCoilHoldCurrent
        {
            get { return injectionPressure; }
            set
            {
                injectionPressure = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(4590));
            }
        }

        public double SecondCoilLowVoltage
        {
            get { return secondLowVoltageValue; }
            set
            {
                secondLowVoltageValue = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(4381));
            }
        }

        public int SecondCoilPulseWidth
        {
            get { return cycleCount; }
            set
            {
                cycleCount = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(4421));
            }
        }

        public int SecondCoilStartOffset
        {
            get { return secondStartOffsetValue; }
            set
            {
                secondStartOffsetValue = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(4781));
            }
        }

        public CrPulseProfileType PulseType
        {
            get { return pulseProfileType; }
            set
            {
                pulseProfileType = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(4741));
            }
        }
    }
}
