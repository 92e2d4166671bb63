/*
 * Exposes six integer test settings as properties; each setter stores the value in a backing
 * field, then raises a change notification through PropertyChangeNotifier. Setters accept any int,
 * including zero or negative, and notify even when the value is unchanged.
 */
using System.ComponentModel;
using System.Data.SQLite;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
        /// <summary>
        /// Reads and writes retryLimit, so any code using that field sees the same value.
        /// </summary>
        public int SequencePressure
        {
            get
            {
                return this.retryLimit;
            }
            set
            {
                this.retryLimit = value;
                // The notification follows the assignment so listeners read the new value; each
                // property passes its own fixed key to StringTable.rnf.
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(13362));
            }
        }
        public int SequencePressureShutdownTimeout
        {
            get
            {
                return this.shutdownTimeoutValue;
            }
            set
            {
                this.shutdownTimeoutValue = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(9204));
            }
        }
        public int PulseWidth
        {
            get
            {
                return this.pollIntervalMs;
            }
            set
            {
                this.pollIntervalMs = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(9172));
            }
        }
        /// <summary>
        /// Backed by bufferSize; writing either changes both.
        /// </summary>
        public int PulseTotalCount
        {
            get
            {
                return this.bufferSize;
            }
            set
            {
                this.bufferSize = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(9161));
            }
        }
        public int PulseRepetitionRate
        {
            get
            {
                return this.pulseRepetitionRateValue;
            }
            set
            {
                this.pulseRepetitionRateValue = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(8999));
            }
        }
        /// <summary>
        /// Backed by filterOrder, shared with any code using that field.
        /// </summary>
        public int PreparePulseCount
        {
            get
            {
                return this.filterOrder;
            }
            set
            {
                this.filterOrder = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(8961));
            }
        }
    }
}
