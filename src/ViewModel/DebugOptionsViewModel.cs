/*
 * Backs a debug dialog that reads and writes device tuning values through a DeviceCommunicator.
 * Setting spring compensation or any of the three pressure-correction values sends the new value
 * to the device at once, then raises a change notification. GetData asks the device for current
 * values and for each PID group. Pressure-correction writes do nothing until GetPressureCorrection
 * has had a response and set pressureCorrectionLoaded. The communicator setter has to run before
 * any command is used, because it also builds the PID groups bound to that communicator.
 */
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using System;
using System.Windows;
using System.Windows.Input;

namespace Cascade.ViewModel
{
    public class DebugOptionsViewModel : DialogViewModel
    {
        private double SpringCompensation_m;
        private double PressureCorrection_m;
        private double PressureSupplyVoltage_m;
        private double PressureSenosorNominal_m;
        private Visibility DebugVisible_m;
        private DeviceCommunicator communicator_m;
        /// <summary>
        /// Gate for SetPressureCorrection; only GetPressureCorrection assigns it, after a non-null
        /// response.
        /// </summary>
        private bool pressureCorrectionLoaded;
        private CrModuleViewModel crtesterview_m;
        private CrTester crtester_m;
        /// <summary>
        /// When true, each CrTester status event copies the tester's current pressure into
        /// crtesterview.
        /// </summary>
        private bool SetPressureToZeroLevel_m;
        private bool liveChanges_m;

        public ICommand ForceReconnect { get; private set; }
        public ICommand Bootloader { get; private set; }
        public ICommand ShowDebugOptions { get; private set; }
        public PIDs main_pids { get; set; }
        public PIDs pressure_pids { get; set; }
        public PIDs piezo_voltage_pids { get; set; }
        public PIDs negative_pids { get; set; }
        public PIDs boost_pids { get; set; }
        public PIDs current_pids { get; set; }
        public PIDs first_pids { get; set; }

        public double SpringCompensation
        {
            get
            {
                return SpringCompensation_m;
            }
            set
            {
                SpringCompensation_m = value;
                // SetSpringCompensation is async void, so it returns at its first pending await;
                // the notification below is raised while the send may still be in flight.
                SetSpringCompensation();
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(45252));
            }
        }

