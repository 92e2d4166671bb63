using System;

namespace Cascade.ViewModel
{
    /// <summary>
    /// ViewModel for a channel used for Flow measurements
    /// </summary>
    public partial class FlowChannelViewModel : ViewModel
    {
        public int ChannelNumber
        {
            get { return channelNumberValue; }
            set
            {
                channelNumberValue = value;
                OnPropertyChanged("ChannelNumber");
            }
        }

        /// <summary>
        /// Event to notify when either of the flow rates are changed
        /// </summary>
        public event EventHandler FlowRatesChanged
        {
            add { crTesterChanged += value; }
            remove { crTesterChanged -= value; }
        }

        private void RaiseFlowRatesChanged()
        {
            // Copying the delegate to a local first means a handler removed by another thread
            // between the null check and the call cannot cause a null dereference.
            EventHandler handler = crTesterChanged;
            if (handler != null)
            {
                // Subscribers receive null instead of EventArgs.Empty, so they must not read the
                // arguments.
                handler(this, null);
            }
        }

        /// <summary>
        /// Flow Rate in Liters per Hour
        /// </summary>
        public double? FlowRate
        {
            get
            {
                return flowRateValue;
            }
            set
            {
                // The thread check runs before the field is written, so a rejected call leaves the
                // old value and raises no notification.
                refreshTimer.Dispatcher.VerifyAccess();

                flowRateValue = value;
                // The notification is raised on every set, even when the value is unchanged.
                OnPropertyChanged("FlowRate");
            }
        }

        /// <summary>
        /// Overflow Rate in Liters per Hour
        /// </summary>
        public double? OverflowRate
        {
            get
            {
                return overflowRateValue;
            }
            set
            {
                refreshTimer.Dispatcher.VerifyAccess();

                overflowRateValue = value;
                OnPropertyChanged("OverflowRate");
            }
        }

        /// <summary>
        /// Sensor K-Factor
        /// </summary>
        public double FlowRatePer1000Imp
        {
            get
            {
                return currentValue;
            }
            set
            {
                // Unlike the flow rates, this setter makes no thread check.
                currentValue = value;
                OnPropertyChanged("FlowRatePer1000Imp");
            }
        }
    }
}
