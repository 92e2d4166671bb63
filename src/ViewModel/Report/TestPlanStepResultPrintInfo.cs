namespace Cascade.ViewModel
{
    /// <summary>
    /// The step a result belongs to, as the printed report shows it beside the result.
    /// </summary>
    public partial class TestPlanStepResultViewModel
    {
        public string StepName { get; set; }
        public int StepNumber { get; set; }
    }
}
