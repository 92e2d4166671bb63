namespace Cascade.Model.Testplans
{
    // The step kinds of a petrol 6 bar plan (PrTestplanPetrol6bar).

    /// <summary>A loop step that switches the injector and measures.</summary>
    public class PrTestPlanStepPetrol6bar : CrTestPlanStep
    {
    }

    /// <summary>A plain command step: no timings, or a step named "dummy".</summary>
    public class CrTestPlanStepCommand : CrTestPlanStep
    {
    }
}
