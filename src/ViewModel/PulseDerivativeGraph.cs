using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;


namespace Cascade.ViewModel
{
    /// <summary>
    /// This class inherits the GraphBase class. It is for displaying the derivative ROI graph within the UI.
    /// </summary>
    public partial class PulseDerivativeGraph : GraphBase
    {
        #region Members
        /// <summary>
        /// This list represents the second polled points curve of the graph.
        /// </summary>
        private List<Point> polledSecondDerivativePointCurve;

        /// <summary>
        /// This list represents the first polled points curve of the graph.
        /// </summary>
        private List<Point> polledFirstDerivativePointCurve;

        /// <summary>
        /// This is the source pulse graph that is used to calculate the derivative.
        /// </summary>
        public PulseGraph SourcePulseGraph;

        /// <summary>
        /// This value represents the observed step for the first derivative calculation.
        /// </summary>
        public double FirstDerivativeStep;

        /// <summary>
        /// This value represents the observed step for the second derivative calculation.
        /// </summary>
        public double SecondDerivativeStep;

        /// <summary>
        /// This value controls the width of the gaussian distribution function.  The larger the value, the wider the gaussian bell curve.
        /// </summary>
        public double gausswidth;

        /// <summary>
        /// A global accessor for a calculated value, the Begining Integration Period (BIP).
        /// </summary>
        private double _BIPValue;

        /// <summary>
        /// A list of points used to manage the ROI window.
        /// </summary>
        private List<Point> ROIPoints;

        /// <summary>
        /// A list value representing the Integral provided by the ROI calculation.
        /// </summary>
        private List<double> ROIIntegral;

        /// <summary>
        /// An unsigned integer value representing the total points in the ROIIntegral array.
        /// </summary>
        private uint ROIIntegralTotalSamples;

        /// <summary>
        /// A double value representing the peak of the second derivative within the ROI window, used as the amplitude of the fitted curve.
        /// </summary>
        private double minimumValue;

        #endregion

        #region MemberFunctions
        /// <summary>
        /// The derivatives follow the source pulse: they are recomputed each time it is updated.
        /// </summary>
        public PulseDerivativeGraph(PulseGraph source)
        {
            SourcePulseGraph = source;
            polledFirstDerivativePointCurve = new List<Point>();
            polledSecondDerivativePointCurve = new List<Point>();
            source.SourcePulseUpdated += CollectionChangedHandler;
        }

        /// <summary>
        /// A function to respond to a collection change event.
        /// </summary>
        /// <param name="sender">An object representing the invoker of the event.</param>
        /// <param name="e">Event Arguments to the event.</param>
        private void CollectionChangedHandler(object sender, EventArgs e)
        {
            // The derivatives are recomputed from the source pulse on every collection change. The
            // first derivative must be computed before the second, because the second pass reads
            // the first pass's output.
            polledFirstDerivativePointCurve = CalculateDerivativeCurve(SourcePulseGraph.PolledPointCurve, FirstDerivativeStep, EmbeddedData.GetDouble(17));
            // Only this second pass sets last, so only the second derivative is taken as its magnitude
            // before scaling.
            polledSecondDerivativePointCurve = CalculateDerivativeCurve(polledFirstDerivativePointCurve, SecondDerivativeStep, EmbeddedData.GetDouble(14), true);
            Dirty();
        }

        /// <summary>
        /// A function to calculate the derivative curve point between points.
        /// </summary>
        /// <param name="pointSamples">A list of points to perform the calculation with.</param>
        /// <param name="step">The distance between the points.</param>
        /// <param name="gausswidth">The factor that the calculated slope is scaled with.</param>
        /// <returns>Returns a polled curve list of points representing the derivative between the points.</returns>
        private List<Point> CalculateDerivativeCurve(List<Point> pointSamples, double step, double gausswidth)
        {
            return CalculateDerivativeCurve(pointSamples, step, gausswidth, false);
        }

