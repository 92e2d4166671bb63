/*
 * Queries a pressure reading through the shared device communicator, stores the current and target
 * pressure in public fields, and raises PressureChanged after each enabled poll so listeners can
 * read those fields.
 */
using Cascade.Model.DeviceCommunication;
using System;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class PressurePoller : DevicePollerBase, IDevicePoller
    {
        public event EventHandler PressureChanged;
        public double MaxPollingfrequency = 2;
        public double MinPollingfrequency = .25;

        public int CurrentPressure;
        public int CurrentTargetPressure;

        private void OnPressureChanged()
        {
            // Copying the delegate to a local stops a listener that unsubscribes between the null
            // check and the call from causing a NullReferenceException.
            var handler = PressureChanged;
            handler?.Invoke(this, null);
        }

        public PressurePoller(DeviceCommunication.DeviceCommunicator com) : base(com)
        {
            // Polling starts at the lower of the two frequency limits, 0.25.
            PollingFrequency = MinPollingfrequency;
        }

        public async Task InitializeAsync()
        {
            Communicator.UnregisterPoller(this);
        }

        public override async Task Poll()
        {
            if (!PollingEnabled)
                return;

            DeviceCommand com = new DeviceCommand();
            com.DeviceName = CrTester.DeviceName;
            com.Command = "pressure";
            PressureResponse r = await Communicator.SendCommandWaitForResultAsync<PressureResponse>(com, 500);
            // A null response keeps the previous readings, but the event below still fires.
            if (r != null)
            {
                CurrentPressure = r.CurrentPressure;
                CurrentTargetPressure = r.TargetPressure;
            }
            OnPressureChanged();
        }
    }
}
