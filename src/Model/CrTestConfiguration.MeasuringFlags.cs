/*
 * Exposes measuring settings as bindable properties: each setter writes its backing field and only
 * then calls OnPropertyChanged, so listeners that read the property see the new value.
 */
using System.ComponentModel;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
        /// <summary>
        /// Backed by the autoRange field; the setter notifies on every assignment, even one that
        /// repeats the current value.
        /// </summary>
        public bool UsePreparePulses
        {
            get
            {
                return autoRange;
            }
            set
            {
                autoRange = value;
                OnPropertyChanged();
            }
        }

        public double CloseVoltage
        {
            get
            {
                return closeVoltageValue;
            }
            set
            {
                closeVoltageValue = value;
                OnPropertyChanged();
            }
        }

        public bool CanMeasuringEndTest
        {
            get
            {
                return canMeasuringEndFlag;
            }
            set
            {
                canMeasuringEndFlag = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Backed by the logEnabled field.
        /// </summary>
        public bool CanValidResultEndTest
        {
            get
            {
                return logEnabled;
            }
            set
            {
                logEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Backed by the isInverted field.
        /// </summary>
        public bool IsMeasuring
        {
            get
            {
                return isInverted;
            }
            set
            {
                isInverted = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Backed by externalFlowMeasuringFlag; like the other setters, it does no validation or
        /// equality check before notifying.
        /// </summary>
        public bool IsExternalFlowMeauringEnabled
        {
            get
            {
                return externalFlowMeasuringFlag;
            }
            set
            {
                externalFlowMeasuringFlag = value;
                OnPropertyChanged();
            }
        }
    }
}
