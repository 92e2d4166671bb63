/*
 * Exposes six integer settings of the test configuration as bindable properties. Each getter
 * returns its backing field, and each setter writes the field before raising a change notification
 * whose property name is looked up by number through StringTable.rnf, so handlers read the new
 * value.
 */
using Cascade.Model.Testplans;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
        /// <summary>
        /// Reads and writes the lowerLimitIndex field rather than a field of its own name, so any
        /// other member using that field shares this value.
        /// </summary>
        public int MotorFrequency
        {
            get
            {
                return lowerLimitIndex;
            }
            set
            {
                lowerLimitIndex = value;
                this.OnPropertyChanged(StringTable.rnf(7216));
            }
        }
        public int BIPPulseWidth
        {
            get
            {
                return bipPulseWidth;
            }
            set
            {
                bipPulseWidth = value;
                this.OnPropertyChanged(StringTable.rnf(7293));
            }
        }
        public int BIPMeasurementWindow
        {
            get
            {
                return bipMeasurementWindow;
            }
            set
            {
                bipMeasurementWindow = value;
                this.OnPropertyChanged(StringTable.rnf(7679));
            }
        }
        public int BIPPositionTime
        {
            get
            {
                return bipPositionTime;
            }
            set
            {
                bipPositionTime = value;
                this.OnPropertyChanged(StringTable.rnf(7523));
            }
        }
        public int BIPPositionTolerance
        {
            get
            {
                return bipPositionTolerance;
            }
            set
            {
                bipPositionTolerance = value;
                this.OnPropertyChanged(StringTable.rnf(7860));
            }
        }
        public int BIPVoltage
        {
            get
            {
                return bipVoltage;
            }
            set
            {
                // Like every setter here, there is no range or equality check: each assignment,
                // even of the current value, overwrites the field and notifies.
                bipVoltage = value;
                this.OnPropertyChanged(StringTable.rnf(7927));
            }
        }
    }
}
