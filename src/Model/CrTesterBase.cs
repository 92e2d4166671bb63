/*
 * Abstract base for a device poller that runs tests through a communicator, exposing a pulse count
 * that only subclasses can set and a StatusChanged event. Subclasses implement test start and call
 * OnStatusChanged to notify subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Cascade.Model.DeviceCommunication;
using Cascade.ViewModel;

namespace Cascade.Model
{
    public abstract class CrTesterBase : DevicePollerBase
    {
        protected CrTesterBase(DeviceCommunicator communicator) : base(communicator)
        {
        }

        private int? _currentPulseCount;
        private EventHandler _statusChanged;

        /// <summary>
        /// Null until a subclass assigns it.
        /// </summary>
        public int? CurrentPulseCount
        {
            get { return _currentPulseCount; }
            protected set { _currentPulseCount = value; }
        }

        public event EventHandler StatusChanged
        {
            add
            {
                var original = _statusChanged;
                EventHandler assumed;
                // CompareExchange returns the field's actual value; if another thread changed it
                // since the read, the loop retries with that value, so concurrent subscriptions
                // are not lost.
                do
                {
                    assumed = original;
                    var replacement = (EventHandler)Delegate.Combine(assumed, value);
                    original = Interlocked.CompareExchange(ref _statusChanged, replacement, assumed);
                } while (assumed != original);
            }
            remove
            {
                var original = _statusChanged;
                EventHandler assumed;
                do
                {
                    assumed = original;
                    // Removing the last handler yields null.
                    var replacement = (EventHandler)Delegate.Remove(assumed, value);
                    original = Interlocked.CompareExchange(ref _statusChanged, replacement, assumed);
                } while (assumed != original);
            }
        }

        /// <summary>
        /// Sends the test sequence of the configuration to the tester.
        /// </summary>
        protected abstract Task<bool> StartTestInternalAsync(CrTestConfiguration config, bool useOxyBlade);

        protected virtual void OnStatusChanged()
        {
            // Copying to a local keeps a concurrent unsubscribe from nulling the delegate between
            // the check and the call.
            var handler = _statusChanged;
            if (handler == null)
                return;
            handler(this, EventArgs.Empty);
        }
    }
}
