/*
 * Base for device pollers that send commands through a shared communicator and track a polling
 * timeout. Subclasses supply Poll, and both send methods delegate to Communicator. The first
 * isPollingTimeoutElapsed call creates and starts a timer whose Elapsed handler sets a flag, and
 * ResetPollingTimeout restarts it and clears that flag. Enabling device polling registers this
 * instance with the communicator, and Dispose unregisters it.
 */
using System;
using System.Threading.Tasks;
using System.Timers;

namespace Cascade.Model
{
    public abstract class DevicePollerBase : DeviceBase, IDevicePoller, IDisposable
    {
        protected DevicePollerBase()
        {
        }

        protected DevicePollerBase(DeviceCommunication.DeviceCommunicator communicator)
        {
            Communicator = communicator;
        }

        public abstract Task Poll();

        public Task<TDeviceResponse> SendCommandWaitForResultAsync<TDeviceResponse>(DeviceCommand command) where TDeviceResponse : DeviceResponse
            => Communicator.SendCommandWaitForResultAsync<TDeviceResponse>(command);

        public Task<TDeviceResponse> SendCommandWaitForResultAsync<TDeviceResponse>(DeviceCommand command, int millisecondTimeout) where TDeviceResponse : DeviceResponse
            => Communicator.SendCommandWaitForResultAsync<TDeviceResponse>(command, millisecondTimeout);
        private bool timeout = false;
        public double PollingFrequency = EmbeddedData.GetDouble(17);
        private System.Timers.Timer PollingTimer;
        private bool pollingEnabled = false;


        public bool PollingEnabled { get => pollingEnabled; set => pollingEnabled = value; }

        public bool isPollingTimeoutElapsed()
        {
            if (PollingTimer == null)
            {
                PollingTimer = new System.Timers.Timer();
                PollingTimer.Elapsed += pollingTimeoutElapsed;
                // The interval is the embedded value divided by PollingFrequency, truncated to
                // whole milliseconds; for example, 10 over 4 gives 2.5, which becomes 2.
                PollingTimer.Interval = (int)(EmbeddedData.GetDouble(18) / PollingFrequency);
                PollingTimer.Start();
                timeout = false;
            }
            // The first call always returns false, because the flag is cleared as soon as the
            // timer starts.
            return timeout;
        }

        private void pollingTimeoutElapsed(object sender, ElapsedEventArgs e)
        {
            // Once set, the flag stays true until ResetPollingTimeout clears it.
            timeout = true;
        }

        public void ResetPollingTimeout()
        {
            if (PollingTimer != null)
            {
                PollingTimer.Stop();
                // With a zero frequency the timer stays stopped, so the flag is never set again.
                if (PollingFrequency != 0)
                {
                    PollingTimer.Interval = (int)(EmbeddedData.GetDouble(18) / PollingFrequency);
                    PollingTimer.Start();
                }
            }
            timeout = false;
        }

        public void Dispose()
        {
            IsDevicePollingEnabled = false;
        }

        public bool IsDevicePollingEnabled
        {
            // The communicator's registration list is the only record of this state.
            get => Communicator.PollerRegistered(this);
            set
            {
                if (value)
                {
                    Communicator.RegisterPoller(this);
                    return;
                }

                Communicator.UnregisterPoller(this);
            }
        }
    }
}
