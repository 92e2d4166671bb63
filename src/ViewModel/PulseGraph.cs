/*
 * Draws the curve read by a pulse curve poller as one coloured trace. The constructor subscribes
 * to the poller's DataChanged event; each notification rebuilds PolledPointCurve from the poller's
 * Curve samples, marks the graph dirty and raises SourcePulseUpdated. GetGraphTraces then reads
 * the cached curve, prefixes StartGap flat points and shifts the samples right by StartGap. A
 * derivative graph built from this instance is created the first time it is requested and reused
 * afterwards.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Cascade.ViewModel
{
    public class PulseGraph : GraphBase
    {
        #region Properties

        public PulseCurvePoller curvePoller;

        public List<Point> PolledPointCurve;

        /// <summary>
        /// The X spacing between consecutive samples, or 0 when no poller is attached.
        /// </summary>
        public double Resolution
        => curvePoller == null ? 0 : curvePoller.TimeConstant;

        bool averaged;
        public bool Averaged
        {
            get => averaged;
            set
            {
                // The poller's flag is set first, so a null poller throws and leaves the local
                // field unchanged.
                curvePoller.averaged = value;
                averaged = value;
            }
        }

        public event EventHandler SourcePulseUpdated;

        /// <summary>
        /// Stays null until DerivativeGraph is first read, then holds that one instance.
        /// </summary>
        private PulseDerivativeGraph derivativeGraph;

        /// <summary>The derivative graph computed from this pulse, made on first use.</summary>
        public PulseDerivativeGraph DerivativeGraph => derivativeGraph ??= new PulseDerivativeGraph(this);

        /// <summary>
        /// The coil 0 (pulse) curve is drawn in the graph's colour, the other coils in LocalColour.
        /// </summary>
        public string GlobalColour => GraphColor;

        /// <summary>
        /// Colour for coils above zero; nothing here assigns it, so it is null until a caller does.
        /// </summary>
        public string LocalColour { get; set; }

        /// <summary>
        /// Draws the curve the poller reads each time it has new data.
        /// </summary>
        public PulseGraph(PulseCurvePoller poller)
        {
            curvePoller = poller;
            // From here on the poller holds a reference to this graph through the handler.
            curvePoller.DataChanged += CurvePoller_DataChanged2;
        }

        #endregion Properties

        #region Event Handler

        public async void UpdateCurves()
        {
            // GetPointCurve never awaits, so this completes synchronously and replaces the list
            // with a new one rather than editing it in place.
            PolledPointCurve = await GetPointCurve(curvePoller.Curve);
        }

        protected virtual void CurvePoller_DataChanged2(object sender, EventArgs e)
        {
            ErrorLogger.Log("Pulse data changed, injector " + curvePoller.InjectorNumber + ", coil " + curvePoller.coilNumber);

            UpdateCurves();
            // Marked dirty only after the curve is assigned, so the next redraw reads the fresh
            // points.
            Dirty();

            // Listeners get null event args.
            SourcePulseUpdated?.Invoke(this, null);
        }
        #endregion EventHandler

        #region Methods

        /// <summary>
        /// Sample i maps to X = TimeStart + i·TimeConstant and Y = ValueConstant·value, converted
        /// through IConvertible; with TimeStart 0, TimeConstant 0.25 and ValueConstant 2, the value
        /// 5 at index 4 becomes (1, 10).
        /// </summary>
        protected async Task<List<Point>> GetPointCurve<T>(List<T> input) where T : IConvertible
        {
            var result = new List<Point>();
            int index;

            for (index = 0; index < input.Count; index++)
                result.Add(new Point(curvePoller.TimeStart + (index * curvePoller.TimeConstant),
                    curvePoller.ValueConstant * Convert.ToDouble(input[index])));

            return result;
        }

        /// <summary>
        /// Each point's Y is replaced by the mean Y of every point whose X is strictly within
        /// windowWidth/2 of it, including itself; the scan covers the whole list for each point. A
        /// width of zero or less leaves the window empty and the average becomes NaN.
        /// </summary>
        protected async Task<List<Point>> GetSmoothedCurve(List<Point> input, double windowWidth)
        {
            var result = new List<Point>();

            foreach (Point current in input)
            {
                double half = windowWidth / 2;

                List<Point> items = input.Where(a => a.X > current.X - half && a.X < current.X + half).ToList();
                double y = items.Sum(a => a.Y) / items.Count;

                result.Add(new Point(current.X, y));
            }

            return result;
        }

        public override List<TraceWithBounds> GetGraphTraces()
        {
            List<TraceWithBounds> result = new List<TraceWithBounds>();

            #region TraceWithBounds

            if (curvePoller != null)
            {
                string traceColour;

                // Coils numbered above zero take LocalColour; coil 0 or below takes the global
                // colour.
                if (curvePoller.coilNumber > 0)
                    traceColour = LocalColour;
                else
                    traceColour = GlobalColour;

                TraceWithBounds bounds = new TraceWithBounds
                {
                    ResultTraces = new List<ResultTrace>(),
                    GlobalTraceColor = traceColour
                };

                #endregion TraceWithBounds

                #region Source Pulse

                ResultTrace trace = new ResultTrace
                {
                    Trace = new System.Windows.Media.PointCollection(),
                    TraceColor = traceColour
                };

                long index;
                // Flat lead-in at X = 0 to StartGap−1 in whole steps; StartGap 2 adds (0,0) and
                // (1,0).
                for (index = 0; index < curvePoller.StartGap; index += 1)
                    trace.Trace.Add(new Point(index, 0.0));

                // No polled curve yet: the trace built so far is discarded and the list stays
                // empty.
                if (PolledPointCurve == null)
                    return result;

                foreach (Point current in PolledPointCurve)
                    trace.Trace.Add(new Point(current.X + curvePoller.StartGap, current.Y));

                #endregion Source Pulse

                #region ResultTrace

                bounds.ResultTraces.Add(trace);

                // The result holds at most one bounds entry, carrying this single trace.
                result.Add(bounds);

                return result;
            }
            else
                return result;

            #endregion ResultTrace
        }

        #endregion Methods
    }
}
