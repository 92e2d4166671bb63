/*
 * Wraps a list of curve points, and the XmlElement attribute writes each one as a repeated
 * TargetCurvePoint element with no enclosing list element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cascade.Model.Coding.Bridelix
{
    public class TargetCurve
    {
        List<TargetCurvePoint> _TargetCurvePoints;
        [XmlElement("TargetCurvePoint")]
        public List<TargetCurvePoint> TargetCurvePoints
        {
            get { return _TargetCurvePoints; }
            set { _TargetCurvePoints = value; }
        }
    }
}