        /// <summary>
        /// A function to calculate the derivative curve point between points.
        /// </summary>
        /// <param name="pointSamples">A list of points to perform the calculation with.</param>
        /// <param name="step">The distance between the points.</param>
        /// <param name="gausswidth">The factor that the calculated slope is scaled with.</param>
        /// <param name="last">A boolean value to determine if this is the last calculation.</param>
        /// <returns>Returns a polled curve list of points representing the derivative between the points.</returns>
        private List<Point> CalculateDerivativeCurve(List<Point> pointSamples, double step, double gausswidth, bool last)
        {
            // The output has exactly one point per input sample, with the same X values in the
            // same order. Only Y is replaced by the scaled slope.
            List<Point> retVal = new List<Point>();
            double stpo2 = step / 2.0;

            foreach (Point p in pointSamples)
            {
                // Both lookups take the first sample whose X exceeds a bound, so they assume the
                // samples are sorted by ascending X. For example, with step 4 and p.X 10,
                // leftPoint is the first sample past 8 and rightPoint the first past 12.
                Point leftPoint = pointSamples.Find((o) => o.X > p.X - stpo2);
                int rightIndex = pointSamples.FindIndex((o) => o.X > p.X + stpo2);
                Point rightPoint = rightIndex >= 0 ? pointSamples[rightIndex] : pointSamples[pointSamples.Count - 1];
                // This is a central difference over roughly one step, centred on p, rather than a
                // slope between neighbouring samples.
                double dx = rightPoint.X - leftPoint.X;
                double p2val = dx != 0.0 ? (rightPoint.Y - leftPoint.Y) / dx : 0.0;
                p2val = last ? Math.Abs(p2val) : p2val;
                retVal.Add(new Point(p.X, gausswidth * p2val));
            }

            return retVal;
        }

        /// <summary>
        /// A property to handle the global accessor for the BIP value.
        /// </summary>
        public double BIPValue
        {
            get { return _BIPValue; }
            set
            {
                _BIPValue = value;
                // The event fires on every assignment, even when the value is unchanged, and it
                // passes null event arguments.
                if (BIPChanged == null) return;
                BIPChanged(this, null);
            }
        }

        /// <summary>
        /// The event handler for a BIPChanged event.
        /// </summary>
        public event EventHandler BIPChanged;

        /// <summary>
        /// An asynchronous function to get the BIP value.
        /// </summary>
        /// <param name="WindowBeginning">A double value representing the beginning of a ROI window.</param>
        /// <param name="WindowEnd">A double value representing the end of a ROI window.</param>
        /// <returns>Returns a task value for the asynchronous function.</returns>
        public async Task<double> GetBIPValue(double WindowBeginning, double WindowEnd)
        {
            // On an empty curve or an empty window, 0.0 is returned and BIPValue, ROIPoints and
            // minimumValue keep their previous values.
            if (polledSecondDerivativePointCurve.Count < 1)
                return 0.0;

            // The bounds are strict, so samples lying exactly on WindowBeginning or WindowEnd are
            // excluded.
            List<Point> ROIAfterBounds = polledSecondDerivativePointCurve.FindAll((o) => o.X > WindowBeginning && o.X < WindowEnd);
            List<Point> ROIDerivativePoints = new List<Point>();
            if (ROIAfterBounds.Count < 1)
                return 0.0;

            // The window maximum of the second derivative is used as the amplitude of every fitted
            // curve tried below.
            double WindowMax = ROIAfterBounds.Max((o) => o.Y);

            foreach (Point point in ROIAfterBounds)
            {
                // Each window sample is tried as the curve centre. The resulting Y is how far a
                // curve centred there deviates from the window data, scaled by a constant.
                ROIDerivativePoints.Add(new Point(point.X, GetDerivValueAtPoint(ROIAfterBounds, point.X, WindowMax) * EmbeddedData.GetDouble(13)));
            }

            // These are stored so that GetGraphTraces can draw the fitted curve using the same
            // amplitude.
            minimumValue = WindowMax;
            ROIPoints = ROIDerivativePoints;

            double WindowMin = ROIDerivativePoints.Min((o) => o.Y);
            // The BIP is the candidate centre with the smallest scaled value. On ties, Find
            // returns the first such point, which is the earliest X.
            double BIPPosition = ROIDerivativePoints.Find((o) => o.Y == WindowMin).X;

            if (BIPValue < WindowBeginning)
                BIPValue = BIPPosition;
            // Assigning here raises BIPChanged, so listeners are notified before the task
            // completes.
            BIPValue = BIPPosition;

            return BIPValue;
        }

        /// <summary>
        /// A function to get the value of a gaussian bell curve at a position.
        /// </summary>
        /// <param name="x">The position to evaluate the curve at.</param>
        /// <param name="center">The center of the bell curve.</param>
        /// <param name="amplitude">The height of the bell curve.</param>
        /// <param name="width">The width of the bell curve.</param>
        /// <returns>Returns a double value containing the value of the bell curve at the position.</returns>
        private double GetUrefDerivative(double x, double center, double amplitude, double width)
        {
            // The curve is centred at center and peaks at amplitude when x equals center. Its
            // spread grows with width.
            return amplitude * Math.Exp(EmbeddedData.GetDouble(57) * (Math.Pow(x - center, 2.0) / (2.0 * Math.Pow(width, 2.0))));
        }

