/*
 * Extends a measure step with a BIP time window, one pulse given by a start and a width angle, and
 * voltage, measure and small-flow pressure values, all stored without checks. Unlike the 4pin
 * variants, it holds a single pulse and no pulse BIP type. Its copy constructor fills it from an
 * existing measure step by copying public properties by name through reflection.
 */
using Cascade.Model.Testplans;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepMeasureUIS : CrTestPlanStepMeasure, ICrTestPlanStepUIS, ICrTestPlanStep
    {
        private int bipTimeCenter;

        private int bipTimeTolerance;

        private double pulseStartAngle;

        private double pulseWidthAngle;

        public double SmallFlowMaxPressure { get; set; }

        public double NominalVoltage { get; set; }

        public double LowVoltage { get; set; }

        public double Measure1 { get; set; }

        public double Measure2 { get; set; }

        public double SmallFlowMaxPressureTolerance { get; set; }

        public int BIPTimeCenter
        {
            get
            {
                return bipTimeCenter;
            }
            set
            {
                bipTimeCenter = value;
            }
        }

        public int BIPTimeTolerance
        {
            get
            {
                return bipTimeTolerance;
            }
            set
            {
                bipTimeTolerance = value;
            }
        }

        public double PulseStartAngle
        {
            get
            {
                return pulseStartAngle;
            }
            set
            {
                pulseStartAngle = value;
            }
        }

        public double PulseWidthAngle
        {
            get
            {
                return pulseWidthAngle;
            }
            set
            {
                pulseWidthAngle = value;
            }
        }

        public CrTestPlanStepMeasureUIS()
        {
        }

        /// <summary>
        /// Lookups use this object's runtime type, so a property that is on the source but missing
        /// here yields a null PropertyInfo and a NullReferenceException. A source that is itself
        /// this type also copies its window and pulse values.
        /// </summary>
        public CrTestPlanStepMeasureUIS(CrTestPlanStepMeasure ch)
        {
            var properties = ch.GetType().GetProperties();
            for (var i = 0; i < properties.Length; i++)
            {
                var propertyInfo = properties[i];
                GetType().GetProperty(propertyInfo.Name).SetValue(this, propertyInfo.GetValue(ch, null), null);
            }
        }
    }
}
