/*
 * Searches downward for the smallest drive pulse width at which the active injector still flows.
 * StartDetection waits for test type 55 and a stable flow, then arms the search with a start width
 * and a step of 32. Flow meter readings drive CheckResults, which scales the step by how fast flow
 * is falling and lowers ActivePulseWidth. The search ends when flow drops below 0.5 or the width
 * falls below 64, copying the width to every injector and raising AnnounceEndOfDetection;
 * TestActive gates every step.
 */
using Cascade.Model.Testplans;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans.Valderia
{
    public partial class CrTesterValderiaMDPTester
    {
        public event EventHandler AnnounceEndOfDetection;
        public event EventHandler AnnounceNewPulseWidth;
        public bool TestActive = false;
        public int ActivePulseWidth = 0;

        private int pulsewidthStart;
        /// <summary>
        /// Readings counted since the last check; only CheckResults resets it.
        /// </summary>
        private uint measurementCount;

        /// <summary>
        /// Amount by which ActivePulseWidth drops at each check.
        /// </summary>
        private uint rate;
        /// <summary>
        /// Rounded flow and flow drop per step from the previous check, used to rescale the step.
        /// </summary>
        private double oldmeasurement;
        private double oldslope;

        private CrTester crTester;

        public CrTesterValderiaMDPTester(CrTester tester)
        {
            crTester = tester;
            // Each flow reading of the tester's flow meter is one measurement update.
            crTester.FlowMeter.FlowRatesChanged += HandleMeasurementUpdated;
        }

        /// <summary>
        /// Ends the detection: the minimum drive pulse width found on the active injector goes to
        /// every injector, and the end is announced.
        /// </summary>
        private async Task EnableDevicesByDevicePwmFindMaxHoldCommand()
        {
            // Cleared first so that later flow readings no longer run checks.
            TestActive = false;
            foreach (var inj in crTester.Injectors)
            {
                inj.MDPWidth = crTester.ActiveInjector.MDPWidth;
            }
            var ev = this.AnnounceEndOfDetection;
            if (ev != null)
            {
                ev(this, null);
            }
        }

        private void HandleMeasurementUpdated(object sender, EventArgs e)
        {
            if (TestActive == false)
            {
                return;
            }
            measurementCount += 1;
            // CheckResults sets the count back to 0, so each later check follows 13 more readings.
            if (measurementCount > 12)
            {
                CheckResults();
            }
        }

        /// <summary>
        /// Stop the current running test.
        /// </summary>
        public void StopDetection()
        {
            TestActive = false;
        }

        /// <summary>
        /// Start the testing process. The tester will automatically check results to determine when testing is complete.
        /// </summary>
        /// <param name="StartPulseWidth">The initial pulse width that testing begins at.</param>
        /// <param name="token">The token used to cancel the operation.</param>
        /// <returns>A task that completes once the detection has been set up.</returns>
        public async Task StartDetection(int StartPulseWidth, CancellationToken token)
        {
            crTester.HandleFlowRatesChangeLocally = false;
            try
            {
                await Task.Delay(100, token);
            }
            catch (TaskCanceledException)
            {
                return;
            }

            // Polls every 60 ms until the tester reports one of these test types. Only 55 goes on
            // to arm the search; the others return without arming it.
            while (crTester.TestType != 55 && crTester.TestType != 0 && crTester.TestType != 68 && crTester.TestType != 38 && crTester.TestType != 99)
            {
                try
                {
                    await Task.Delay(60, token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }

            if (crTester.TestType != 55)
            {
                return;
            }
            try
            {
                // If cancelled during this wait, TestActive stays false and no checks run.
                while (!crTester.ActiveInjector.FlowStable)
                {
                    await Task.Delay(60, token);
                }
            }
            catch (TaskCanceledException)
            {
                return;
            }
            foreach (var inj in crTester.Injectors)
            {
                // Widths are zeroed so that no injector keeps a result from an earlier search.
                inj.MDPWidth = 0;
            }
            TestActive = true;
            rate = 32;
            this.pulsewidthStart = StartPulseWidth;
            this.ActivePulseWidth = StartPulseWidth;
            oldslope = 0;
            oldmeasurement = 0;
        }

        private async void CheckResults()
        {
            measurementCount = 0;
            double? measurement = crTester.ActiveInjector.FlowRate;
            double currmeasurement = Math.Round(measurement.Value, 4);
            double difference = oldmeasurement - currmeasurement;
            // No slope is taken while the width is still the start width, or when flow did not
            // fall.
            if (difference > 0 && ActivePulseWidth != pulsewidthStart)
            {
                double currslope = difference / rate;
                if (oldmeasurement > 0)
                {
                    // The step grows as the drop per step flattens: rate 32, oldslope 0.03,
                    // currslope 0.02 gives slopechange 0.5, so rate becomes 48.
                    double slopechange = (oldslope - currslope) / currslope;
                    rate += (uint)(rate * slopechange);
                }
                oldslope = currslope;
            }
            oldmeasurement = currmeasurement;
            // Flow below 0.5 counts as stopped, so the current width is the result.
            if (currmeasurement < .5)
            {
                this.crTester.ActiveInjector.MDPWidth = this.ActivePulseWidth;
                this.EnableDevicesByDevicePwmFindMaxHoldCommand();
                return;
            }
            measurement = crTester.ActiveInjector.FlowRate;
            // Under 2.0 flow, the step is clamped to 1 so that the width nears the cutoff one unit
            // at a time.
            if (measurement < 2.0)
            {
                if (rate > 1)
                {
                    rate = 1;
                }
            }
            // An int minus a uint is evaluated as a long, so this test is signed. A step larger
            // than the width falls back to 2.
            if ((ActivePulseWidth - rate) < 0)
            {
                rate = 2;
            }

            this.ActivePulseWidth -= (int)rate;
            // Widths under 64 end the search with the lowered width as the result.
            if (this.ActivePulseWidth < 64)
            {
                this.crTester.ActiveInjector.MDPWidth = this.ActivePulseWidth;
                await this.EnableDevicesByDevicePwmFindMaxHoldCommand();
            }
            else
            {
                var ev = this.AnnounceNewPulseWidth;
                if (ev != null)
                {
                    ev(this, null);
                }
            }
        }
    }
}
