/*
 * Extends the C3i Bridelix injector with a P5 minimum/maximum pair and four P5 values; the
 * constructor sets nothing.
 */
namespace Cascade.Model.Testplans
{
    public class CrInjectorBridelixC4i : CrInjectorBridelixC3i
    {
        public double Q_P5_CMin;
        public double Q_P5_CMax;

        public double Q1_P5;
        public double Q2_P5;
        public double Q3_P5;
        public double Q4_P5;


        public CrInjectorBridelixC4i()
        {

        }


    }

}
