/*
 * A view-model for one flow channel that exposes an Injector's readings and settings for binding
 * and passes selected values on to it and to a CrTester. The constructor wires a toggle command,
 * enables the channel and starts a one-second dispatcher timer that calls OnModelChanged.
 * Assigning Injector copies its enabled state and channel number and then subscribes handlers to
 * its change events, which feed the cached fields behind the getters. Injector must be set before
 * PiezoVoltage or PiezoEnergy is written, and CrTester before a non-null ISAClass is written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    public partial class FlowChannelViewModel : ViewModel
    {
        public bool LiveChangesEnabled;
        private DispatcherTimer refreshTimer;
        private ICommand toggleIsEnabledCommand;

        private CrTester crTesterValue;
        private double cachedFlowValue;
        private double cachedResistance;
        private Tuple<string, BoschISAClass> isaClassValue;
        private Injector injectorValue;
        private DetectedInjectorTypes detectedInjectorKind;
        private int channelNumberValue;
        private EventHandler crTesterChanged;
        private double? flowRateValue;
        private double? overflowRateValue;
        private double currentValue;
        private double averageValue;
        private IList<double> codingBounds;
        private bool isSampling;
        private bool showTargetValues;
        private bool showMeasuredValues;
        private IList<double> energySamples;
        private IList<double> flowSamples;
        private bool enabledFlag;
        private bool connectedFlag;
        private double? injectorTempValue;
        private double? endValue;
        private double? minimumValue;
        private double? maximumValue;
        private double? cachedMdpWidth;
        private string additionalResults = "";
        private double? detectedPulseWidth;
        private double? resistance;
        private bool isBusy;
        private EventHandler enabledChangedHandler;
        private bool flowChannelEnabled;
        private bool isInjectorSelected;
        private double lastReading;

        public FlowChannelViewModel()
        {
            // The command runs ApplyFlagState, and the channel starts out enabled until an
            // Injector assignment overwrites IsEnabled with the injector's own state.
            ToggleIsEnabledCommand = new RelayCommand(ApplyFlagState);
            IsEnabled = true;

            // DispatcherTimer ticks on the dispatcher of the thread that created it, so
            // OnModelChanged runs on that thread and can touch bound state directly.
            refreshTimer = new DispatcherTimer();
            // The TimeSpan arguments are days, hours, minutes and seconds, giving a one-second
            // interval.
            refreshTimer.Interval = new TimeSpan(0, 0, 0, 1);
            refreshTimer.Tick += OnModelChanged;
            // The timer starts as soon as the view-model is constructed, before any Injector or
            // CrTester is assigned.
            refreshTimer.Start();
        }

        public ICommand ToggleIsEnabledCommand
        {
            get
            {
                return toggleIsEnabledCommand;
            }
            set
            {
                toggleIsEnabledCommand = value;
            }
        }

        public CrTester CrTester
        {
            get { return crTesterValue; }
            set { crTesterValue = value; }
        }

        public double PiezoVoltage
        {
            // The getter returns the cached field, which this setter does not write.
            get { return cachedFlowValue; }
            set
            {
                // Injector must be assigned before this setter runs. The value reaches the tester
                // through the injector's PiezoVoltageChanged.
                Injector.PiezoVoltage = value;
                NotifyOfPropertyChange(() => PiezoVoltage);
            }
        }
        
        public double PiezoEnergy
        {
            get { return cachedResistance; }
            set
            {
                // Injector must be assigned first. The value goes to the injector and is also kept
                // for the getter.
                Injector.PiezoEnergy = value;
                cachedResistance = value;
                NotifyOfPropertyChange(() => PiezoEnergy);
            }
        }

        public Tuple<string, BoschISAClass> ISAClass
        {
            get { return isaClassValue; }
            set
            {
                isaClassValue = value;
                // Only a non-null tuple is forwarded, and the tester is written only when its
                // class differs from Item2. A null CrTester makes this line throw.
                if (value != null && CrTester.SelectedIsaClass != value.Item2)
                    CrTester.SelectedIsaClass = value.Item2;
                NotifyOfPropertyChange(() => ISAClass);
            }
        }
        
        public Injector Injector
        {
            get { return injectorValue; }
            set
            {
                injectorValue = value;

                // Removing the handlers first means assigning the same injector again does not add
                // a second subscription to these six events; removing a handler that was never
                // added does nothing. A null value throws here.
                injectorValue.IsEnabledChanged -= RefreshChannelState;
                injectorValue.IsConnectedChanged -= ReadDetectedInjectorKind;
                injectorValue.IsTestRunningChanged -= ApplyStatusValue;
                injectorValue.FlowRatesChanged -= ApplyLiveChanges;
                injectorValue.TemperaturesChanged -= ApplyMeasurementSet;
                injectorValue.ResponseTimeChanged -= ApplyOptionalReading;

                // The enabled state and channel number are copied once; afterwards enabled-state
                // changes arrive through RefreshChannelState.
                IsEnabled = injectorValue.IsEnabled;
                ChannelNumber = injectorValue.ChannelNumber;

                injectorValue.IsEnabledChanged += RefreshChannelState;
                // The injector's detected type is announced through IsConnectedChanged.
                injectorValue.IsConnectedChanged += ReadDetectedInjectorKind;
                injectorValue.IsTestRunningChanged += ApplyStatusValue;
                injectorValue.FlowRatesChanged += ApplyLiveChanges;
                injectorValue.TemperaturesChanged += ApplyMeasurementSet;
                injectorValue.ResponseTimeChanged += ApplyOptionalReading;
                injectorValue.MDPChanged += CacheMdpWidth;
                injectorValue.ISAClassChanged += RefreshDetectedValue;
                injectorValue.PiezoVoltageChanged += CacheFlowValue;
                injectorValue.PiezoEnergyChanged += RefreshResistanceCache;
                injectorValue.ResistanceChanged += ApplyResistanceCorrection;
            }
        }
    }
}
