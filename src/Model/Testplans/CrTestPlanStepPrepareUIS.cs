/*
 * Extends a prepare step with a pre-lift pressure, voltage limits, two low values, a supply start
 * time, a BIP time window, one pulse given by a start and a width angle, and a pulse BIP type, all
 * stored without checks. The copy constructor converts an existing prepare step into this type by
 * reflection, copying each public property of the source onto the property of the same name here.
 */
using Cascade.Model.Testplans;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepPrepareUIS : CrTestPlanStepPrepare, ICrTestPlanStepUIS, ICrTestPlanStep
    {
        private int bipTimeCenter;

        private int bipTimeTolerance;

        private double pulseStartAngle;

        private double pulseWidthAngle;

        private BIPType pulseBipType;

        public double PreLiftPressure { get; set; }

        /// <summary>
        /// The low and high voltage limits are independent values; nothing here keeps the low limit
        /// below the high one.
        /// </summary>
        public double VoltageLowLimit { get; set; }

        public double VoltageHighLimit { get; set; }

        public double Low1 { get; set; }

        public double Low2 { get; set; }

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

        public CrTestPlanStepPrepareUIS()
        {
        }

        /// <summary>
        /// A null source throws at GetType. Properties added by this class keep their defaults,
        /// either zero or the default BIPType, unless the source's runtime type also declares them.
        /// </summary>
        public CrTestPlanStepPrepareUIS(CrTestPlanStepPrepare ch)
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
