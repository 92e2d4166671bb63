using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Resources;
using System.Windows;
using System.Windows.Threading;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Coding;
using Cascade.Model.Testplans;


namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        private async void On_connect()
        {
            await crTester.enableAutomaticSolenoidAndInputsUpdates();

            // Removing before adding keeps one subscription when connect runs again, so the
            // handlers do not fire twice per event.
            crTester.PiezoInjectorSettingsChanged -= ApplyPiezoInjectorSettings;
            crTester.PiezoInjectorSettingsChanged += ApplyPiezoInjectorSettings;
            crTester.InjectorOperationChanged -= ApplyInjectorOperation;
            crTester.InjectorOperationChanged += ApplyInjectorOperation;
            crTester.InjectorPiezoChargesChanged -= HandleInjectorSelected;
            crTester.InjectorPiezoChargesChanged += HandleInjectorSelected;

            ControlsEnabled.Value = true;
            ControlsVisible.Value = true;

            crTester.ThermoController.DeviceTemperaturesChanged -= OnTemperaturesChanged;
            crTester.ThermoController.DeviceTemperaturesChanged += OnTemperaturesChanged;

            FlowMeter.CrTester = crTester;
            RefreshCrTester();
            isConnected = true;
            UpdateCommands();
            pollingTimer.Start();

            await LoadTestPlanAsync();

            // The connected devices' settings are read before they are used.
            await Setup();

            EEPROMSettingViewModel setting;
            try
            {
                // First throws InvalidOperationException when no device or group matches; the
                // catch below turns that into 0.
                setting = this.Settings.AllSettings.First(d => d.DeviceName == "D").Settings.First(s => s.Label == "C");
                // Only a missing device or group falls back to 0; a value that is not an integer
                // throws FormatException, which escapes this method.
                EepromSettingValue = Convert.ToInt32(setting.Value.ToString());
            }
            catch (InvalidOperationException e)
            {
                EepromSettingValue = 0;
            }

            modelRoot.startIO();

            RefreshSteps();
        }


        /// <summary>
        /// Also serves as the retry timer's Tick handler, so it runs again every three seconds
        /// until stopping cyclic comms succeeds.
        /// </summary>
        private async void On_comms_lost(Object sender, System.EventArgs e)
        {
            if (DPPConnectionWatchdog == null)
            {
                // Created once on first loss and reused, so the Tick handler is attached only
                // once.
                DPPConnectionWatchdog = new DispatcherTimer();
                DPPConnectionWatchdog.Interval = new TimeSpan(0, 0, 3);
                DPPConnectionWatchdog.Tick += On_comms_lost;
            }

            // Stopping first means a tick cannot fire again while the asynchronous stop below is
            // still running.
            DPPConnectionWatchdog.Stop();

            debuglogger.log("On_comms_lost");
            isConnected = false;
            UpdateCommands();

            if (communicator != null)
            {

                // While openingProtection is set nothing is stopped and the timer is not
                // restarted, so no retry is scheduled.
                if (communicator.openingProtection == false)
                {
                    bool stopsuccess = await communicator.StopCyclicCommsAsync();

                    if (stopsuccess == false)
                    {
                        DPPConnectionWatchdog.Start();
                    }
                }
            }
        }


        private async void OpenTestPlanSelection(object sender)
        {
            // The common rail makers, each with its factory plans listed before the dialog shows them.
            var manufacturers = new List<CrManufacturer> { new CrManufacturerBosch(), new CrManufacturerBoschNew(), new CrManufacturerBoschDCI2(), new CrManufacturerBridelix(), new CrManufacturerSiemens(), new CrManufacturerFenberen(), new CrManufacturerHEUI(), new CrManufactureriArt(), new CrManufacturerValderia() };
            foreach (var maker in manufacturers)
                await maker.GetInjectorsList();
            TestPlanSelectionBaseDialogViewModel dialog = new TestPlanSelectionDialogViewModel(LastSearch, manufacturers);
            dialog.Closed += DialogViewModel_Closed;
            dialog.ShowModal = true;
            ShowDialog(dialog);
        }


        private async void RunDiagnostics(object sender)
        {
            await crTester.runDiagnostics();
        }


        public BindableFlag ControlsEnabled { get; } = new BindableFlag();

        public BindableFlag ControlsVisible { get; } = new BindableFlag();

        /// <summary>
        /// The integer the device's "C" setting held when the module connected; 0 when it has none.
        /// </summary>
        public int EepromSettingValue { get; set; }

        private void RefreshCrTester() => NotifyPropertyChanged(nameof(crTester));

        /// <summary>
        /// Loads the selected manufacturer's plan again once the device is connected.
        /// </summary>
        private Task LoadTestPlanAsync()
        {
            ApplyManufacturer(Manufacturer);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Hands the module's devices to the settings (Setup) and, when asked, shows them. The
        /// settings dialog has one device list, so the start index is not used.
        /// </summary>
        private async Task ConfigureAsync(bool showSettings, int startIndex)
        {
            await Setup();
            if (showSettings)
            {
                Settings.ShowModal = true;
                ShowDialog(Settings);
            }
        }

        private async void Configure(object sender)
        {
            await ConfigureAsync(true, 0);
        }
    }

    /// <summary>
    /// A switch the module's view binds to (controls enabled, controls visible).
    /// </summary>
    public class BindableFlag : ViewModel
    {
        private bool flagValue;

        public bool Value
        {
            get => flagValue;
            set
            {
                flagValue = value;
                NotifyPropertyChanged();
            }
        }
    }
}
