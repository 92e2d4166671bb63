/*
 * Holds the Bosch flow-coding values for a measuring step: a nominal flow, an upper and a lower
 * tolerance, an absolute minimum, and a code point string. The properties store and return their
 * values with no range checks, so nothing stops the lower tolerance from exceeding the upper. The
 * doubles start at 0 and the code point at null until set.
 */
namespace Cascade.Model.Testplans
{
    /// <summary>
    /// 博世测量测试步骤类。
    /// </summary>
    public class CrTestPlanStepMeasureBosch : CrTestPlanStepMeasure
    {
        private double flowCoding;
        private double flowCodingToleranceMax;
        private double flowCodingToleranceMin;
        private double flowAbsMin;
        private string iMACodePoint;

        /// <summary>
        /// 标准强制流量
        /// </summary>
        public double FlowCoding { get => this.flowCoding; set => this.flowCoding = value; }

        /// <summary>
        /// 流量允差上限
        /// </summary>
        public double FlowCodingToleranceMax { get => this.flowCodingToleranceMax; set => this.flowCodingToleranceMax = value; }

        /// <summary>
        /// 流量允差下限
        /// </summary>
        public double FlowCodingToleranceMin { get => this.flowCodingToleranceMin; set => this.flowCodingToleranceMin = value; }

        /// <summary>
        /// 泄露绝对流量
        /// </summary>
        public double FlowCodingAbsoluteMin { get => this.flowAbsMin; set => this.flowAbsMin = value; }

        /// <summary>
        /// 批量动态码点
        /// </summary>
        public string IMACodePoint { get => this.iMACodePoint; set => this.iMACodePoint = value; }
    }
}
