/*
 * Holds a list of pressure targets and turns each one into a coloured plot: a white result trace
 * of its curve points, plus lower and upper bound traces derived from its pulse offset limits.
 * Each target's nominal line runs from its pilot pulse width at flow 0 to its main pulse width at
 * flow 20. GetWidth and GetFlow evaluate that line in either direction for a given pressure, and
 * GetGraphTraces uses GetWidth to shift every curve point onto the bound lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Cascade.ViewModel;

namespace Cascade.Model.Coding.Bridelix
{
    [System.Xml.Serialization.XmlRoot("BridelixC2iTarget")]
    public class BridelixC2iTarget : BridelixTarget
    {
        [System.Xml.Serialization.XmlElement("PressureTargets")]
        public List<Target> Targets { get => targets; set { targets = value; OnGraphItemChanged(); } }
        /// <summary>
        /// Stays null until it is set or AddTarget runs; GetGraphTraces, GetWidth and GetFlow use
        /// it without a null check.
        /// </summary>
        private List<Target> targets;

        /// <summary>
        /// GetGraphTraces cycles through these eleven colours, so the twelfth target reuses the
        /// first colour.
        /// </summary>
        private readonly string[] colors =
        [
            // Purple colors
            "#AA00FF", "#7F00FF", "#5500AA",
            // Pink colors
            "#FF007F", "#AA00AA",
            // Orange colors
            "#FF7F00", "#FF5500",
            // Green colors
            "#007F00", "#55AA00",
            // Yellow colors
            "#AA7F00", "#FFAA00"
        ];

        /// <summary>
        /// Adds a target holding only its MDP (the plan's mean less the stored offset).
        /// </summary>
        public void AddTarget(double mdp)
        {
            // Creates the list on first use; assigning through the property also raises the graph
            // change notification.
            Targets = Targets ?? new List<Target>();
            Targets.Add(new Target() { MDP = mdp });
        }

        public BridelixC2iTarget() : base()
        {
            // The graph traces depend on Targets, so replacing the list refreshes the plot (see
            // the Targets setter).
        }      

        public override List<TraceWithBounds> GetGraphTraces()
        {
            var plot_list = new List<TraceWithBounds>();

            var color_index = 0;
            // A plot is added for every target, even one without a curve, so the result lines up
            // with Targets and with the colour sequence.
            foreach (var pressure_target in Targets) 
            {
                var plot = new TraceWithBounds()
                {
                    GlobalTraceColor = colors[color_index % colors.Length],
                    ResultTraces = [],
                    LowerBoundTrace = [],
                    UpperBoundTrace = [],
                };

                var result_trace  = new ResultTrace()
                {
                    TraceColor = "White",
                    Trace = []
                };

                // A target without a curve or curve points keeps its empty traces rather than
                // being dropped.
                var skip = pressure_target.TargetCurve?.TargetCurvePoints == null;

                if(!skip)
                {
                    var lower_width_1 = pressure_target.PilotPulseWidth + pressure_target.PulseOffsetNegativeLimit(BridelixTargetPulseType.PilotPulse);
                    var lower_width_2 = pressure_target.MainPulseWidth + pressure_target.PulseOffsetNegativeLimit(BridelixTargetPulseType.MainPulse);

                    // Each bound line is the nominal line moved by the offset limits. For example,
                    // pilot 100 and main 300 with limits -10 and -20 give widths 90 and 280, so
                    // the lower gradient is 20/190.
                    var lower_gradient = 20.0 / (lower_width_2 - lower_width_1);
                    var lower_offset = -lower_gradient * lower_width_1;

                    var upper_width_1 = pressure_target.PilotPulseWidth + pressure_target.PulseOffsetPositiveLimit(BridelixTargetPulseType.PilotPulse);
                    var upper_width_2 = pressure_target.MainPulseWidth + pressure_target.PulseOffsetPositiveLimit(BridelixTargetPulseType.MainPulse);

                    var upper_gradient = 20.0 / (upper_width_2 - upper_width_1);
                    var upper_offset = -upper_gradient * upper_width_1;

                    var only_target_points  = pressure_target.TargetCurve.TargetCurvePoints.ToList();

                    foreach (var target_point in only_target_points) 
                    {
                        // The shift is the nominal width at this delivery minus the bound line's
                        // width there. With the numbers above and delivery 10, 200 less 185 gives
                        // 15, so a point at width 205 lands at 190. The nominal width comes from
                        // the first target with this pressure.
                        var lower_shift = GetWidth(pressure_target.Pressure, target_point.Delivery) - (target_point.Delivery - lower_offset) / lower_gradient;
                        plot.LowerBoundTrace.Add(new System.Windows.Point(target_point.PulseWidth - lower_shift, target_point.Delivery));

                        var upper_shift = GetWidth(pressure_target.Pressure, target_point.Delivery) - (target_point.Delivery - upper_offset) / upper_gradient;
                        plot.UpperBoundTrace.Add(new System.Windows.Point(target_point.PulseWidth - upper_shift, target_point.Delivery));

                        result_trace.Trace.Add(target_point.CurvePoint);
                    }

                    plot.ResultTraces.Add(result_trace);
                }

                plot_list.Add(plot);
                color_index++;
            }

            return plot_list;
        }

        private Tuple<double, double> GetLine(Target t)
        {
            // The nominal line passes through (PilotPulseWidth, 0) and (MainPulseWidth,
            // 20). It returns (gradient, offset) with flow = m * width + c.
            var m = (20.0 - 0.0) / (t.MainPulseWidth - t.PilotPulseWidth);
            var c = 0.0 - t.PilotPulseWidth * m;

            return Tuple.Create(m, c);
        }

        public double GetWidth(int pressure, double flow)
        {
            // Find returns the first target with this pressure; when none matches, the method
            // returns 0.
            var target = Targets.Find(x => x.Pressure == pressure);

            if (target == null)
            {
                return 0;
            }

            var m_c = GetLine(target);

            // Inverts flow = m * width + c. With pilot 100 and main 300, m is 0.1 and c is -10, so
            // flow 10 gives width 200.
            var flow_create = (flow - m_c.Item2) / m_c.Item1;

            return flow_create;
        }

        public double GetFlow(int pressure, double pulse_width)
        {
            var tt_pressure = Targets.Find(x => x.Pressure == pressure);

            if(tt_pressure == null )
            {
                return 0;
            }

            var line = GetLine(tt_pressure);

            // Evaluates the same line forward: with that example, width 200 gives 0.1 * 200 - 10 =
            // 10.
            var create_flow = line.Item1 * pulse_width + line.Item2;      

            return create_flow;
        }
    }
}
