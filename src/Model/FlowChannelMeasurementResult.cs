using System.Linq;

namespace Cascade.Model
{
    /// <summary>
    /// A X2 compatible injector measurement result from a single channel; does not contain calculated 
    /// values such as BIP % change and inj delay
    /// </summary>
    public class FlowChannelMeasurementResult
    {
        public FlowChannelMeasurementResult()
        {
            // Both range flags come from separate reads of the same stored integer. A flag is true
            // when that integer is non-zero.
            OverflowRateInBounds = EmbeddedData.GetInt(1) != 0;
            FlowRateInBounds = EmbeddedData.GetInt(1) != 0;
        }

        public bool FlowRateInBounds
        { get; set; }

        public bool OverflowRateInBounds
        { get; set; }

        public int ChannelNumber
        { get; set; }

        /// <summary>
        /// Whether a printed report shows this channel; the report sets it from its injector
        /// visibilities.
        /// </summary>
        public bool IsVisible
        { get; set; }

        public string InjectorName
        { get; set; }

        public double FlowRate
        { get; set; }

        public double OverflowRate
        { get; set; }

        public double ResponseTime
        { get; set; }

        public int RealPressure
        { get; set; }

        public bool HasResult
        { get; set; }

        public string ISALetter
        { get; set; }

        public int ISAClassNumber
        { get; set; }

        public BoschISAClass ISAClass { get; set; }

        public int DetectedPulseWidth { get; set; }

        public int DetectedMDPWidth { get; set; }

        public int BIPTime { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// The result is a new instance, so changing it leaves this one unchanged.
        /// </summary>
        /// <summary>
        /// A channel result read as a number is its measured flow rate.
        /// </summary>
        public static explicit operator double(FlowChannelMeasurementResult result) => result.FlowRate;

        public static explicit operator int(FlowChannelMeasurementResult result) => (int)result.FlowRate;

        public FlowChannelMeasurementResult Clone()
        {
            // Only the injector name, flow rate, enabled state and real pressure are carried over.
            // The range flags come from the constructor again, and every other property keeps its
            // type default, such as zero, null or false.
            FlowChannelMeasurementResult clone = new FlowChannelMeasurementResult()
            {
                InjectorName = InjectorName,
                FlowRate = FlowRate,
                IsEnabled = IsEnabled,
                RealPressure = RealPressure
            };
            return clone;
        }
    }
}
