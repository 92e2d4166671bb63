using Cascade.Model.DeviceCommunication;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Cascade.Model
{
    public class ResponseBufferPoller : DevicePollerBase, IDevicePoller
    {
        public event EventHandler DataChanged;

        public double MaxPollingfrequency = EmbeddedData.GetDouble(1);
        public double MinPollingfrequency = EmbeddedData.GetDouble(16);
        /// <summary>
        /// CoilNumber is accepted but never stored or used. Polling starts at MaxPollingfrequency.
        /// </summary>
        public ResponseBufferPoller(DeviceCommunicator com, int InjectorNumber, int CoilNumber)
        {
            this.InjectorNumber = InjectorNumber;
            Communicator = com;
            PollingFrequency = MaxPollingfrequency;
        }

        public async Task InitializeAsync()
        {
        }

        public List<int> RBuffer { get => rBuffer; set => rBuffer = value; }

        public string GraphColor { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        /// <summary>
        /// Does nothing while automatic polling is off: no command is sent, DataChanged is not
        /// raised and the polling timeout is not reset.
        /// </summary>
        public override async Task Poll()
        {
            if (IsDevicePollingEnabled)
            {
                var command = new ResponseBufferCommand();
                command.InjectorNumberToPoll = InjectorNumber;
                command.Command = StringTable.Get(42642);
                var _message = await Communicator.SendCommandWaitForResultAsync<ResponseBufferResponse>(command);

                // A null result leaves RBuffer holding the previous curve and raises no
                // DataChanged, but the polling timeout is still reset.
                if (_message != null)
                {
                    RBuffer = _message.curve;
                    if (DataChanged != null)
                    {
                        // Listeners receive null event args and must read RBuffer for the new
                        // curve.
                        DataChanged(this, null);
                    }
                }

                ResetPollingTimeout();
            }
        }

        public int InjectorNumber;
        private List<int> rBuffer;
    }

}
