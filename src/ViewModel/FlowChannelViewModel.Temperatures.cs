/*
 * Exposes a flow channel's state as properties that raise change notifications when set. Changing
 * IsEnabled starts a restart run in the background and reassigns both bounds lists. Code outside
 * the class can set injector temperature and connection state. Flow and overflow temperatures can
 * only be set from inside it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cascade.ViewModel
{
    public partial class FlowChannelViewModel : ViewModel
    {
        public bool IsEnabled
        {
            get => enabledFlag;
            set
            {
                // A starter is built on every set, but it only runs when the value actually
                // changes.
                var starter = new FlowChannelStarter();
                starter.ForceRestart = value;
                starter.Owner = this;

                if (enabledFlag != value)
                {
                    // The setter does not wait for RunAsync, so enabledFlag and the notification
                    // are updated before the run may finish.
                    Task.Run(() => starter.RunAsync());
                }

                enabledFlag = value;
                NotifyPropertyChanged(nameof(IsEnabled));

                if (FlowBounds != null)
                {
                    // Setting null and then the same list again makes the FlowBounds setter run
                    // twice, so whatever it does happens again without changing the data.
                    IList<double> flowBounds = FlowBounds;
                    FlowBounds = null;
                    FlowBounds = flowBounds;
                }

                // Overflow bounds get the same reassignment, which is skipped while they are null.
                if (OverflowBounds != null)
                {
                    IList<double> overflowBounds = OverflowBounds;
                    OverflowBounds = null;
                    OverflowBounds = overflowBounds;
                }
            }
        }

        public bool IsConnected
        {
            get => connectedFlag;
            set
            {
                connectedFlag = value;
                NotifyPropertyChanged(nameof(IsConnected));
            }
        }

        public double? InjectorTemperature
        {
            get => injectorTempValue;
            set
            {
                injectorTempValue = value;
                NotifyPropertyChanged(nameof(InjectorTemperature));
            }
        }
        
        public double? FlowTemperature
        {
            get => endValue;
            private set
            {
                endValue = value;
                NotifyPropertyChanged(nameof(FlowTemperature));
            }
        }
        
        public double? OverflowTemperature
        {
            get => minimumValue;
            private set
            {
                minimumValue = value;
                NotifyPropertyChanged(nameof(OverflowTemperature));
            }
        }
    }
}
