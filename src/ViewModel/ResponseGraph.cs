/*
 * Turns each buffer the poller reports into points, keeps a rolling window of recent polls and
 * draws their combined responses as a count per time bin. The poller's DataChanged event drives
 * UpdateCurves, which fills PolledPointCurve and PolledAccumulatedPointCurve before Dirty and
 * SourcePulseUpdated run. GetGraphTraces later sorts the accumulated points into
 * TimePinLength-wide bins and emits one trace of bin centres and counts.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Threading.Tasks;

namespace Cascade.ViewModel
{
    public class ResponseGraph : GraphBase
    {
        public ResponseBufferPoller curvePoller;
        public List<Point> PolledPointCurve;
        public List<Point> PolledAccumulatedPointCurve;
        /// <summary>
        /// Number of polls kept in the rolling window; with 20, the plot sums the last 20 polls.
        /// </summary>
        public int PolleCurveAccumulationCount = 20;
        /// <summary>
        /// Width of each X bin in GetAveragedCurve; integer division also sets the bin centre, so 5
        /// gives an offset of 2.
        /// </summary>
        public int TimePinLength = 5;
        /// <summary>
        /// Rolling window ordered oldest first, so index 0 is the one dropped when the window is
        /// full.
        /// </summary>
        private List<List<Point>> _polledPointCurves = new List<List<Point>>();

        /// <summary>
        /// The height one response adds to its time bin, so a bin's height counts its responses.
        /// </summary>
        private const double DefaultPolledPointCurvePlotSize = 1;

        /// <summary>
        /// Draws the responses the poller reads each time it has new data.
        /// </summary>
        public ResponseGraph(ResponseBufferPoller poller)
        {
            curvePoller = poller;
            curvePoller.DataChanged += CurvePoller_DataChanged2;
        }

        /// <summary>
        /// Neither awaited method awaits anything, so both finish synchronously and the fields are
        /// set before the event handler calls Dirty.
        /// </summary>
        public async void UpdateCurves()
        {
            var updateTask = GetPointCurve(curvePoller.RBuffer);
            PolledPointCurve = await updateTask;

            AccumulatePolledPointCurves(PolledPointCurve);

            PolledAccumulatedPointCurve = await GetAccumulatedCurve();
        }        

        public event EventHandler SourcePulseUpdated;

        protected virtual void CurvePoller_DataChanged2(
            object sender, EventArgs e)
        {
            Debug.WriteLine("Injector number: " + curvePoller.InjectorNumber);

            UpdateCurves();
            Dirty();

            SourcePulseUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// Each buffer value becomes one point at X = value with unit height; counting per bin
        /// happens later in GetAveragedCurve.
        /// </summary>
        protected async Task<List<Point>> GetPointCurve<T>(List<T> input)
            where T : IConvertible
        {
            var outputPolledPoints = new List<Point>();

            for (var i = 0; i < input.Count; i++)
            {
                outputPolledPoints.Add(new Point(
                    Convert.ToDouble(input[i]),
                    DefaultPolledPointCurvePlotSize));
            }
            return outputPolledPoints;
        }

        private void AccumulatePolledPointCurves(List<Point> currentPointCurve)
        {
            // Trims the window to the limit if it was lowered, dropping the newest curves.
            while (this._polledPointCurves.Count > this.PolleCurveAccumulationCount)
            {
                this._polledPointCurves
                    .RemoveAt(this._polledPointCurves.Count - 1);
            }

            // When full, drop the oldest so the count equals the limit after adding: 20 curves
            // become 19, then 20.
            if (this._polledPointCurves.Count == this.PolleCurveAccumulationCount)
            {
                this._polledPointCurves.RemoveAt(0);
            }

            this._polledPointCurves.Add(currentPointCurve);
        }

        protected async Task<List<Point>> GetAccumulatedCurve()
        {
            var retVal = new List<Point>();

            foreach (var pointCurve in _polledPointCurves)
            {
                retVal.AddRange(pointCurve);
            }

            return retVal;
        }

        private List<Point> GetAveragedCurve(List<Point> input)
        {
            var output = new List<Point>();
            // Sorting puts points of one bin next to each other, so each bin needs only a
            // comparison with the last output point.
            var orderedInput = input.OrderBy(p => p.X).ToList();

            foreach (var point in orderedInput)
            {
                // The cast applies to point.X first: X = 12.7 gives 12 / 5 = 2, then 2 * 5 + 2 =
                // 12; X = 15 gives 17.
                var currentUnit = (int)point.X / TimePinLength;
                currentUnit = currentUnit * TimePinLength + TimePinLength / 2;

                var isFirstPoint = output.Count < 1;

                if (isFirstPoint)
                {
                    // Seeds the first bin at height zero; the branch below then raises it to one.
                    output.Add(new Point(currentUnit, 0));
                }

                var lastPoint = output.Last();
                if (lastPoint.X == currentUnit)
                {
                    // Bin X values only rise through output, so this finds the last element.
                    var sameSourceDataIndex =
                        output.FindIndex(p => p == lastPoint);

                    output[sameSourceDataIndex] = new Point(
                        lastPoint.X, lastPoint.Y + DefaultPolledPointCurvePlotSize);
                }
                else
                {
                    output.Add(new Point(
                        currentUnit, DefaultPolledPointCurvePlotSize));
                }
            }
            return output;
        }

        public override List<TraceWithBounds> GetGraphTraces()
        {
            var traces = new List<TraceWithBounds>();
            // Returns an empty list until there is a poller and a polled curve.
            if (curvePoller == null)
                 return traces;
            if (PolledPointCurve != null)
            {
                var sampledCurveInformation = new TraceWithBounds
                {
                    ResultTraces = new List<ResultTrace>()
                };

                var color = "#FF14909B";
                var resultTraceSnapshot = new ResultTrace
                {
                    Trace = new PointCollection(),
                    TraceColor = color,
                };

                sampledCurveInformation.GlobalTraceColor = color;

                //Add trace of playbacked polled pulses
                if (PolledAccumulatedPointCurve != null)
                    foreach (var point in GetAveragedCurve(PolledAccumulatedPointCurve))
                    {
                        resultTraceSnapshot.Trace.Add(new Point(point.X, point.Y));
                    }

                sampledCurveInformation.ResultTraces.Add(resultTraceSnapshot);

                traces.Add(sampledCurveInformation);
                return traces;
            }

            return traces;
        }
    }
}
