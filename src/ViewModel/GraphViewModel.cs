using Cascade.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Sources raise Draw, which starts a one-shot timer; the tick gathers every source's content
    /// into Lines on the dispatcher thread.
    /// </summary>
    public class GraphViewModel : ViewModel
    {
        public int RefreshRate = 60; // ms

        protected DispatcherTimer timer;

        List<TraceWithBounds> Lineseries;
        public ObservableCollection<GraphInterface> RegisteredGraphs;

        public List<TraceWithBounds> Lines
        {
            get { return Lineseries; }
            set
            {
                Lineseries = value;
                OnPropertyChanged("Lines");
            }
        }

        public GraphViewModel()
        {
            RegisteredGraphs = new ObservableCollection<GraphInterface>();
            Lines = new List<TraceWithBounds>();

            timer = new DispatcherTimer();
            // RefreshRate is read only here, so changing it after construction does not change the
            // interval.
            timer.Interval = new TimeSpan(0, 0, 0, 0, RefreshRate);
            timer.Tick += TimerOnTick;
        }

        /// <summary>
        /// A graph with the name of its x axis and its title.
        /// </summary>
        public GraphViewModel(string xAxisName, string title)
            : this()
        {
            XAxisName = xAxisName;
            Title = title;
        }

        public string XAxisName { get; private set; }

        public string Title { get; private set; }

        // register a class that contains all the assests needed to display graph
        public void RegisterGraph(GraphInterface item)
        {
            if (item == null)
                return;

            item.GraphItemChanged += KeepUpToDate;
            RegisteredGraphs.Add(item);
        }

        // removes a registered class from the group
        public void UnRegisterGraph(GraphInterface item)
        {
            if (item == null)
                return;
            item.GraphItemChanged -= KeepUpToDate;
            RegisteredGraphs.Remove(item);
        }

        public void ClearGraph()
        {
            RegisteredGraphs.Clear();
            // Redraws at once rather than waiting for a tick, so Lines becomes an empty list;
            // handlers on the cleared sources stay attached.
            TimerOnTick(this, null);
        }

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            // Stopping first makes each redraw a one-shot; the timer stays idle until the next
            // Draw event restarts it.
            timer.Stop(); // stop the clock so that it does not go off before we are done executing the task
            DoRedraw(); // do whatever is needed
        }

        /// <summary>
        /// Sets X limits for all currently registered graphs
        /// </summary>
        public void SetXLimitsForRegisteredGraphs(double start, double stop)
        {
            foreach(var item in RegisteredGraphs)
            {
                item.SetXLimits(start, stop);
            }
        }

        public void DoRedraw()
        {
            List<TraceWithBounds> validLinesToSend = new List<TraceWithBounds>();
            foreach(var item in RegisteredGraphs)
            {
                // Order follows registration order.
                validLinesToSend.AddRange(item.GetGraphTraces());
            }
            // A new list is assigned instead of filling the old one, so the setter raises the
            // change notification that binds the display.
            Lines = validLinesToSend;
        }

        // what will be done when a RegisterGraph(item) is recognized as a 'Redraw' event
        private void KeepUpToDate(object sender, EventArgs e)
        {
            // Draw events that arrive while a tick is pending are absorbed, so many requests
            // within one interval cause a single redraw.
            if (timer.IsEnabled == true) // if the clock is already running, the pending tick will redraw
                return;

            timer.Start(); // re-enable the clock
        }
    }
}
