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

        public override double Value
        {
            get
            {
                // Each deviation is the reading minus its reference flow. For example, pressures
                // 100 and 200 with deviations 1 and 3 give slope 0.02 and offset 3 − 4 = −1.
                double maxDeviation = this.MaxFlow - this.RSMaxFlow;
                double minDeviation = this.MinFlow - this.RSMinFlow;
                // If MinPressure equals MaxPressure, this divides by zero and yields infinity or
                // NaN.
                double slope = (maxDeviation - minDeviation) / (this.MaxPressure - this.MinPressure);
                double offset = maxDeviation - slope * this.MaxPressure;
                return slope + offset;
            }
            
            set
            {
            }
        }
    }
}
