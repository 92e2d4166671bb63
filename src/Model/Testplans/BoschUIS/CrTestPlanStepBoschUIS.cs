/*
 * Adds to the base test plan step a pulse start angle, a pulse width angle, and a BIP value with
 * its tolerance, all kept private.
 */
using System.Xml.Serialization;

namespace Cascade.Model.Testplans.BoschUIS
{
    public class CrTestPlanStepBoschUIS : CrTestPlanStep
    {
        private double PulseStartAngle { get; set; }
        private double PulseWidthAngle { get; set; }
        private int BIP { get; set; }
        private int BIPTolerance { get; set; }
    }
}
