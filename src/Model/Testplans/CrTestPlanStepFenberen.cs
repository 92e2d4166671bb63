namespace Cascade.Model.Testplans
{
    /// <summary>
    /// A Fenberen sweep step that drives its own C1 to C7 timings.
    /// </summary>
    public class CrTestPlanStepFenberen : CrTestPlanStep
    {
    }
}
