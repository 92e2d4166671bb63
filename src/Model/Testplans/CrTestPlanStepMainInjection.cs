namespace Cascade.Model.Testplans
{
    /// <summary>
    /// A HEUI step that measures the main injection at its own pressures.
    /// </summary>
    public class CrTestPlanStepMainInjection : CrTestPlanStep
    {
    }
}
