/*
 * Declares settable pulse start angle, pulse width angle and motor RPM for a step.
 */
using Cascade.Model;

namespace Cascade.Model.Testplans.BoschUIS
{
    public interface ICrTestPlanStepBoschUIS
    {
        double PulseStartAngle { get; set; }

        double PulseWidthAngle { get; set; }

        int MotorRPM { get; set; }
    }
}
