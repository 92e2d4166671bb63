/*
 * Step contracts in three layers. A base step has a name, a rate and a pulse profile. A UIS step
 * adds angle-based pulse timing and BIP time values. A 4-pin UIS step adds the angles for a second
 * pulse.
 */
namespace Cascade.Model.Testplans
{
    public interface ICrTestPlanStep
    {
        string Name { get; set; }
        string Description { get; set; }
        int PulsesPerMinute { get; set; }
        CrPulseProfile PulseProfile { get; set; }
    }

    public interface ICrTestPlanStepUIS : ICrTestPlanStep
    {
        double PulseStartAngle { get; set; }
        double PulseWidthAngle { get; set; }
        int BIPTimeCenter { get; set; }
        int BIPTimeTolerance { get; set; }
    }

    public interface ICrTestPlanStep4pinUIS : ICrTestPlanStepUIS, ICrTestPlanStep
    {
        double SecondPulseStartAngle { get; set; }
        double SecondPulseWidthAngle { get; set; }
    }
}
