/*
 * A single curve sample that keeps pulse width and delivery at full precision but returns them
 * rounded to an embedded number of decimal places, so serialized output and CurvePoint both use
 * the rounded values.
 */
using System;
using System.Xml.Serialization;
using System.Windows;

namespace Cascade.Model.Coding.Bridelix
{
    public class TargetCurvePoint
    {
        double _PulseWidth;
        [XmlElement("PulseWidth")]
        public double PulseWidth
        {
            get { return Math.Round(_PulseWidth, EmbeddedData.GetInt(1)); }
            set { _PulseWidth = value; }
        }

        double _Delivery;
        [XmlElement("Delivery")]
        public double Delivery
        {
            get { return Math.Round(_Delivery, EmbeddedData.GetInt(1)); }
            set { _Delivery = value; }
        }

        [XmlIgnore]
        public Point CurvePoint
        {
            get
            {
                return new Point(this.PulseWidth, this.Delivery);
            }
        }
    }
}
