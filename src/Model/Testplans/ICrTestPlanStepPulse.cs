namespace Cascade.Model.Testplans
{
    /// <summary>
    /// A step that drives a solenoid injector with its own pulse duration and timing.
    /// </summary>
    public interface ICrTestPlanStepSolenoidPulse : ICrTestPlanStep
    {
        int PulseDuration { get; set; }
        int PulseTiming { get; set; }
    }

    /// <summary>
    /// A step that drives a piezo injector with its own pulse duration and timing.
    /// </summary>
    public interface ICrTestPlanStepPiezoPulse : ICrTestPlanStep
    {
        int PulseDuration { get; set; }
        int PulseTiming { get; set; }
    }
}
