namespace Cascade.ViewModel
{
    /// <summary>
    /// The graph of a pulse dialog: a GraphViewModel whose graphs share one displayed time range.
    /// </summary>
    public class PulseGraphViewModel : GraphViewModel
    {
        public void AddGraph(GraphInterface graph) => RegisterGraph(graph);

        public void SetDisplayRange(double start, double stop) => SetXLimitsForRegisteredGraphs(start, stop);
    }
}
