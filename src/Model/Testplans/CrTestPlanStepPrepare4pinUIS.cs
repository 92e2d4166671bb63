/*
 * Extends a prepare step with a pre-lift pressure, a supply start time, a BIP time window, two
 * pulses each given by a start and a width angle, and a pulse BIP type. All of these are stored as
 * set, with no range or order checks, so a second pulse may start before the first. The copy
 * constructor builds it from an existing prepare step, copying every public property of the
 * source's runtime type onto the matching property here by name, using reflection.
 */
using Cascade.Model.Testplans;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepPrepare4pinUIS : CrTestPlanStepPrepare, ICrTestPlanStepUIS, ICrTestPlanStep, ICrTestPlanStep4pinUIS
    {
        private int bipTimeCenter;

        private int bipTimeTolerance;

        private double pulseStartAngle;

        private double pulseWidthAngle;

        /// <summary>
        /// Second-pulse values exist only in the 4pin variants, through ICrTestPlanStep4pinUIS;
        /// copying in a plain prepare step leaves them at 0.
        /// </summary>
        private double secondPulseStartAngle;

        private double secondPulseWidthAngle;

        private BIPType pulseBipType;

        public double PreLiftPressure { get; set; }

        public double SupplyStartTime { get; set; }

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

        public CrTestPlanStepPrepare4pinUIS()
        {
        }

        /// <summary>
        /// Assumes every readable public property of the source has a settable property of the same
        /// name here; otherwise SetValue or the null lookup throws and construction fails.
        /// </summary>
        public CrTestPlanStepPrepare4pinUIS(CrTestPlanStepPrepare ch)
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
