/*
 * Adds thread-safe event subscription, a polling step, high-pressure pump control, test-completion
 * notification and a reading-scaling helper to the tester. Poll reads status first, then checks
 * free drive space unless the current test plan or manager type is excluded. Handlers for the
 * piezo-charge and test-done events are swapped into their backing fields with
 * compare-and-exchange, so concurrent add and remove calls keep each other's changes. Changes of
 * the active injector are forwarded as piezo-charge notifications.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
    {
        public event EventHandler InjectorPiezoChargesChanged
        {
            add
            {
                EventHandler current = injectorSelectedHandler;
                EventHandler previous;
                // Builds the new list from the snapshot and publishes it only if the field still
                // holds that snapshot; if another thread changed it in between, the loop retries
                // with the value it found.
                do
                {
                    previous = current;
                    var combined = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref injectorSelectedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = injectorSelectedHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    var remaining = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref injectorSelectedHandler, remaining, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Uses the same compare-and-exchange retry loop as the piezo-charge event, here on the
        /// test-done handler field.
        /// </summary>
        public event EventHandler TestDone
        {
            add
            {
                EventHandler current = testDoneHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    var combined = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref testDoneHandler, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = testDoneHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    var remaining = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref testDoneHandler, remaining, previous);
                }
                while (current != previous);
            }
        }
        
        /// <summary>
        /// Forwards to the handlers in the injectorIsaClassesChanged field, passing null instead of
        /// the received event arguments.
        /// </summary>
        private void RaiseStatusChanged(object sender, EventArgs e)
        {
            var handler = injectorIsaClassesChanged;
            if (handler == null) return;

            handler(sender, null);          
        }

        public Injector ActiveInjector
        {
            get { return activeInjector; }
            private set { activeInjector = value; }
        }

        /// <summary>
        /// Ignores senders that are not an Injector and raises the piezo-charge notification for
        /// the one that is.
        /// </summary>
        private void OnActiveInjectorChanged(object sender, EventArgs e)
        {
            var injector = sender as Injector;
            if (injector == null) return;

            RaiseInjectorPiezoChargesChanged(injector);
        }

        public override async Task Poll()
        {
            // Status is read on every poll, before any test-plan check can return early.
            await LocalReadStatusCallback(null);

            // Heaten and Spitzen test plans, and a manager whose runtime type has this exact name,
            // skip the drive space check.
            if (Main.TestPlan is HeatenTestPlan) return;
            if (Main.TestPlan is SpitzenTestPlan) return;
            if (Main.GetType().Name == "BoschTestPlanManager") return;

            await HardDriveSpaceIndicator.CheckDriveSpace();
        }

        public async Task SetHPPumpState(bool state, CrTestConfiguration config)
        {
            // Does nothing unless the measurement device is a CrDeviceBMA, and FlowTarget is
            // updated only in that case, before the device call.
            var device = this.MeasurementDevice as CrDeviceBMA;
            if (device == null) return;
            FlowTarget = state;

            await device.SetHPPumpState(state, this.FRMAddress, config);
        }

        public async Task OnTestDone()
        {
            // Handlers run synchronously on the caller's thread, so the returned task completes
            // once they return.
            if (this.testDoneHandler == null) return;

            this.testDoneHandler(this, new EventArgs());
        }

        private double ComputeScaledReading(int count, double frequency)
        {
            // Frequencies below the stored threshold are replaced by a stored fallback value
            // before dividing.
            if (frequency < EmbeddedData.GetDouble(13))
                frequency = EmbeddedData.GetDouble(70);

            // The multiplier and count are multiplied as integers before the division by the
            // double frequency, and the result is rounded to the stored number of digits.
            return Math.Round(EmbeddedData.GetInt(62) * count / frequency, EmbeddedData.GetInt(1));
        }
    }
}
