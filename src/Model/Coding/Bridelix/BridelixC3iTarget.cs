/*
 * Stores per-pressure target curves of delivery against pulse width, serialized as repeated
 * PressureTarget elements, and turns them into graph traces. GetTargetCurve and SetTargetFromCurve
 * convert between stored TargetCurvePoint lists and WPF Points, with X as pulse width and Y as
 * delivery. GetGraphTraces builds one trace per pressure and, when C3i is set, adds lower and
 * upper bound traces derived from line fits of that pressure's own curve.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Cascade.Model.Coding.Bridelix
{
    [XmlRoot("BridelixC3iTarget")]
    public class BridelixC3iTarget : BridelixTarget
    {
        /// <summary>
        /// Starts as an empty list from the constructor so SetTargetFromCurve can append on a new
        /// object; XML loading can replace it through the setter.
        /// </summary>
        private List<PressureTargetCurve> targets;

        [XmlElement("PressureTarget")]
        public List<PressureTargetCurve> Targets
        {
            get { return targets; }
            set { targets = value; }
        }

        /// <summary>
        /// Not serialized, so it has to be assigned after loading; while it is null, GetGraphTraces
        /// returns traces with empty bound collections.
        /// </summary>
        [XmlIgnore]
        public BridelixC3i C3i;

        public BridelixC3iTarget()
        {
            Targets = new List<PressureTargetCurve>();
        }

        /// <summary>
        /// Takes the first curve whose pressure matches exactly, so the caller must pass a pressure
        /// that exists in Targets and gets back a fresh copy of its points.
        /// </summary>
        public List<Point> GetTargetCurve(int pressure)
        {
            PressureTargetCurve curve = Targets.Find(a => a.Pressure == pressure);
            List<Point> returnCurve = new List<Point>();

            foreach (var p in curve.TargetCurve)
            {
                returnCurve.Add(new Point(p.PulseWidth, p.Delivery));
            }

            return returnCurve;
        }

        /// <summary>
        /// Returns true as soon as any curve starts with zero delivery, and false when Targets is
        /// null or no curve does; each curve needs at least one point for First to succeed.
        /// </summary>
        public virtual bool CheckTargetValidity()
        {
            bool atLeastThreeZeroCurves = false;
            if (Targets != null)
            {
                foreach (var t in Targets)
                {
                    if (t.TargetCurve.First().Delivery == 0)
                    {
                        atLeastThreeZeroCurves = true;
                        break;
                    }
                }
            }

            return atLeastThreeZeroCurves == true;
        }

        /// <summary>
        /// Always appends, so an existing curve at the same pressure stays and GetTargetCurve keeps
        /// finding that earlier one.
        /// </summary>
        public void SetTargetFromCurve(List<Point> curve, int pressure)
        {
            PressureTargetCurve targetCurve = new PressureTargetCurve();
            TargetCurvePoint tcp;

            targetCurve.Pressure = pressure;
            targetCurve.TargetCurve = new List<TargetCurvePoint>();

            foreach (Point p in curve)
            {
                tcp = new TargetCurvePoint();
                tcp.PulseWidth = p.X;
                tcp.Delivery = p.Y;

                targetCurve.TargetCurve.Add(tcp);
            }

            Targets.Add(targetCurve);
        }

        /// <summary>
        /// Produces one TraceWithBounds per stored curve, in Targets order, each with its single
        /// result trace drawn in GraphColor.
        /// </summary>
        public override List<Cascade.ViewModel.TraceWithBounds> GetGraphTraces()
        {
            Cascade.ViewModel.TraceWithBounds graphTwb; 
            Cascade.ViewModel.ResultTrace resultTrace;

            List<Cascade.ViewModel.TraceWithBounds> graphTraces = new List<Cascade.ViewModel.TraceWithBounds>();

            foreach (PressureTargetCurve p in Targets)
            {
                
                graphTwb = new Cascade.ViewModel.TraceWithBounds();
                graphTwb.ResultTraces = new List<Cascade.ViewModel.ResultTrace>();
                graphTwb.LowerBoundTrace = new PointCollection();
                graphTwb.GlobalTraceColor = nameof(Colors.Black);
                graphTwb.UpperBoundTrace = new PointCollection();

                resultTrace = new Cascade.ViewModel.ResultTrace();
                resultTrace.TraceColor = GraphColor;
                resultTrace.Trace = new PointCollection();

                #region calculate bound curves
                // These stay zero when C3i is null, and the bound points are then skipped.
                double minStartX = 0;
                double minEndX = 0;
                double maxStartX = 0;
                double maxEndX = 0;
                double minLinearX = 0;
                double maxLinearX = 0;
                double linSlope = 0;
                double minLinearY = 0;
                double maxSlope = 0;
                double maxOffset = 0;
                double minSlope = 0;
                double minOffset = 0;

                if (C3i != null)
                {
                    CurveParams cp;
                    // The line fits are taken from this curve's own points at its pressure, so each
                    // pressure gets its own bounds.
                    cp = BridelixC3i.CalculateLinearParametersForCurve(GetTargetCurve(p.Pressure), p.Pressure, C3i.injector);

                    // Above 29, the start at delivery 0 comes from the low_q fit and the end at
                    // delivery 16 from the high_q fit; at 29 or below, the c2i fit supplies both
                    // ends.
                    if (p.Pressure > 29)
                    {
                        minLinearX = cp.low_q_linear_part.GetWidth(0f);
                        maxLinearX = cp.high_q_linear_part.GetWidth(16f);

                        // The pilot limits shift the start width and the main limits shift the end
                        // width, giving a narrower and a wider line on either side of the fit.
                        minStartX = cp.low_q_linear_part.GetWidth(0f) + p.PulseOffsetNegativeLimit(BridelixTargetPulseType.PilotPulse);
                        maxStartX = cp.low_q_linear_part.GetWidth(0f) + p.PulseOffsetPositiveLimit(BridelixTargetPulseType.PilotPulse);

                        minEndX = cp.high_q_linear_part.GetWidth(16f) + p.PulseOffsetNegativeLimit(BridelixTargetPulseType.MainPulse);
                        maxEndX = cp.high_q_linear_part.GetWidth(16f) + p.PulseOffsetPositiveLimit(BridelixTargetPulseType.MainPulse);
                    }
                    else
                    {
                        minLinearX = cp.c2i_q_linear_part.GetWidth(0f);
                        maxLinearX = cp.c2i_q_linear_part.GetWidth(16f);

                        minStartX = cp.c2i_q_linear_part.GetWidth(0f) + p.PulseOffsetNegativeLimit(BridelixTargetPulseType.PilotPulse);
                        maxStartX = cp.c2i_q_linear_part.GetWidth(0f) + p.PulseOffsetPositiveLimit(BridelixTargetPulseType.PilotPulse);

                        minEndX = cp.c2i_q_linear_part.GetWidth(16f) + p.PulseOffsetNegativeLimit(BridelixTargetPulseType.MainPulse);
                        maxEndX = cp.c2i_q_linear_part.GetWidth(16f) + p.PulseOffsetPositiveLimit(BridelixTargetPulseType.MainPulse);
                    }

                    // Each bound is a line through (startX, 0) and (endX, 16); for example, start
                    // 200 and end 600 give slope 16/400 = 0.04 and offset -8.
                    minSlope = 16f / (minEndX - minStartX);
                    maxSlope = 16f / (maxEndX - maxStartX);
                    linSlope = 16f / (maxLinearX - minLinearX);

                    minOffset = -minSlope * minStartX;
                    maxOffset = -maxSlope * maxStartX;
                    minLinearY = -linSlope * minLinearX;
                }

                #endregion

                uint i = 0;
                foreach (var pp in p.TargetCurve)
                {
                    Point pt = new Point(pp.PulseWidth, pp.Delivery);
                    resultTrace.Trace.Add(pt);

                    // every #X point
                    if (((i % 1 == 0) || (p.TargetCurve.Last() == pp)) && C3i != null)
                    {
                        // Each line is solved for x at this point's delivery. The lower bound
                        // moves the point left by the gap between the fitted and min lines, and
                        // the upper bound moves it right by the gap between the max and fitted
                        // lines. For example, delivery 8 with linear x 400 and min x 380 puts the
                        // lower point 20 to the left.
                        double linX = (pp.Delivery - minLinearY) / linSlope;
                        double minXX = (pp.Delivery - minOffset) / minSlope;
                        double maxXX = (pp.Delivery - maxOffset) / maxSlope;
                        graphTwb.LowerBoundTrace.Add(new Point(pp.PulseWidth - (linX - minXX), pp.Delivery));
                        graphTwb.UpperBoundTrace.Add(new Point(pp.PulseWidth + (maxXX - linX), pp.Delivery));
                    }
                    i++;
                }

                graphTwb.ResultTraces.Add(resultTrace);

                graphTraces.Add(graphTwb);
            }
            return graphTraces;
        }
    }
}
