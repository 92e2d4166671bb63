/*
 * Event handlers copy readings from the Injector model into this view model, one handler per
 * reading group. Handlers that fill private cache fields then raise OnPropertyChanged themselves,
 * using a name taken from StringTable. Handlers that set properties rely on those properties to
 * notify. The live flow and response-time readings depend on LiveChangesEnabled.
 */
using System;
using Cascade.Model;

namespace Cascade.ViewModel
{
    public partial class FlowChannelViewModel : ViewModel
    {
        private void RefreshResistanceCache(object sender, EventArgs e)
        {
            cachedResistance = Injector.PiezoEnergy;
            OnPropertyChanged(StringTable.rnf(42561));
        }

        private void ApplyResistanceCorrection(object sender, EventArgs e)
        {
            // The shown resistance is the raw value plus its correction, so 100 with a correction
            // of -3 gives 97.
            Resistance = Injector.Resistance + Injector.ResistanceCorrection;
        }

        private void CacheMdpWidth(object sender, EventArgs e)
        {
            cachedMdpWidth = Injector.MDPWidth;
            OnPropertyChanged(StringTable.rnf(42995));
        }

        private void CacheFlowValue(object sender, EventArgs e)
        {
            cachedFlowValue = Injector.PiezoVoltage;
            OnPropertyChanged(StringTable.rnf(42811));
        }

        private void RefreshDetectedValue(object sender, EventArgs e)
        {
            // A missing class clears the property; otherwise its code character is paired with the
            // class object.
            if (Injector.ISAClass == null)
                ISAClass = null;
            else
                ISAClass = Tuple.Create(Injector.ISAClass.IsaCodeChar, Injector.ISAClass);
        }

        private void ApplyOptionalReading(object sender, EventArgs e)
        {
            if (LiveChangesEnabled)
            {
                // The int? reading is widened to double?, so an absent reading stays null instead
                // of becoming zero.
                int? _temp_reading = Injector.ResponseTime;
                ReponseTime = _temp_reading.HasValue ? (double?)_temp_reading.Value : null;
            }
            else
                ReponseTime = null;
        }

        private void ApplyMeasurementSet(object sender, EventArgs e)
        {
            InjectorTemperature = Injector.BackFlowTemperature;
            FlowTemperature = Injector.FlowTemperature;
            OverflowTemperature = Injector.OverflowTemperature;
        }

        private void ApplyLiveChanges(object sender, EventArgs e)
        {
            // Returning early keeps the last rates, whereas ApplyOptionalReading clears its value
            // when live changes are off.
            if (!LiveChangesEnabled)
                return;
            FlowRate = Injector.FlowRate;
            OverflowRate = Injector.OverflowRate;
            RaiseFlowRatesChanged();
        }

        private void ApplyStatusValue(object sender, EventArgs e)
        {
            IsTestRunning = Injector.IsTestRunning;
        }

        private void ReadDetectedInjectorKind(object sender, EventArgs e)
        {
            // Kind and connection state are read together, but only one notification is raised
            // here.
            detectedInjectorKind = Injector.DetectedInjectorType;
            IsConnected = Injector.IsConnected;
            OnPropertyChanged(StringTable.rnf(42842));
        }

        public string DetectedInjectorType
        {
            get
            {
                // Solenoid and piezo return their own enum name; every other value returns the
                // not-defined name.
                switch (detectedInjectorKind)
                {
                    case DetectedInjectorTypes.INJECTOR_TYPE_SOLENOID:
                        return detectedInjectorKind.ToString();
                    case DetectedInjectorTypes.INJECTRO_TYPE_PIEZO:
                        return detectedInjectorKind.ToString();
                    case DetectedInjectorTypes.INJECTOR_TYPE_NOTDEFINED:
                        return DetectedInjectorTypes.INJECTOR_TYPE_NOTDEFINED.ToString();
                    default:
                        return DetectedInjectorTypes.INJECTOR_TYPE_NOTDEFINED.ToString();
                }
            }

            set { }
        }

        private void ApplyFlagState(object parameter)
        {
            // Without an injector the flag is left unchanged.
            if (Injector == null)
                return;
            // IsEnabled becomes true only when its current state as 0 or 1 equals the stored
            // integer: true (1) against a stored 1 gives true, and against 0 gives false.
            IsEnabled = (IsEnabled ? 1 : 0) == EmbeddedData.GetInt(0);
        }
    }
}
