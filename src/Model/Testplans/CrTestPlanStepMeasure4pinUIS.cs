/*
 * Extends a measure step with a BIP time window, two pulses each set by a start and a width angle,
 * a pulse BIP type and small-flow pressure limits, all stored as given with no range checks. The
 * copy constructor turns an existing measure step into this type by copying each public property
 * of the source, by name, through reflection. The members added here keep their defaults unless
 * the source type has them too.
 */
using Cascade.Model.Testplans;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepMeasure4pinUIS : CrTestPlanStepMeasure, ICrTestPlanStepUIS, ICrTestPlanStep, ICrTestPlanStep4pinUIS
    {
        /// <summary>
        /// Backing field of BIPTimeCenter; the center and the tolerance are kept apart and never
        /// combined in this class, so whatever reads them has to form the window itself.
        /// </summary>
        private int bipTimeCenter;

        private int bipTimeTolerance;

        private double pulseStartAngle;

        private double pulseWidthAngle;

        private double secondPulseStartAngle;

        private double secondPulseWidthAngle;

        private BIPType pulseBipType;

        public double SmallFlowMaxPressure { get; set; }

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

        public double SecondPulseStartAngle
        {
            get
            {
                return secondPulseStartAngle;
            }
            set
            {
                secondPulseStartAngle = value;
            }
        }

        public double SecondPulseWidthAngle
        {
            get
            {
                return secondPulseWidthAngle;
            }
            set
            {
                secondPulseWidthAngle = value;
            }
        }

        public BIPType PulseBIPType
        {
            get
            {
                return pulseBipType;
            }
            set
            {
                pulseBipType = value;
            }
        }

        public CrTestPlanStepMeasure4pinUIS()
        {
        }

        /// <summary>
        /// Requires a non-null source, and each public property of its runtime type must also exist
        /// on this object's runtime type with a setter; otherwise the loop throws at the first
        /// property that has no counterpart.
        /// </summary>
        public CrTestPlanStepMeasure4pinUIS(CrTestPlanStepMeasure ch)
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
