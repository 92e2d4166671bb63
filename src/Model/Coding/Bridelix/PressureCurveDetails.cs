using System.Collections.Generic;
using System.Windows;

namespace Cascade.Model.Coding.Bridelix
{
    /// <summary>
    /// One pressure's measured curve (X pulse width, Y flow) and the line fits taken from it.
    /// </summary>
    public class PressureCurveDetails
    {
        public List<Point> curvePoints;
        public CurveParams curveParams;
    }
}