        public double PressureCorrection
        {
            get
            {
                return PressureCorrection_m;
            }
            set
            {
                PressureCorrection_m = value;
                // Each of the three pressure setters sends all three current values together, not
                // just the one that changed.
                SetPressureCorrection();
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(45487));
            }
        }

        public double PressureSupplyVoltage
        {
            get
            {
                return PressureSupplyVoltage_m;
            }
            set
            {
                PressureSupplyVoltage_m = value;
                SetPressureCorrection();
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(45419));
            }
        }
        public double PressureSenosorNominal
        {
            get
            {
                return PressureSenosorNominal_m;
            }
            set
            {
                PressureSenosorNominal_m = value;
                SetPressureCorrection();
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(45779));
            }
        }
        public Visibility DebugVisible
        {
            get
            {
                return DebugVisible_m;
            }
            private set
            {
                DebugVisible_m = value;
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(45685));
            }
        }

        public DeviceCommunicator communicator
        {
            get
            {
                return communicator_m;
            }
            set
            {
                // Every new communicator replaces all seven PID groups with fresh instances bound
                // to it, dropping any PID data loaded through the old one.
                communicator_m = value;
                main_pids = new PIDs(StringTable.rnf(46157), value);
                pressure_pids = new PIDs(StringTable.rnf(46020), value);
                piezo_voltage_pids = new PIDs(StringTable.rnf(46118), value);
                negative_pids = new PIDs(StringTable.rnf(45865), value);
                boost_pids = new PIDs(StringTable.rnf(46088), value);
                current_pids = new PIDs(StringTable.rnf(46132), value);
                first_pids = new PIDs(StringTable.rnf(45953), value);
            }
        }

        public async void GetSpringCompensation()
        {
            DeviceCommand command = new DeviceCommand();
            command.DeviceName = StringTable.rnf(46906);
            command.Command = StringTable.rnf(47059);
        }

        public async void SetSpringCompensation()
        {
            SpringCompensationCommand command = new SpringCompensationCommand();
            command.DeviceName = StringTable.rnf(45785);
            command.Command = StringTable.rnf(45811);
            command.springCompensation = SpringCompensation;
            // The response is awaited but not checked, unlike the pressure-correction write.
            await communicator.SendCommandWaitForResultAsync(command, EmbeddedData.GetInt(96));
        }

        public async void SetPressureCorrection()
        {
            // Keeps the device from receiving values before they have been read back from it.
            if (!pressureCorrectionLoaded)
            {
                return;
            }
            PressureCorrectionCommand pressureCorrectionCommand = new PressureCorrectionCommand();
            pressureCorrectionCommand.DeviceName = StringTable.rnf(45493);
            pressureCorrectionCommand.Command = StringTable.rnf(45105);
            pressureCorrectionCommand.PresssureCorrection = PressureCorrection;
            pressureCorrectionCommand.PressureSensorNominal = PressureSenosorNominal;
            pressureCorrectionCommand.PressureSensorSupplyVoltage = PressureSupplyVoltage;
            DeviceResponse deviceResponse = await communicator.SendCommandWaitForResultAsync(pressureCorrectionCommand, EmbeddedData.GetInt(96));
            // A null response is only logged; the local fields keep the new value even though the
            // device may not have it.
            if (deviceResponse == null)
            {
                ErrorLogger.Log(StringTable.rnf(45445));
            }
        }

        /// <summary>
        /// A null response leaves all three values and the load flag as they were.
        /// </summary>
        public async void GetPressureCorrection()
        {
            DeviceCommand command = new DeviceCommand();
            command.DeviceName = StringTable.rnf(46846);
            command.Command = StringTable.rnf(46771);
            PressureCorrectionResponse response = await communicator.SendCommandWaitForResultAsync<PressureCorrectionResponse>(command, EmbeddedData.GetInt(96));
            if (response != null)
            {
                // The flag is set from an embedded value rather than a literal, so whether writes
                // are enabled after a load depends on it.
                pressureCorrectionLoaded = EmbeddedData.GetInt(1) != 0;
                // Backing fields are written directly instead of through the properties, so
                // loading does not call SetPressureCorrection and echo the values back to the
                // device.
                PressureCorrection_m = response.PresssureCorrection;
                PressureSenosorNominal_m = response.PressureSensorNominal;
                PressureSupplyVoltage_m = response.PressureSupplyVoltage;
                // Three notifications, one for each of the three fields just loaded, so bound
                // views refresh without going through the setters.
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(46607));
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(46633));
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(46827));
            }
        }

        public CrModuleViewModel crtesterview
        {
            get
            {
                return crtesterview_m;
            }
            private set
            {
                crtesterview_m = value;
            }
        }

        public CrTester crtester
        {
            get
            {
                return crtester_m;
            }
            set
            {
                crtester_m = value;
                // Each assignment adds a handler to the new tester's StatusChanged event.
                crtester_m.StatusChanged += new EventHandler(OnCrTesterUpdated);
            }
        }

        public bool SetPressureToZeroLevel
        {
            get
            {
                return SetPressureToZeroLevel_m;
            }
            set
            {
                SetPressureToZeroLevel_m = value;
                // Runs the handler once right away, so turning the flag on updates the readout
                // without waiting for the tester's next status event.
                OnCrTesterUpdated(this, null);
            }
        }

        public bool liveChanges
        {
            get
            {
                return liveChanges_m;
            }
            set
            {
                liveChanges_m = value;
            }
        }

        /// <summary>
        /// Nothing is sent to the device here, because communicator is not set until later; the
        /// commands only capture methods that use it when invoked.
        /// </summary>
        public DebugOptionsViewModel(CrModuleViewModel cr)
        {
            crtesterview = cr;
            ForceReconnect = new RelayCommand(new Action<object>(ForceReconnect_Command));
            ShowDebugOptions = new RelayCommand(new Action<object>(btn_get_message_queue_Click));
            // The device is asked to enter its bootloader, as the firmware update asks it.
            Bootloader = new RelayCommand(async o => await communicator.SendCommandWaitForResultAsync(new DeviceCommand { DeviceName = Root.DeviceName, Command = "bootloader" }));
            liveChanges = false;
            DebugVisible = Visibility.Collapsed;
            // The dialog starts hidden, and the debug section starts collapsed.
            ShowModal = false;
        }

        private async void btn_get_message_queue_Click(object a)
        {
            // Sent without a timeout argument, unlike the value commands, and the response is
            // discarded.
            DeviceCommand c = new DeviceCommand();
            c.DeviceName = StringTable.rnf(45073);
            c.Command = StringTable.rnf(45165);
            await communicator.SendCommandWaitForResultAsync(c);
        }

        public async void ForceReconnect_Command(object s)
        {
            // The reconnect is awaited inside async void, so an exception from it is not returned
            // to the command's caller.
            await communicator.Reconnect();
        }

        private void OnCrTesterUpdated(object sender, EventArgs e)
        {
            // With the flag off, status events leave the readout untouched.
            if (!SetPressureToZeroLevel_m)
            {
                return;
            }
            // The module's pressure readout follows the tester's current pressure level.
            crtesterview.CurrentPressureReadout = crtester_m.CurrentPressure;
        }

        public void GetData()
        {
            // Each Get call returns at its first await, so the device requests below are issued
            // back to back without waiting for earlier responses.
            GetSpringCompensation();
            GetPressureCorrection();
            // The null-conditional call skips groups that are still null, which is the case for
            // all of them if communicator has never been set.
            foreach (PIDs pids in new[] { main_pids, pressure_pids, piezo_voltage_pids, negative_pids, boost_pids, current_pids, first_pids })
                pids?.get_pid_data();
        }
    }
}
