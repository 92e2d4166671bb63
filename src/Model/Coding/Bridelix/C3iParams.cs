/*
 * Groups four public LeastSquare fields, one per linear part; the empty constructor sets none of
 * them.
 */
namespace Cascade.Model.Coding.Bridelix
{
    public class C3iParams
    {
        public LeastSquare pilot_q_linear_part;
        public LeastSquare low_q_linear_part;
        public LeastSquare high_q_linear_part;
        public LeastSquare c2i_q_linear_part;

        public C3iParams()
        {
        }
    }
}