        /// <summary>
        /// A function to get the mean squared deviation between the reference points and a fitted curve.
        /// </summary>
        /// <param name="referencePointSamples">A list of reference points with which to compare the fitted curve.</param>
        /// <param name="xcenter">A double value representing the center of the fitted curve.</param>
        /// <param name="amplitude">A double value representing the amplitude of the fitted curve.</param>
        /// <returns>Returns a double value for the mean squared deviation.</returns>
        private double GetDerivValueAtPoint(List<Point> referencePointSamples, double xcenter, double amplitude)
        {
            // The caller guarantees a non-empty list, since GetBIPValue returns early when the
            // window has no samples. This keeps the division at the end from being by zero.
            int referencePointSampleCount = 0;

            double retVal = 0.0;

            referencePointSampleCount = referencePointSamples.Count;

            foreach (Point currentReference in referencePointSamples)
            {
                // Every candidate is measured against the whole window using the shared gausswidth
                // field, not a per-call width.
                retVal += Math.Pow(currentReference.Y - GetUrefDerivative(currentReference.X, xcenter, amplitude, gausswidth), 2.0);
            }

            return retVal / referencePointSampleCount;
        }
        #endregion

        /// <summary>
        /// A function to setup the initial graph configurations.
        /// </summary>
        public override List<TraceWithBounds> GetGraphTraces()
        {
            TraceWithBounds DerivativeCurveTrace = new TraceWithBounds();
            DerivativeCurveTrace.GlobalTraceColor = "#f2cd37";
            DerivativeCurveTrace.ResultTraces = new List<ResultTrace>();

            ResultTrace SmoothedPointsTrace = new ResultTrace();
            SmoothedPointsTrace.TraceColor = "#0eeb01";
            // The traces receive copies, so later recalculation replaces the lists without
            // changing what the chart already holds.
            SmoothedPointsTrace.Trace = new PointCollection(polledFirstDerivativePointCurve);

            ResultTrace MaxMinTrace;
            MaxMinTrace = new ResultTrace();
            MaxMinTrace.TraceColor = "#f2cd37";
            MaxMinTrace.Trace = new PointCollection(polledSecondDerivativePointCurve);

            ResultTrace ROIDerivativeTrace;
            ROIDerivativeTrace = new ResultTrace();
            ROIDerivativeTrace.TraceColor = "#f2cd37";
            ROIDerivativeTrace.TraceType = TraceType.Scatter;
            ROIDerivativeTrace.TraceScalingMode = TraceScaling.AdditiveAutoScaling;
            ROIDerivativeTrace.Trace = new PointCollection();

            ResultTrace ROIDataTrace;
            ROIDataTrace = new ResultTrace();
            ROIDataTrace.TraceColor = "#f2cd37";
            ROIDataTrace.Trace = new PointCollection();

            foreach (Point p in SourcePulseGraph.PolledPointCurve)
            {
                // The fitted curve is evaluated across the full source pulse, not just the ROI
                // window. Before any BIP calculation, BIPValue and minimumValue are both 0.
                ROIDataTrace.Trace.Add(new Point(p.X, GetUrefDerivative(p.X, BIPValue, minimumValue, gausswidth)));
            }
            // The vertical BIP marker is drawn only for a positive BIP, so the 0.0 returned for an
            // empty window shows no marker.
            if (BIPValue > 0.0)
            {
                ROIDerivativeTrace.Trace.Add(new Point(BIPValue, EmbeddedData.GetDouble(57)));
                ROIDerivativeTrace.Trace.Add(new Point(BIPValue, EmbeddedData.GetDouble(17)));
                // The marker trace is added first when it is present, ahead of the curve traces.
                DerivativeCurveTrace.ResultTraces.Add(ROIDerivativeTrace);
            }

            DerivativeCurveTrace.ResultTraces.Add(SmoothedPointsTrace);
            DerivativeCurveTrace.ResultTraces.Add(MaxMinTrace);
            DerivativeCurveTrace.ResultTraces.Add(ROIDataTrace);

            List<TraceWithBounds> retVal = new List<TraceWithBounds>();
            retVal.Add(DerivativeCurveTrace);
            return retVal;
        }
    }
}
