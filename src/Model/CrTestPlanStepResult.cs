using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Cascade.Model
{
    /// <summary>
    /// Stores the result of a step within a <see cref="CrTestPlan"/>.
    /// </summary>
    public class CrTestPlanStepResult
    {
        /// <summary>
        /// Gets or sets the measurement results for each channel.
        /// </summary>
        /// <value>
        /// The measurement results for each channel.
        /// </value>
        [XmlArray("Channels")]
        [XmlArrayItem(ElementName = "Channel")]
        public List<FlowChannelMeasurementResult> Channels
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the result number.
        /// </summary>
        /// <value>
        /// The result number.
        /// </value>
        public uint ResultNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the first channel with a matching index when duplicates exist, or null when none
        /// matches; Channels must not be null, or LINQ throws.
        /// </summary>
        public FlowChannelMeasurementResult GetChannel(int index)
        {
            bool any = Channels.Any(a => a.ChannelNumber == index);
            if (any)
                return Channels.First(a => a.ChannelNumber == index);
            return null;
        }

        /// <summary>
        /// True when at least one channel carries the given index, matching the check GetChannel
        /// makes before returning.
        /// </summary>
        public bool DoesChannelHaveResult(int index)
        {
            return Channels.Any(a => a.ChannelNumber == index);
        }
    }
}
