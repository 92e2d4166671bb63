namespace Cascade.Model.Testplans
{
    /// <summary>
    /// A DCI2 step whose limits are not numerical: the result is judged by the DME coding.
    /// </summary>
    public class CrTestPlanStepDME : CrTestPlanStep
    {
    }
}
