namespace Cascade.Model.Testplans.Valderia
{
    /// <summary>
    /// The measurements of a Valderia injector, by the names of the steps that take them.
    /// </summary>
    public static class CrInjectorValderiaDeviceIO
    {
        public const string MEASEURE_ID_MDP = "Measure MDP";
        public const string MEASEURE_ID_WIDTH = "Measure Width";
    }

    /// <summary>
    /// What a pulse-width measurement step records besides its result: the step it belongs to.
    /// </summary>
    public class CrTestPlanMetadataValderiaWidth
    {
        public CrTestPlanMetadataValderiaWidth(int stepId)
        {
            StepId = stepId;
        }

        public int StepId { get; }
    }
}
