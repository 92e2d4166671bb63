/*
 * Gathers traces from registered graph sources into Lines on a DispatcherTimer that ticks every
 * four seconds. RegisterGraph adds a source and starts the timer. Each tick rebuilds Lines from
 * every source's GetGraphTraces and recolours each trace with its source's GraphColor. A tick that
 * yields no traces stops the timer until the next registration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;


namespace Cascade.ViewModel
{
    public class ResultsGraphViewModel : ViewModel
    {
        /// <summary>
        /// Line for pressure curve
        /// </summary>
        public List<TraceWithBounds> Lines { get; set; }

        /// <summary>
        /// RegisterGraph's Contains check keeps each source in here at most once.
        /// </summary>
        private ObservableCollection<ResultsGraphInterface> _graphs_registered;
        private DispatcherTimer _dispatcher_timer_refresh;
        /// <summary>
        /// Read once in the constructor, so changing it later does not change the timer interval.
        /// </summary>
        private int _refresh_interval_in_seconds = 4;
        /// <summary>
        /// Holds the Lines list from the previous tick; it is set to null by ClearGraph and by a
        /// tick that finds no traces.
        /// </summary>
        private List<TraceWithBounds> _old_item_lines;
        /// <summary>
        /// Initialize a new instance of ResultsGraphViewModel() class
        /// </summary>
        public ResultsGraphViewModel()
        {
            Lines = new List<TraceWithBounds>();

            _dispatcher_timer_refresh = new DispatcherTimer();
            // DispatcherTimer raises Tick on the dispatcher thread that created it, so UpdateGraph
            // runs there.
            _dispatcher_timer_refresh.Tick += UpdateGraph;
            // TimeSpan(hours, minutes, seconds), so this interval is the refresh interval in seconds.
            _dispatcher_timer_refresh.Interval = new TimeSpan(0, 0, _refresh_interval_in_seconds);
            _graphs_registered = new ObservableCollection<ResultsGraphInterface>();
        }

        public void RegisterGraph(ResultsGraphInterface item)
        {
            if (!_graphs_registered.Contains(item))
                _graphs_registered.Add(item);
            // Starting here restarts a timer that an empty tick has stopped.
            _dispatcher_timer_refresh.Start();
        }

        /// <summary>
        /// The timer keeps running; the next tick drops this source's traces and stops the timer if
        /// none remain.
        /// </summary>
        public void UnRegisterGraph(ResultsGraphInterface item)
        {
            if (_graphs_registered.Contains(item))
                _graphs_registered.Remove(item);
        }

        /// <summary>
        /// Only the previous-tick reference is reset; Lines and the registered sources are left as
        /// they are.
        /// </summary>
        public void ClearGraph()
        {
            _old_item_lines = null;
        }

        private void UpdateGraph(object sender, EventArgs e)
        {
            UpdateGraph();
        }

        /// <summary>
        /// Update the graph with the items that have registered
        /// </summary>
        private void UpdateGraph()
        {
            // A fresh list each tick, so anyone holding the previous Lines keeps that older
            // snapshot.
            Lines = new List<TraceWithBounds>();
            foreach (var item in _graphs_registered)
            {
                List<TraceWithBounds> temp_graph_traces = item.GetGraphTraces();
                // A source returning null adds nothing but stays registered for later ticks.
                if (temp_graph_traces == null)
                    continue;

                foreach (var graph_trace in temp_graph_traces)
                {
                    // Every trace takes its source's GraphColor as its colour, overwriting any colour
                    // it had.
                    graph_trace.GlobalTraceColor = item.GraphColor;
                    Lines.Add(graph_trace);
                }
            }
            // For example, if every source returns null or an empty list, Count is 0 and the timer
            // stops.
            if (Lines.Count == 0)
            {
                _dispatcher_timer_refresh.Stop();
                _old_item_lines = null;
            }
            else if (Lines != _old_item_lines)
            {
                _old_item_lines = Lines;
            }
            else
            {
                _dispatcher_timer_refresh.Stop();
            }
        }

    }
}
