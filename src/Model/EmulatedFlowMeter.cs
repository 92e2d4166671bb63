/*
 * Simulates a flow meter. A dispatcher timer fires every 125 ms, computes noisy sine-based flow
 * and overflow rates from the seconds since construction, stores them and raises FlowRatesChanged.
 */
using System;
using System.Windows.Threading;

namespace Cascade.Model
{
    /// <summary>
    /// A class that emulates a flow meter.
    /// </summary>
    public class EmulatedFlowMeter : IFlowMeter
    {
        private DispatcherTimer _timer;
        private DateTime _firsttime;
        private Random _random;
        private double _rateBase = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmulatedFlowMeter"/> class.
        /// </summary>
        public EmulatedFlowMeter()
        {
            _timer = new DispatcherTimer();
            _timer.Tick += _timer_Tick;
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 125);
            _timer.Start();
            _firsttime = DateTime.Now;
            _random = new System.Random();
            // Random phase offset in [0, 16384) that keeps the overflow sine out of step with the
            // flow sine.
            _rateBase = _random.NextDouble() * 128 * 128;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            TimeSpan ts = DateTime.Now - _firsttime;
            double seconds = ts.TotalSeconds;

            // The constants net to 96, so the flow rate spans 86 (sine -10, noise 0) to 126 (sine
            // +10, noise 20).
            double q = 200
                       + Math.Sin(seconds * 128) * 10
                       - 67
                       + _random.NextDouble() * 20
                       - 37;
            this.FlowRate = q;

            // The constants net to 86, giving a range of 76 to 116.
            double o = 190
                       + Math.Sin(_rateBase + seconds * 118) * 10
                       - 67
                       + _random.NextDouble() * 20
                       - 37;
            this.OverflowRate = o;

            OnFlowRatesChanged();
        }

        public double FlowRate { get; private set; }

        public double OverflowRate { get; private set; }

        public event EventHandler FlowRatesChanged;

        /// <summary>
        /// Raises the <see cref="FlowRatesChanged"/> event.
        /// </summary>
        protected virtual void OnFlowRatesChanged()
        {
            // Copying to a local keeps a handler removed after the null check from causing a null
            // call.
            EventHandler h = FlowRatesChanged;

            if (h == null)
                return;

            h(this, EventArgs.Empty);
        }
    }
}
