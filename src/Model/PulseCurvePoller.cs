/*
 * Requests a sampled pulse curve for one injector and coil from the device and keeps the latest
 * result in public fields. Poll builds a command from the poll window and averaging flag, awaits
 * the typed response, copies its scaling values and samples, then raises DataChanged.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class PulseCurvePoller : DevicePollerBase, IDevicePoller
    {
        public event EventHandler DataChanged;
        DebugLogger DL = null;
        public PulseCurvePoller(DeviceCommunicator com, int InjectorNumber, int CoilNumber)
        {
            this.InjectorNumber = InjectorNumber;
            coilNumber = CoilNumber;

            Communicator = com;

            // Field initializers run before this body, so PollingFrequency becomes 0.1 here.
            PollingFrequency = MaxPollingfrequency;
        }

        public double MaxPollingfrequency = 0.1;
        public double MinPollingfrequency = 0.1;

        public async Task InitializeAsync()
        {
            // Creates the logger only once, so repeated calls keep the existing instance.
            if (DL == null)
                DL = new DebugLogger("Valve");
        }
        List<int> curve;
        public List<int> Curve { set { curve = value; } get { return curve; } }
        public uint TimeStart;
        public uint StartGap;
        public double TimeConstant;
        public double ValueConstant;
        public int PollStartTime;
        public int PollStopTime;
        public int InjectorNumber;
        public int coilNumber;

        public bool averaged;

        public string GraphColor
        {
            get
            {
                // Both accessors throw, so callers must not read or bind this property.
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public bool PolleBIPOnly;

        public override async Task Poll()
        {
            PulseCurveCommand dt = null;
            PulseCurveResponse Pump = null;

            // The double negation means the command is sent only when EnableBIPonly() returns
            // true; otherwise Poll returns without changing any state.
            if (!(ValveResponsePoller.EnableBIPonly() == false))
            {
                dt = new PulseCurveCommand();
                dt.InjectorNumberToPoll = InjectorNumber;
                dt.CoilNumber = coilNumber;
                dt.StartTime = PollStartTime;
                dt.StopTime = PollStopTime;
                dt.Averaged = averaged;
                Pump = await Communicator.SendCommandWaitForResultAsync<PulseCurveResponse>(dt);

                // A null response leaves all previous values in place and raises no event.
                if (Pump != null)
                {
                    TimeConstant = Pump.TimeConstant;
                    ValueConstant = Pump.ValueConstant;
                    TimeStart = (uint)Pump.TimeStart;
                    StartGap = (uint)Pump.StartGap;
                    Curve = Pump.curve;
                    // Raised after every field is updated, so handlers read a consistent set; the
                    // event args are null.
                    DataChanged?.Invoke(this, null);
                }
            }
        }
    }
}
