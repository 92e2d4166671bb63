using System.Collections.Generic;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The steps every factory plan starts with. The charge amplifier steps have no data of their
    /// own in the plan databases, so a plan without them gets none.
    /// </summary>
    public static class TestplanRepository
    {
        public static List<CrTestPlanStep> GeneralSteps()
        {
            return new List<CrTestPlanStep>
            {
                new CrTestPlanStepTemperatureCheck(),
                new CrTestPlanStepInjectorConditioning(),
                new CrTestPlanStepValveTest(),
                new CrTestPlanStepCleanRun()
            };
        }

        public static List<CrTestPlanStep> GetChargeAmplifierOffsetInitialisationTestplanSteps() => new List<CrTestPlanStep>();

        public static List<CrTestPlanStep> GetChargeAmplifierMuxOffsetTestplanSteps() => new List<CrTestPlanStep>();

        public static List<CrTestPlanStep> ActiveChargeAmplifierOffsetCalculationSteps() => new List<CrTestPlanStep>();
    }
}
