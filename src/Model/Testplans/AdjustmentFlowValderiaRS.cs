/*
 * Derives a single flow correction value for a Valderia RS profile from measured and reference
 * flows at the minimum and maximum test pressures. The value is computed fresh on each read from
 * the public fields, and CorrectionValderiaRS only fills those fields through its constructor.
 */
namespace Cascade.Model.Testplans
{
    public class AdjustmentFlowValderiaRS : Correction
    {
        public int MinPressure;

        public int MaxPressure;

        public double RSMinFlow;

        public double RSMaxFlow;

        public double MinFlow;

        public double MaxFlow;

        public double X0;

        public double X1;

        public double Y0;

        public double Y1;

        public double XOffset;

        public double YOffset;

        public override double Value
        {
            get
            {
                // Fits a line to the two flow deviations across the pressure range and returns
                // slope plus offset, which is that line at pressure 1. Example: deviations 2 and 1
                // at pressures 200 and 100 give slope 0.01, offset 0, result 0.01.
                double maxDeviation = this.MaxFlow - this.RSMaxFlow;
                double minDeviation = this.MinFlow - this.RSMinFlow;
                // Pressure difference is integer but the numerator is double, so equal pressures
                // give Infinity or NaN rather than an exception.
                double slope = (maxDeviation - minDeviation) / (this.MaxPressure - this.MinPressure);
                double offset = maxDeviation - slope * this.MaxPressure;
                return slope + offset;
            }
            
            // Assigned values are discarded, so Value always reflects the current fields.
            set
            {
            }
        }
    }

    /// <summary>
    /// A flow adjustment of a Valderia RS pulse profile, made from its stored values.
    /// </summary>
    public class CorrectionValderiaRS : AdjustmentFlowValderiaRS
    {
        public CorrectionValderiaRS()
        {
        }

        public CorrectionValderiaRS(double minFlow, double maxFlow, double rsMinFlow, double rsMaxFlow, int minPressure, int maxPressure,
            double x0, double x1, double y0, double y1, double xOffset, double yOffset)
        {
            MinFlow = minFlow; MaxFlow = maxFlow; RSMinFlow = rsMinFlow; RSMaxFlow = rsMaxFlow;
            MinPressure = minPressure; MaxPressure = maxPressure;
            X0 = x0; X1 = x1; Y0 = y0; Y1 = y1; XOffset = xOffset; YOffset = yOffset;
        }
    }
}
