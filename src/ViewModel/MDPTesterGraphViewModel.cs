using System;
using System.Collections.Generic;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.View;
using Cascade.Model.Coding;

namespace Cascade.ViewModel
{
    // ViewModel for the Tester Graph Window
    public class MDPTesterGraphViewModel : GraphInterface
    {
        #region Public/internal Properties

        public string GraphColor { get; set; } = "Transparent";
        public List<MDPResult> MDPInjectors = new List<MDPResult>();

        #endregion

        #region Public/internal Methods

        public MDPTesterGraphViewModel()
        {
        }

        /// <summary>
        /// Builds one trace group per injector in MDPInjectors order; an empty list gives an empty
        /// result, never null.
        /// </summary>
        public List<TraceWithBounds> GetGraphTraces()
        {
            List<TraceWithBounds> result = new List<TraceWithBounds>();

            foreach (MDPResult MDP in MDPInjectors)
            {
                TraceWithBounds traceResultInjector = new TraceWithBounds();
                traceResultInjector.ResultTraces = new List<ResultTrace>();

                //Single Trace per Injector
                ResultTrace trace = new ResultTrace();
                // The visible colour comes from the injector through GlobalTraceColor, so each
                // injector gets its own curve colour.
                traceResultInjector.GlobalTraceColor = MDP.AssociatedInjector.IDColor;
                trace.Trace = new System.Windows.Media.PointCollection();
                // The per-trace colour stays transparent so it does not override the injector's
                // global colour.
                trace.TraceColor = GraphColor;


                // Points are added in stored order with pulse width as X and flow as Y; an
                // injector with no values yields an empty trace.
                foreach (Tuple<double, double> p in MDP.WidthFlowValues)
                {
                    trace.Trace.Add(new System.Windows.Point(p.Item1, p.Item2));
                }

                //This trace to List of Traces
                traceResultInjector.ResultTraces.Add(trace);

                result.Add(traceResultInjector);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// The MDP graph shows every pulse width measured, so it keeps no x range of its own.
        /// </summary>
        public void SetXLimits(double start, double stop)
        {
        }

        #region Events

        public event EventHandler GraphItemChanged; //Signals when the graph configuration has changed
        #endregion

        #region Private Methods

        //Indicates that a configuration parameter for the graph has changed
        public void OnGraphItemChanged()
        {
            // Copying the handler first keeps a subscriber removed on another thread from causing
            // a null call.
            var handler = GraphItemChanged;
            if(handler is null)
            {
                return;
            }
            // No event data is passed; listeners must re-query the traces.
            handler(this, null);
        }
        #endregion

    }
}
