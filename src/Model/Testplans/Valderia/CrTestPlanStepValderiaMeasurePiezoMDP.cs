namespace Cascade.Model.Testplans.Valderia
{
    /// <summary>
    /// The MDP measurement of a piezo Valderia plan step measured by modulation.
    /// </summary>
    public class CrTestPlanStepValderiaMeasurePiezoMDP : CrTestPlanStepValderiaMeasureMDP
    {
    }
}
