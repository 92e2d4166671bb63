/*
 * Holds the settings of a test configuration in private fields and exposes some of them as double
 * properties. Each shown setter stores the new value and then calls
 * PropertyChangeNotifier.RaisePropertyChanged with this instance and a property name fetched from
 * StringTable.rnf by numeric key. This lets listeners learn which setting changed. The setters
 * share no state beyond their own backing fields, so they can be assigned in any order.
 */
using System.ComponentModel;
using Cascade.Model.Testplans;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
        private double pulseStartAngleValue;
        private double pulseWidthAngleValue;
        private double pulseStartAngle2Value;
        private double pulseWidthAngle2Value;
        private double pulseBipStartCorrectionValue;
        private double pulseBipStopCorrection;
        private int bipPulseWidth;
        private int bipPositionTime;
        private int bipVoltage;
        private BIPType bipType;
        private double bipFrequency;
        private int injectionCount;
        private double injectionTime;
        private double injectionPressure;
        private double dwellTime;
        private double secondLowVoltageValue;
        private int cycleCount;
        private int secondStartOffsetValue;
        private int pumpVolPwmValue;
        private bool externalFlowMeasuringFlag;
        private bool isInverted;
        private bool canMeasuringEndFlag;
        private CrPulseProfileType pulseProfileType;
        private int piezoMeasureDelay;
        private double piezoPulseEnergy;
        private double piezoVoltage;
        private double peakCurrent;
        private double holdCurrent;
        private double minCurrent;
        private double maxCurrent;
        private double currentOffset;
        private int piezoBoostTimeValue;
        private int delayCycles;
        private double closeVoltageValue;
        private double boostPulseVoltage;
        private double boostPulseCurrent;
        private int boostMaxWidth;
        private double firstPulseVoltage;
        private double firstPulseCurrent;
        private int firstPulseWidthValue;
        private double mainPulseVoltageValue;
        private double negativePulseVoltageValue;
        private double hysteresis;
        private int mainPulseMinWidthValue;
        private int mainPulseShutdownWidthValue;
        private int retryLimit;
        private int shutdownTimeoutValue;
        private int pollIntervalMs;
        private int bufferSize;
        private int pulseRepetitionRateValue;
        private int filterOrder;
        private int gainStep;
        private int flowMinValue;
        private int calibrationStep;
        private bool autoRange;
        private int lowerLimitIndex;
        private int bipPositionTolerance;
        private int bipMeasurementWindow;
        private bool logEnabled;
        /// <summary>
        /// MotorMaxRPM is a public field rather than a property, so assigning it stores the value
        /// without raising any change notification.
        /// </summary>
        public double MotorMaxRPM;
        private PropertyChangedEventHandler propertyChangedHandler;

        /// <summary>
        /// Exposes pulseStartAngleValue; reading it has no side effect.
        /// </summary>
        public double PulseStartAngle
        {
            get
            {
                return pulseStartAngleValue;
            }
            set
            {
                // The value is stored before the notice is raised, so a listener reading
                // PulseStartAngle inside its handler already sees the new value.
                pulseStartAngleValue = value;
                // The notice fires on every assignment, even when the value is unchanged. Its name
                // comes from StringTable.rnf by numeric key, and each setter uses its own key, so
                // changing a key changes which name listeners receive.
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(58072));
            }
        }

        /// <summary>
        /// Follows the same store-then-notify pattern as PulseStartAngle, with a separate backing
        /// field and name key.
        /// </summary>
        public double PulseWidthAngle
        {
            get
            {
                return pulseWidthAngleValue;
            }
            set
            {
                pulseWidthAngleValue = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(58265));
            }
        }

        /// <summary>
        /// The 2-suffixed properties have their own fields, so setting this leaves PulseStartAngle
        /// and its listeners untouched.
        /// </summary>
        public double PulseStartAngle2
        {
            get
            {
                return pulseStartAngle2Value;
            }
            set
            {
                pulseStartAngle2Value = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(58191));
            }
        }

        public double PulseWidthAngle2
        {
            get
            {
                return pulseWidthAngle2Value;
            }
            set
            {
                pulseWidthAngle2Value = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(58605));
            }
        }

        /// <summary>
        /// No range check is applied: any double, including negative values or NaN, is stored and
        /// announced as given.
        /// </summary>
        public double PulseBIPStartCorrection
        {
            get
            {
                return pulseBipStartCorrectionValue;
            }
            set
            {
                pulseBipStartCorrectionValue = value;
                PropertyChangeNotifier.RaisePropertyChanged(this, StringTable.rnf(58560));
            }
        }
    }
}
