/*
 * Extends the prepare step with settable pulse start and width angles, a BIP time center with its
 * tolerance, and a motor RPM, and declares the ICrTestPlanStepBoschUIS interface.
 */
using Cascade.Model.Testplans.BoschUIS;
using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepPrepareBoschUIS : CrTestPlanStepPrepare, ICrTestPlanStepBoschUIS
    {
        public double PulseStartAngle { get; set; }
        public double PulseWidthAngle { get; set; }
        public int BIPTimeCenter { get; set; }
        public int BIPTimeTolerance { get; set; }
        public int MotorRPM { get; set; }

    }
}
