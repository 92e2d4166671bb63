/*
 * Builds a pulse-graph dialog with one graph entry per injector, leaving out VPR hardware. Each
 * entry gets a current-curve poller and, when the profile asks for it, a voltage-curve poller,
 * with their graphs grouped in a PulseGraphViewModel and wrapped in a SimpleGraphHelper. Pollers
 * start disabled, and SelectedInjector turns polling on only for the chosen entry's graphs. Poller
 * data raises a Resolution change, display-range edits go to the selected graph, and a connection
 * status change stops all polling. Closing the dialog detaches the handlers and disposes every
 * poller.
 */
using System;
using System.Collections.Generic;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using System.Linq;
using Cascade.Model.Coding;

namespace Cascade.ViewModel
{
    public class PulseSimpleGraphDialogViewModel : DialogViewModel
    {
        private PulseGraphViewModel _pulseGraphViewModel;

        public PulseGraphViewModel PulseGraphViewModel
        {
            get { return _pulseGraphViewModel; }
            set { _pulseGraphViewModel = value; }
        }

        /// <summary>
        /// Ends up holding the current-curve graph of the last injector built in the constructor,
        /// and Resolution reads from it.
        /// </summary>
        public PulseGraph pulseGraph;
        /// <summary>
        /// Only the newest poller is kept here, so the constructor can detach the handler from the
        /// previous one before replacing it.
        /// </summary>
        private PulseCurvePoller poller;
        private PulseCurvePoller voltagePoller;

        private int _ADCFrequency;

        public int ADCFrequency
        {
            get { return _ADCFrequency; }
            set
            {
                _ADCFrequency = value;
                NotifyPropertyChanged("ADCFrequency");
            }
        }

        public double Resolution
        {
            // Rounds to two decimals, so 0.12345 becomes 0.12. It reports 0 while no graph exists.
            get { return Math.Round(pulseGraph?.Resolution ?? 0, 2); }
        }

        /// <summary>
        /// Uses SelectedInjector without a null check, so changing the display range needs a
        /// selected injector.
        /// </summary>
        private void OnSeriesReset()
        {
            SelectedInjector.GraphViewModel.SetDisplayRange(_displayStartTime, _displayStopTime);
        }

        private double _displayStartTime;

        public double DisplayStartTime
        {
            get { return _displayStartTime; }
            set
            {
                _displayStartTime = value;
                OnSeriesReset();
                NotifyPropertyChanged("DisplayStartTime");
            }
        }

        private double _displayStopTime;

        public double DisplayStopTime
        {
            get { return _displayStopTime; }
            set
            {
                _displayStopTime = value;
                OnSeriesReset();
                NotifyPropertyChanged("DisplayStopTime");
            }
        }

        private SimpleGraphHelper _selectedInjector;

        public SimpleGraphHelper SelectedInjector
        {
            get { return _selectedInjector; }
            set
            {
                // Setting the same helper again does nothing, so it does not re-enable polling
                // that was switched off.
                if (value != _selectedInjector)
                {
                    if (_selectedInjector != null)
                    {
                        // Stops polling on every graph of the previous injector, current and
                        // voltage curves alike, so only one injector polls at a time.
                        foreach (PulseGraph graph in _selectedInjector.GraphViewModel.RegisteredGraphs)
                        {
                            graph.curvePoller.IsDevicePollingEnabled = false;
                        }
                    }
                    _selectedInjector = value;
                    // There is no null check here, so assigning null would throw after the old
                    // injector has already been stopped.
                    foreach (PulseGraph graph in _selectedInjector.GraphViewModel.RegisteredGraphs)
                    {
                        graph.curvePoller.IsDevicePollingEnabled = true;
                    }
                    NotifyPropertyChanged("SelectedInjector");
                }
            }
        }

        private int _polleCurveAveraginWindow;

        public int PolleCurveAveragingWindow
        {
            get { return _polleCurveAveraginWindow; }
            set
            {
                _polleCurveAveraginWindow = value;
                NotifyPropertyChanged("PolleCurveAveragingWindow");
            }
        }

        private bool _displayVoltage;

        public bool DisplayVoltage
        {
            get { return _displayVoltage; }
            set
            {
                _displayVoltage = value;
                NotifyPropertyChanged("DisplayVoltage");
            }
        }

        private List<SimpleGraphHelper> _pulseGraphViewModels;

        public List<SimpleGraphHelper> PulseGraphViewModels
        {
            get { return _pulseGraphViewModels; }
            set
            {
                _pulseGraphViewModels = value;
                NotifyPropertyChanged("PulseGraphViewModels");
            }
        }

        private bool _averaged;

        public bool Averaged
        {
            get { return _averaged;  }
            set
            {
                _averaged = value;
                // Pushes the flag to every registered graph of every helper and raises no change
                // notification. It relies on the list already being filled.
                foreach (var helper in PulseGraphViewModels)
                {
                    foreach (PulseGraph injector in helper.GraphViewModel.RegisteredGraphs)
                    {
                        injector.Averaged = value;
                    }
                }
            }
        }

