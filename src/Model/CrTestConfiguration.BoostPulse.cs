/*
 * Holds the boost-pulse and first-pulse settings as five properties backed by fields of this
 * partial class. Each setter stores the value and then raises a change notification through
 * PropertyChangeNotifier, so INotifyPropertyChanged subscribers can react.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
        public double BoostPulseVoltage
        {
            get
            {
                return boostPulseVoltage;
            }
            set
            {
                // The value is stored unchanged with no range check. The notification below fires
                // on every assignment, even when the value matches the old one.
                boostPulseVoltage = value;
                // The notification argument comes from StringTable.rnf by number. Each setter
                // passes its own distinct number, so a copied setter needs its number changed too.
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(2336));
            }
        }

        public double BoostPulseCurrent
        {
            get
            {
                return boostPulseCurrent;
            }
            set
            {
                boostPulseCurrent = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(2389));
            }
        }

        /// <summary>
        /// This is the only setting typed as int; the others are doubles.
        /// </summary>
        public int BoostMaxWidth
        {
            get
            {
                return boostMaxWidth;
            }
            set
            {
                boostMaxWidth = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(2763));
            }
        }

        public double FirstPulseVoltage
        {
            get
            {
                return firstPulseVoltage;
            }
            set
            {
                firstPulseVoltage = value;
                // The notification is raised after the field write, so a handler reading
                // FirstPulseVoltage gets the new value.
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(12473));
            }
        }

        public double FirstPulseCurrent
        {
            get
            {
                return firstPulseCurrent;
            }
            set
            {
                firstPulseCurrent = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(12480));
            }
        }
    }
}
