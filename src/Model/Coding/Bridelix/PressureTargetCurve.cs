/*
 * Holds one pressure with its pulse-width/delivery curve for XML serialization, and derives pulse
 * offset limits from that pressure. TargetCurve is the serialized list, and TargetCurvePoints
 * turns it into WPF points each time it is read. Both limit methods check the pressure the same
 * way. A pressure that matches one of the embedded values picks an index into the limit table of a
 * new CalibrationData. Any other pressure falls back to an embedded default.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Coding.Bridelix;

namespace Cascade.Model.Coding.Bridelix
{
    public class PressureTargetCurve : ITarget
    {
        int _Pressure;
        [XmlElement("Pressure")]
        public int Pressure
        {
            get { return _Pressure; }
            set { _Pressure = value; }
        }

        List<TargetCurvePoint> _TargetCurve;
        [XmlElement("TargetCurve")]
        public List<TargetCurvePoint> TargetCurve
        {
            get { return _TargetCurve; }
            set
            {
                TargetCurvePoints = new List<System.Windows.Point>();
                _TargetCurve = value;
            }
        }


        double _MDP;
        [XmlIgnore]
        public double MDP
        {
            get { return _MDP; }
            set { _MDP = value; }
        }

        List<System.Windows.Point> _TargetCurvePoints;
        [XmlIgnore]
        public List<System.Windows.Point> TargetCurvePoints
        {
            get
            {
                // A new list is built from TargetCurve on every read, so changes to the returned
                // list are not kept, and reading while TargetCurve is null throws from the
                // foreach.
                List<System.Windows.Point> _TargetCurvePoints = new List<System.Windows.Point>();
                foreach (TargetCurvePoint _point in this.TargetCurve)
                {
                    _TargetCurvePoints.Add(_point.CurvePoint);
                }
                return _TargetCurvePoints;
            }
            set
            {
                _TargetCurvePoints = value;
            }
        }

        #region Pulse Offset Limit Min/Max..
        /// <summary>
        /// For the first pressure, the pulse type's integer value is added to a base index; a type
        /// with value 2, for example, reads the entry two places past the base. For the second
        /// pressure and the group of four, one specific pulse type maps to one entry and every
        /// other type maps to a second entry. All values come from MaxLimits.
        /// </summary>
        public double PulseOffsetNegativeLimit(BridelixTargetPulseType ptype)
        {
            CalibrationData cargs = new CalibrationData();
            int pressure = this.Pressure;

            if (pressure == EmbeddedData.GetInt(29))
            {
                return cargs.MaxLimits[EmbeddedData.GetInt(9) + (int)ptype];
            }
            else if (pressure == EmbeddedData.GetInt(34))
            {
                if ((int)ptype == EmbeddedData.GetInt(0))
                    return cargs.MaxLimits[EmbeddedData.GetInt(22)];
                else
                    return cargs.MaxLimits[EmbeddedData.GetInt(38)];
            }
            else if (pressure == EmbeddedData.GetInt(100) || pressure == EmbeddedData.GetInt(35)
                || pressure == EmbeddedData.GetInt(56) || pressure == EmbeddedData.GetInt(105))
            {
                if ((int)ptype == EmbeddedData.GetInt(0))
                    return cargs.MaxLimits[EmbeddedData.GetInt(99)];
                else
                    return cargs.MaxLimits[EmbeddedData.GetInt(17)];
            }

            // Pressures that match none of the branches get this embedded default instead of a
            // table entry.
            return EmbeddedData.GetDouble(0);
        }

        /// <summary>
        /// Follows PulseOffsetNegativeLimit branch for branch, but reads MinLimits at the same
        /// indices.
        /// </summary>
        public double PulseOffsetPositiveLimit(BridelixTargetPulseType ptype)
        {
            CalibrationData cargs = new CalibrationData();
            int pressure = this.Pressure;

            if (pressure == EmbeddedData.GetInt(29))
            {
                return cargs.MinLimits[EmbeddedData.GetInt(9) + (int)ptype];
            }
            else if (pressure == EmbeddedData.GetInt(34))
            {
                if ((int)ptype == EmbeddedData.GetInt(0))
                    return cargs.MinLimits[EmbeddedData.GetInt(22)];
                else
                    return cargs.MinLimits[EmbeddedData.GetInt(38)];
            }
            else if (pressure == EmbeddedData.GetInt(100) || pressure == EmbeddedData.GetInt(35)
                || pressure == EmbeddedData.GetInt(56) || pressure == EmbeddedData.GetInt(105))
            {
                if ((int)ptype == EmbeddedData.GetInt(0))
                    return cargs.MinLimits[EmbeddedData.GetInt(99)];
                else
                    return cargs.MinLimits[EmbeddedData.GetInt(17)];
            }

            return EmbeddedData.GetDouble(0);
        }
        #endregion
    }
}
