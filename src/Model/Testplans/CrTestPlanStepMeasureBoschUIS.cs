/*
 * A measure step that also carries a pulse start angle, a pulse width angle and a motor RPM,
 * satisfying ICrTestPlanStepBoschUIS through plain backing fields.
 */
using System.Diagnostics;


namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepMeasureBoschUIS : CrTestPlanStepMeasure, BoschUIS.ICrTestPlanStepBoschUIS
    {
        /// <summary>
        /// Hidden from the debugger's variable view, so only the properties show there.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _pulse_start_angle;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _pulse_width_angle;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _motor_rpm;


        #region Properties
        /// <summary>
        /// Stores any value as given, including negatives, with no range check.
        /// </summary>
        public double PulseStartAngle
        {
            get { return _pulse_start_angle; }
            set { _pulse_start_angle = value; }
        }

        public double PulseWidthAngle
        {
            get { return _pulse_width_angle; }
            set { _pulse_width_angle = value; }
        }
        public int MotorRPM
        {
            get { return _motor_rpm; }
            set { _motor_rpm = value; }
        }
        #endregion //Properties

    }
}
