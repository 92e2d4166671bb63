/*
 * Plain container for four least-squares fits, one for each named linear part of a curve.
 */
using Cascade.Model.Coding.Bridelix;

namespace Cascade.Model.Coding.Bridelix
{
    public class CurveParams
    {
        public LeastSquare pilot_q_linear_part;
        public LeastSquare low_q_linear_part;
        public LeastSquare high_q_linear_part;
        public LeastSquare c2i_q_linear_part; 
    }
}
