/*
 * Sets up a conditioning step whose name and default valve, switch, timing and pump values are all
 * read from embedded data when the step is built.
 */
using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepInjectorConditioning : CrTestPlanStep
    {
        public CrTestPlanStepInjectorConditioning()
            : base()
        {
            Name = StringTable.GetString(22207);
            // Both flags read the same embedded entry and test it for nonzero, so they always
            // start with the same value.
            IsValveOpen = EmbeddedData.GetInt(0) != 0;
            IsSwitchOn = EmbeddedData.GetInt(0) != 0;
            MeasureDuration = EmbeddedData.GetInt(32);
            StabilizeDuration = EmbeddedData.GetInt(141);
            PumpId = EmbeddedData.GetInt(58);
            WaitDuration = EmbeddedData.GetInt(20);
        }
    }
}
