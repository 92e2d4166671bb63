/*
 * Defines the preparation step of a test plan, whose constructor enables only the density and GPIO
 * code checks and zeroes the limits it sets. Pressure_Min is not touched, so it keeps whatever
 * CrTestPlanStep gives it.
 */
using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepPrepare : CrTestPlanStep
    {
        public CrTestPlanStepPrepare()
        {
            base.Pressure_Used = false;
            base.Density_Used = true;
            base.Temperature_Used = false;
            base.Volume_Used = false;
            base.Inject_Used = false;
            base.Stabilization_Used = false;
            base.Device_Initialization_Used = false;
            base.Gpio_Mediennummer_Used = false;
            base.Gpio_Code_Used = true;
            base.Pressure_Max = 0f;
            base.Density_Min = 0f;
            base.Density_Max = 0f;
            base.Temperature_Min = 0f;
            base.Temperature_Max = 0f;
            base.Volume_Min = 0f;
            base.Volume_Max = 0f;
            base.Inject_Min = 0u;
            base.Inject_Max = 0u;
        }
    }
}
