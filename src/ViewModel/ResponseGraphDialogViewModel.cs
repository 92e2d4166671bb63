/*
 * Builds a dialog that shows one response graph per enabled injector and lets the user pick which
 * injector's graphs the device polls. The constructor creates a poller, a graph and a
 * PulseGraphViewModel for each enabled injector, and wraps each set in a SimpleGraphHelper list.
 * Selecting a helper turns IsDevicePollingEnabled on for its graphs and off for the previous
 * helper's graphs. Pin length, averaging count and display range go only to the selected
 * injector's graphs, while Voltage is written into the shared EEPROM settings and reparsed.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cascade.ViewModel
{
    public class ResponseGraphDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Reassigned once per enabled injector in the constructor, so it ends up holding the last
        /// injector's view model; the per-injector instances live in PulseGraphViewModels.
        /// </summary>
        private PulseGraphViewModel _PulseGraphViewModel;

        public PulseGraphViewModel PulseGraphViewModel
        {
            get { return _PulseGraphViewModel; }
            set { _PulseGraphViewModel = value; }
        }
        /// <summary>
        /// pulseGraph and _ResponseBufferPoller likewise keep only the last enabled injector's
        /// instances once the constructor loop ends.
        /// </summary>
        public ResponseGraph pulseGraph;
        private ResponseBufferPoller _ResponseBufferPoller;
        public EEPROMDeviceViewModel Settings;

        /// <summary>
        /// Start and stop are always sent as a pair, so a change to either end resends both, to the
        /// selected injector's graphs.
        /// </summary>
        private void UpdateDisplayRange()
        {
            SelectedInjector.PulseGraphViewModel.SetDisplayRange(_DisplayStartTime, _DisplayStopTime);
        }

        private int _PinLength;
        public int PinLength
        {
            get
            {
                return _PinLength;
            }

            set
            {
                // Values below 1 are raised to 1, so 0 or -5 become 1; only the selected
                // injector's graphs receive the new pin length, and other injectors' graphs keep
                // their earlier value.
                _PinLength = value >= 1 ? value : 1;
                foreach (ResponseGraph g in SelectedInjector.PulseGraphViewModel.RegisteredGraphs)
                {
                    g.TimePinLength = _PinLength;
                }
                RaisePropertyChanged(nameof(PinLength));
            }
        }
        private double _Voltage;
        public double Voltage
        {
            get
            {
                return _Voltage;
            }

            set
            {
                // Clamps to 0..42, so 50 becomes 42 and -3 becomes 0, before the value is written
                // as decimal text into the matching EEPROM setting.
                _Voltage = value < 0 ? 0 : value > 42 ? 42 : value;
                EEPROMSettingViewModel voltageSetting = Settings.Settings.FirstOrDefault(s => s.Label == "BTERM_CMC_SET1_Voltage1 (uC)");
                voltageSetting.Value = _Voltage.ToString();
                // Removing and re-adding the same setting moves it to the end of
                // Settings.Settings.
                Settings.Settings.Remove(voltageSetting);
                Settings.Settings.Add(voltageSetting);
                // ParseVData reads the settings collection, so it runs only after the new value is
                // stored.
                EEPROMSettingsParser.ParseVData(Settings);
                RaisePropertyChanged(nameof(Voltage));
            }
        }
        private int _AverageCount;

        public int AverageCount
        {
            get
            {
                return _AverageCount;
            }

            set
            {
                // Same floor of 1 as PinLength; the count becomes PolleCurveAccumulationCount on
                // the selected injector's graphs only.
                _AverageCount = value >= 1 ? value : 1;
                foreach (ResponseGraph g in SelectedInjector.PulseGraphViewModel.RegisteredGraphs)
                {
                    g.PolleCurveAccumulationCount = _AverageCount;
                }
                RaisePropertyChanged(nameof(AverageCount));
            }
        }
        private double _DisplayStartTime;

        public double DisplayStartTime
        {
            get
            {
                return _DisplayStartTime;
            }

            set
            {
                // The field is stored before UpdateDisplayRange runs because that method reads
                // both backing fields.
                _DisplayStartTime = value;
                UpdateDisplayRange();
                RaisePropertyChanged(nameof(DisplayStartTime));
            }
        }
        private double _DisplayStopTime;

        public double DisplayStopTime
        {
            get
            {
                return _DisplayStopTime;
            }

            set
            {
                _DisplayStopTime = value;
                UpdateDisplayRange();
                RaisePropertyChanged(nameof(DisplayStopTime));
            }
        }
        private SimpleGraphHelper _SelectedInjector;

        public SimpleGraphHelper SelectedInjector
        {
            get
            {
                return _SelectedInjector;
            }

            set
            {
                //Should always be an item in the list so not null but to be safe we should handle it.
                if (value == _SelectedInjector)
                {
                    return;
                }
                //We don't want to keep polling unregistered graphs or else outputs will be corrupted.
                if (_SelectedInjector != null)
                {
                    foreach (ResponseGraph g in _SelectedInjector.PulseGraphViewModel.RegisteredGraphs)
                    {
                        g.curvePoller.IsDevicePollingEnabled = false;
                    }
                }
                
                _SelectedInjector = value;

                // A null selection only disables the old graphs, leaving no injector with device
                // polling on.
                if (_SelectedInjector != null)
                {
                    foreach (ResponseGraph g in _SelectedInjector.PulseGraphViewModel.RegisteredGraphs)
                    {
                        g.curvePoller.IsDevicePollingEnabled = true;
                    }
                }

                RaisePropertyChanged(nameof(SelectedInjector));
            }
        }
        private List<SimpleGraphHelper> _PulseGraphViewModels;
        public List<SimpleGraphHelper> PulseGraphViewModels
        {
            get
            {
                return _PulseGraphViewModels;
            }

            set
            {
                _PulseGraphViewModels = value;
                RaisePropertyChanged(nameof(PulseGraphViewModels));
            }
        }

        /// <summary>
        /// Needs the voltage label in the settings and at least one enabled injector; otherwise a
        /// First call throws InvalidOperationException.
        /// </summary>
        public ResponseGraphDialogViewModel(DeviceCommunicator com, IReadOnlyList<Injector> injectors, EEPROMDeviceViewModel settings)
        {
            Settings = settings;
            // Setting the backing field directly skips the Voltage setter, so opening the dialog
            // neither rewrites the setting nor calls ParseVData.
            _Voltage = UnitTranslator.HexStepToMicrovolts(Settings.Settings.Where(s => s.Label == "BTERM_CMC_SET1_Voltage1 (uC)").First().Value);
            PulseGraphViewModels = new List<SimpleGraphHelper>();
            com.ConnectionStatusChanged += Communicator_Reconnected;
            Title = "Response Graph";
            foreach(Injector inj in injectors.Where((i)=> i.IsEnabled))
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // The poller takes a zero-based index, so injector channel 1 maps to index 0.
                _ResponseBufferPoller = new ResponseBufferPoller(com, inj.ChannelNumber - 1, 0);
#pragma warning restore CS0618 // Type or member is obsolete
                _ResponseBufferPoller.PollingFrequency = 30.0;
                pulseGraph = new ResponseGraph(_ResponseBufferPoller);
                PulseGraphViewModel = new PulseGraphViewModel();
                PulseGraphViewModel.RegisterGraph(pulseGraph);

                SimpleGraphHelper helper = new SimpleGraphHelper();
                helper.Name = "Injector " + inj.ChannelNumber.ToString();
                helper.Color = inj.IDColor;
                helper.PulseGraphViewModel = PulseGraphViewModel;
                PulseGraphViewModels.Add(helper);

                // PollingEnabled is set on every injector's poller, while IsDevicePollingEnabled
                // is turned on only for the selected one by the SelectedInjector setter.
                _ResponseBufferPoller.PollingEnabled = true;
            }
            // List<T> raises no change notification on Add, so the list is announced again once
            // filled.
            RaisePropertyChanged(nameof(PulseGraphViewModels));

            // Since _SelectedInjector is still null, this assignment disables nothing and enables
            // device polling for the first injector's graphs.
            SelectedInjector = PulseGraphViewModels.First();
            // Both values come from that injector's first graph and go straight into the backing
            // fields, skipping the setters' floors and their writes back to the graphs.
            _PinLength = (_SelectedInjector.PulseGraphViewModel.RegisteredGraphs.FirstOrDefault() as ResponseGraph).TimePinLength;
            _AverageCount = (_SelectedInjector.PulseGraphViewModel.RegisteredGraphs.FirstOrDefault() as ResponseGraph).PolleCurveAccumulationCount;
            // Both events run Dialog_Closed, which only clears flags, so running it twice changes
            // nothing more.
            Closing += Dialog_Closed;
            Closed += Dialog_Closed;
            // A closed dialog no longer restarts its pollers when the communicator reconnects.
            Closed += (sender, args) => com.ConnectionStatusChanged -= Communicator_Reconnected;
        }

        /// <summary>
        /// Runs on every ConnectionStatusChanged event, whatever the new status, and sets
        /// PollingEnabled on all injectors' graphs; IsDevicePollingEnabled stays as the selection
        /// left it.
        /// </summary>
        private void Communicator_Reconnected(object sender, EventArgs e)
        {
            foreach (SimpleGraphHelper helper in PulseGraphViewModels)
            {
                foreach (ResponseGraph graph in helper.PulseGraphViewModel.RegisteredGraphs)
                {
                    graph.curvePoller.PollingEnabled = true;
                }
            }
        }

        /// <summary>
        /// Turns IsDevicePollingEnabled off for every injector's graphs and leaves PollingEnabled
        /// unchanged.
        /// </summary>
        private void Dialog_Closed(object sender, EventArgs e)
        {
            foreach (SimpleGraphHelper helper in PulseGraphViewModels)
            {
                foreach (ResponseGraph graph in helper.PulseGraphViewModel.RegisteredGraphs)
                {
                    graph.curvePoller.IsDevicePollingEnabled = false;
                }
            }
        }
    }
}
