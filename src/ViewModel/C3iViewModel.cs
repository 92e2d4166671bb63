/*
 * Builds the data a C3i dialog displays from a BridelixC3i object. The constructor does all the
 * work. It builds two traces from two curve types and assigns them to Lines, which raises a
 * property change so bound views redraw. It then logs each point of a third curve type and formats
 * that same list into C3iCode. Both properties have private setters, so their values stay fixed
 * once construction completes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Cascade.Model;
using Cascade.Model.Coding.Bridelix;

namespace Cascade.ViewModel
{
    public class C3iViewModel : DialogViewModel
    {
        private BridelixC3i c3i;
        private string c3iCode;
        private List<TraceWithBounds> lines;

        public string C3iCode { get => this.c3iCode; private set => this.c3iCode = value; }

        public List<TraceWithBounds> Lines
        {
            get => this.lines;
            private set
            {
                this.lines = value;
                this.OnPropertyChanged(nameof(this.Lines));
            }
        }

        /// <summary>
        /// Source.Injector must be a CrTestPlanBridelixC3I and every measure needs at least one
        /// result, or construction throws.
        /// </summary>
        public C3iViewModel(BridelixC3i info)
        {
            List<TraceWithBounds> lines = new List<TraceWithBounds>();
            PointCollection collection = new PointCollection();

            this.c3i = info;
            foreach (var line in (this.c3i.Source.Injector as Model.Testplans.CrTestPlanBridelixC3I).Measures)
            {
                collection.Add(new System.Windows.Point((double)line.X, line.Results.First().AbsoluteNominal));
            }

            // Each curve goes into its own TraceWithBounds holding one ResultTrace; this first one
            // sets no TraceColor, so it keeps ResultTrace's default.
            TraceWithBounds trace = new TraceWithBounds();
            trace.ResultTraces = new List<ResultTrace>();
            trace.ResultTraces.Add(new ResultTrace()
            {
                Trace = this.c3i.GetPointsOfType(BridelixC3iPoint.CurveType.Current5_3, 1),
                TraceLabel = "Point",
            });
            lines.Add(trace);

            trace = new TraceWithBounds();
            trace.ResultTraces = new List<ResultTrace>();
            trace.ResultTraces.Add(new ResultTrace()
            {
                Trace = this.c3i.GetPointsOfType(BridelixC3iPoint.CurveType.Current6_3, 1),
                TraceColor = "Orange",
                TraceLabel = "BIP Out",
            });
            lines.Add(trace);
            this.Lines = lines;

            var logger = new DebugLogger();
            var digits = 0;
            var list = this.c3i.GetPointsOfType(BridelixC3iPoint.CurveType.Current6_5);
            // The counter numbers each logged point from zero, in the order the list returns them.
            foreach (var measure in list)
            {
                logger.Write("Point " + digits.ToString() + ": " + measure.ToString());
                digits++;
            }

            this.C3iCode = new CalibrationData().FormatCurve(list);
            // The C3iCode setter raises no change notification, so this call is what tells
            // bindings the code text changed.
            this.OnPropertyChanged(nameof(this.C3iCode));
        }

    }
}
