/*
 * Holds flow-quantity values for one injector type as plain public double fields. It adds them to
 * what it inherits from CrInjectorBridelix, and it has no behaviour of its own.
 */
namespace Cascade.Model.Testplans
{
    public class CrInjectorBridelixC3i : CrInjectorBridelix
    {
        public double Q_Origine;

        public double Q_P2_CMin;

        public double Q_P2_CMax;

        public double Q_P4_CMin;

        public double Q_P4_CMax;

        public double Q1_P3;

        public double Q2_P3;

        public double Q3_P3;

        public double Q4_P3;

        public double Q0_P4;

        public double Q1_P4;

        public double Q2_P4;

        public double Q3_P4;

        public double Q4_P4;
    }
}
