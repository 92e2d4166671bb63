/*
 * Sets up an ISA measuring step with its pump, durations and switch and valve states, and adds a
 * maximum class number that stays NaN until assigned.
 */
namespace Cascade.Model.Testplans
{
    /// <summary>
    /// 博世 ISA 测试步骤类。
    /// </summary>
    public class CrTestPlanStepBoschISA : CrTestPlanStepMeasureBosch
    {
        private double maxClassNumber = double.NaN;

        public CrTestPlanStepBoschISA()
        {
            // Both stabilize and measure durations take the same embedded value.
            PumpId = EmbeddedData.GetInt(105);
            IsSwitchOn = false;
            MeasureDuration = EmbeddedData.GetDouble(11);
            StabilizeDuration = EmbeddedData.GetDouble(11);
            IsValveOpen = true;
        }

        /// <summary>
        /// 最大漏级阶级
        /// </summary>
        public double ISAMaxClassNumber
        {
            get => this.maxClassNumber;
            set => this.maxClassNumber = value;
        }
    }
}
