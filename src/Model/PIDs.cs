using Cascade.Model.DeviceCommunication;
using System;
using System.ComponentModel;
using System.Linq;

namespace Cascade.Model
{
    public class PIDs : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public DeviceCommunicator communicator;
        double pid1Value;
        double pid2Value;
        double pid3Value;
        bool isSending;
        /// <summary>
        /// Constructor for PIDs Control System
        /// </summary>
        public PIDs(string cmd, DeviceCommunicator com)
        {
            communicator = com;
            CommandName = cmd;
            // This read is not awaited, so the values stay at zero until the device responds.
            get_pid_data();

        }
        /// <summary>
        /// Ask for PID values from the PC1. Updates Values that are being watched.
        /// </summary>
        public async void get_pid_data()

        {
            DeviceCommand cmd = new DeviceCommand();
            cmd.Command = "AESTRACT GET_ACTIVE_PIDS";
            cmd.Parameter = "WORKFLOW:" + CommandName;

            // get_pid_data writes the backing fields directly, so loading values raises
            // PropertyChanged without calling TriggerChange and never sends them back to the
            // device.
            var result = await communicator.SendCommandWaitForResultAsync<PIDResponse>(cmd);
            if (result is PIDResponse data)
            {
                pid1Value = data.pid1_proportional;
                OnPropertyChanged(nameof(pid1_proportional));
                pid2Value = data.pid2_integral;
                OnPropertyChanged(nameof(pid2_integral));
                pid3Value = data.pid3_differential;
                OnPropertyChanged(nameof(pid3_differential));
            }
        }

        /// <summary>
        /// Sends the current PID values to the device. While a send is pending the values are read back instead.
        /// </summary>
        private async void SendPidRequest()
        {
            // A change arriving while an earlier send is still awaited is not sent; the values are
            // re-read from the device instead, so a later edit can be overwritten by the device's
            // active values.
            if (isSending)
            {
                get_pid_data();
                return;
            }

            PidSettingsCommand cmd = new PidSettingsCommand();
            isSending = true;
            cmd.Command = "AESTRACT SET_PNEUMATICS_FORMAT";
            cmd.Parameter = "WORKFLOW:" + CommandName;
            cmd.PidProportional = pid1_proportional;
            cmd.PidIntegral = pid2_integral;
            cmd.PidDifferential = pid3_differential;

            // The 5000 is passed to SendCommandWaitForResultAsync; isSending stays true until that call
            // completes and is never cleared if it throws.
            await communicator.SendCommandWaitForResultAsync(cmd, 5000);
            isSending = false;
        }


        /// <summary>
        /// PID Numberic Output
        /// </summary>
        public double pid1_proportional
        {
            get { return pid1Value; }
            set { pid1Value = value; TriggerChange(nameof(pid1_proportional)); }
        }
        public double pid2_integral
        {
            get { return pid2Value; }
            set { pid2Value = value; TriggerChange(nameof(pid2_integral)); }
        }
        public double pid3_differential
        {
            get { return pid3Value; }
            // Only the differential setter skips equal values; setting the same proportional or
            // integral value still raises both events and starts a send.
            set { if (pid3Value == value)return; pid3Value = value; TriggerChange(nameof(pid3_differential)); }
        }

        public EventHandler pids_changed;
        public string CommandName;

        /// <summary>
        /// Order per change: pids_changed first, then PropertyChanged, then the send.
        /// </summary>
        private void TriggerChange(string a)
        {
            if (pids_changed != null)
                pids_changed(this, EventArgs.Empty);
            OnPropertyChanged(a);
            SendPidRequest();
        }
    }
}
