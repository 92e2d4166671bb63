/*
 * Holds bindable state for a flow channel view: each setter stores its value in a backing field
 * and raises OnPropertyChanged with its own name, even when the value is unchanged. FlowBounds
 * copies its input and may append one derived value, depending on ShowMiddleValues at that moment.
 * RefreshChannelState has an event-handler signature, re-announces three properties named via
 * StringTable and copies Injector.IsEnabled into enabledFlag.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cascade.ViewModel
{
    public partial class FlowChannelViewModel : ViewModel
    {
        public double OverflowRatePer1000Imp
        {
            get { return averageValue; }
            set
            {
                averageValue = value;
                OnPropertyChanged(nameof(OverflowRatePer1000Imp));
            }
        }

        public bool ShowTargetValues
        {
            get { return showTargetValues; }
            set
            {
                showTargetValues = value;
                OnPropertyChanged(nameof(ShowTargetValues));
            }
        }

        public bool ShowMeasuredValues
        {
            get { return showMeasuredValues; }
            set
            {
                showMeasuredValues = value;
                OnPropertyChanged(nameof(ShowMeasuredValues));
            }
        }

        public IList<double> CodingBounds
        {
            get { return codingBounds; }
            set
            {
                codingBounds = value;
                OnPropertyChanged(nameof(CodingBounds));
            }
        }

        /// <summary>
        /// Backed by isSampling; changing it does not recompute FlowBounds, so set it before
        /// assigning FlowBounds.
        /// </summary>
        public bool ShowMiddleValues
        {
            get { return isSampling; }
            set
            {
                isSampling = value;
                OnPropertyChanged(nameof(ShowMiddleValues));
            }
        }

        public IList<double> FlowBounds
        {
            get { return energySamples; }
            set
            {
                if (value != null)
                {
                    // ToList makes a new list, so the Add below never alters the caller's
                    // collection.
                    energySamples = value.ToList();

                    // Only when ShowMiddleValues is already true is one extra entry appended: the
                    // sum of the two entries at EmbeddedData indices, divided by an EmbeddedData
                    // double.
                    if (ShowMiddleValues)
                        energySamples.Add((energySamples[EmbeddedData.GetInt(0)] + energySamples[EmbeddedData.GetInt(1)]) / EmbeddedData.GetDouble(1));
                }
                else
                    energySamples = null;

                OnPropertyChanged(nameof(FlowBounds));
            }
        }

        public IList<double> OverflowBounds
        {
            get { return flowSamples; }
            set
            {
                flowSamples = value;
                OnPropertyChanged(nameof(OverflowBounds));
            }
        }

        private void RefreshChannelState(object sender, System.EventArgs e)
        {
            OnPropertyChanged(StringTable.GetString(43972));
            OnPropertyChanged(StringTable.GetString(43807));
            OnPropertyChanged(StringTable.GetString(43786));
            // The notifications above fire before enabledFlag takes the new Injector.IsEnabled
            // value.
            enabledFlag = Injector.IsEnabled;
        }
    }
}