        public PulseSimpleGraphDialogViewModel(DeviceCommunicator com, CrPulseProfile config, IReadOnlyList<Injector> injectors)
        {
            Title = "Pulse graph";
            PulseGraphViewModels = new List<SimpleGraphHelper>();
            com.ConnectionStatusChanged += ComOnConnectionStatusChange;

            // VPR injectors get no entry, so the list can end up empty.
            foreach (var injector in injectors.Where(i => i.HardwareVersion != HardwareVersion.VPR))
            {
                // Detaches the Resolution handler from the poller being replaced, so only the
                // last-created current poller stays subscribed.
                if (poller != null)
                    poller.DataChanged -= PollerOnHasData;
                // The device channel is zero-based and curve index 0 is the current curve;
                // injector channel 1 maps to 0. The voltage poller uses index 1.
                poller = new PulseCurvePoller(com, injector.ChannelNumber - 1, 0);
                poller.PollingFrequency = (int)ADCFrequencies.Frequency200;
                // Pollers start off, and only the SelectedInjector setter enables them.
                poller.IsDevicePollingEnabled = false;
                poller.DataChanged += PollerOnHasData;
                pulseGraph = new PulseGraph(poller);
                PulseGraphViewModel = new PulseGraphViewModel();
                PulseGraphViewModel.AddGraph(pulseGraph);
                // voltage curve
                {
                    // A voltage curve is added when ShowVoltage is Both or EntirePulse. Any other
                    // choice gives current only.
                    bool useVoltageCurve = (config.ShowVoltage == CrPulseProfile.VoltageChoice.Both);
                    if (!useVoltageCurve && config.ShowVoltage == CrPulseProfile.VoltageChoice.EntirePulse)
                    {
                        useVoltageCurve = true;
                    }
                    if (useVoltageCurve)
                    {
                        if(voltagePoller != null)
                            voltagePoller.DataChanged -= VoltagePollerDataRdy;
                        voltagePoller = new PulseCurvePoller(com, injector.ChannelNumber - 1, 1);
                        voltagePoller.PollingFrequency = (int)ADCFrequencies.Frequency200;
                        voltagePoller.IsDevicePollingEnabled = false;
                        voltagePoller.DataChanged += VoltagePollerDataRdy;
                        PulseGraphViewModel.AddGraph(new PulseGraph(voltagePoller));
                    }
                }

                var helper = new SimpleGraphHelper();
                helper.Name = "Injector #" + injector.ChannelNumber;
                helper.Color = injector.IDColor;
                // Captures the dispatcher of the thread running the constructor.
                helper.Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                helper.GraphViewModel = PulseGraphViewModel;
                PulseGraphViewModels.Add(helper);
            }

            // With no entries, nothing is selected and no poller is ever enabled.
            if(PulseGraphViewModels.Count> 0)
                SelectedInjector = PulseGraphViewModels.First();
            NotifyPropertyChanged("PulseGraphViewModel");

            // The profile's frequency is only stored for display. The pollers above always use the
            // fixed 200 setting.
            ADCFrequency = config.ADCFrequency;
            PolleCurveAveragingWindow = 10;
            // Set after the list is filled, because the setter walks every helper's graphs.
            Averaged = true;
            DialogIsClosed += OnDialogClosed;
            // Unsubscribes from the communicator on close, so it stops calling back into a closed
            // dialog.
            DialogIsClosed += (sender, args) => com.ConnectionStatusChanged -= ComOnConnectionStatusChange;
        }

        private void VoltagePollerDataRdy(object sender, EventArgs args)
        {
            NotifyPropertyChanged("Resolution");
        }

        /// <summary>
        /// Any status change disables polling for all injectors. Nothing here turns it back on;
        /// selecting a different injector does.
        /// </summary>
        private void ComOnConnectionStatusChange(object sender, EventArgs args)
        {
            foreach (var graph in PulseGraphViewModels)
            {
                foreach (PulseGraph graph2 in graph.GraphViewModel.RegisteredGraphs)
                {
                    graph2.curvePoller.IsDevicePollingEnabled = false;
                }
            }
        }

        private void PollerOnHasData(object sender, EventArgs args)
        {
            NotifyPropertyChanged("Resolution");
        }

        /// <summary>
        /// Detaches the Resolution handler from every poller, voltage pollers included, and then
        /// disposes each one.
        /// </summary>
        private void OnDialogClosed(object sender, EventArgs args)
        {
            foreach (var helper in PulseGraphViewModels)
            {
                foreach (PulseGraph graph in helper.GraphViewModel.RegisteredGraphs)
                {
                    graph.curvePoller.DataChanged -= PollerOnHasData;
                    graph.curvePoller.Dispose();
                }
            }
        }
    }
}
