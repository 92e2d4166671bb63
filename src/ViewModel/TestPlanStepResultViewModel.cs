/*
 * Holds one recorded result of a test-plan step as a list of per-channel flow measurements. For
 * fixed channels 1 to 4 it reports whether a result exists, what the result is, and whether its
 * flow and overflow rates fall within the limits of the owning step. Every per-channel property
 * goes through a lookup by ChannelNumber, so list order and gaps in channel numbers don't matter.
 * Limits are read from TestPlanStep only when a channel has a result, so that step must be set
 * before those checks can run on measured channels. GetResultForOriginalStep writes the computed
 * bounds flags back onto the measurement objects, while Clone gives the copy its own list filled
 * through each measurement's Clone.
 */
using Cascade.Model;
using System.Collections.Generic;
using System.Linq;

namespace Cascade.ViewModel
{
    public partial class TestPlanStepResultViewModel : TestPlanItemViewModel
    {
        /// <summary>
        /// Supplies the flow and overflow limits for the bounds checks; Clone shares this reference
        /// with the copy.
        /// </summary>
        private TestPlanStepViewModel _testPlanStep;

        private uint _resultNumber;

        private List<FlowChannelMeasurementResult> _channels;

        private System.Windows.Input.ICommand _deleteCommand;

        public TestPlanStepResultViewModel()
        {
            // Starting with an empty list lets the lookups and Clone work on Channels without null
            // checks; the private setter means the list reference is only replaced here.
            this.Channels = new List<FlowChannelMeasurementResult>();
        }

        public TestPlanStepViewModel TestPlanStep
        {
            get { return this._testPlanStep; }
            set { this._testPlanStep = value; }
        }

        public uint ResultNumber
        {
            get { return this._resultNumber; }
            set { this._resultNumber = value; }
        }

        public List<FlowChannelMeasurementResult> Channels
        {
            get
            {
                return this._channels;
            }
            private set
            {
                this._channels = value;
            }
        }

        /// <summary>
        /// Channels are fixed at numbers 1 to 4; a measurement with any other ChannelNumber is
        /// never reported by these properties.
        /// </summary>
        public bool Channel1HasResult
        {
            get { return this.HasFlowChannelResult(1); }
        }

        public bool Channel2HasResult
        {
            get { return this.HasFlowChannelResult(2); }
        }

        public bool Channel3HasResult
        {
            get { return this.HasFlowChannelResult(3); }
        }

        public bool Channel4HasResult
        {
            get { return this.HasFlowChannelResult(4); }
        }

        /// <summary>
        /// False both when the rate is outside the limits and when the channel has no result.
        /// </summary>
        public bool Channel1FlowInBounds
        {
            get { return this.IsFlowChannelFlowInBounds(1); }
        }

        public bool Channel2FlowInBounds
        {
            get { return this.IsFlowChannelFlowInBounds(2); }
        }

        public bool Channel3FlowInBounds
        {
            get { return this.IsFlowChannelFlowInBounds(3); }
        }

        public bool Channel4FlowInBounds
        {
            get { return this.IsFlowChannelFlowInBounds(4); }
        }

        public bool Channel1OverFlowInBounds
        {
            get { return this.IsFlowChannelOverFlowInBounds(1); }
        }

        public bool Channel2OverFlowInBounds
        {
            get { return this.IsFlowChannelOverFlowInBounds(2); }
        }

        public bool Channel3OverFlowInBounds
        {
            get { return this.IsFlowChannelOverFlowInBounds(3); }
        }

        public bool Channel4OverFlowInBounds
        {
            get { return this.IsFlowChannelOverFlowInBounds(4); }
        }

        /// <summary>
        /// Null when the channel has no measurement.
        /// </summary>
        public FlowChannelMeasurementResult Channel1Result
        {
            get { return this.GetMeasurementResultForChannel(1); }
        }

        public FlowChannelMeasurementResult Channel2Result
        {
            get { return this.GetMeasurementResultForChannel(2); }
        }

        public FlowChannelMeasurementResult Channel3Result
        {
            get { return this.GetMeasurementResultForChannel(3); }
        }

        public FlowChannelMeasurementResult Channel4Result
        {
            get { return this.GetMeasurementResultForChannel(4); }
        }

        private List<FlowChannelMeasurementResult> AllChannels
        {
            get
            {
                var channels = new List<FlowChannelMeasurementResult>();
                // Collects at most one measurement for each of channels 1 to 4, in channel order,
                // so the Max and Min picks below see channels ordered by number rather than by
                // list position.
                for (var index = 1; index < 5; index++)
                {
                    if (this.HasFlowChannelResult(index))
                        channels.Add(this.GetMeasurementResultForChannel(index));
                }

                return channels;

            }
        }

        public FlowChannelMeasurementResult MaxChannelResult
        {
            get
            {
                var channels = this.AllChannels;
                // Ties go to the lowest channel number: with flow rates 2, 5 and 5 on channels 1,
                // 2 and 3, channel 2 is returned. With no measured channels First throws
                // InvalidOperationException.
                return channels.First(x => x.FlowRate >= channels.Max(z => z.FlowRate));
            }
        }

        public FlowChannelMeasurementResult MinChannelResult
        {
            get
            {
                var channels = this.AllChannels;
                // Same pattern as MaxChannelResult, so the lowest channel number wins a tie and an
                // empty set throws.
                return channels.First(x => x.FlowRate <= channels.Min(z => z.FlowRate));
            }
        }

        private FlowChannelMeasurementResult GetMeasurementResultForChannel(int flowChannel)
        {
            // The Any check makes a missing channel return null instead of letting First throw;
            // with duplicate channel numbers the earliest entry in the list wins.
            if (!this.Channels.Any(x => x.ChannelNumber == flowChannel))
                return null;

            return this.Channels.First(x => x.ChannelNumber == flowChannel);
        }

        private bool HasFlowChannelResult(int flowChannel)
        {
            return this.Channels.Any(x => x.ChannelNumber == flowChannel);
        }

        /// <summary>
        /// The step's flow limits exclude the lower bound and include the upper one; equal bounds
        /// mean no limit (as FlowBar shows them). A channel without a result is not in bounds.
        /// </summary>
        private bool IsFlowChannelFlowInBounds(int flowChannel)
        {
            var result = this.GetMeasurementResultForChannel(flowChannel);
            // The && short-circuit keeps TestPlanStep from being read for a channel without a
            // result.
            return result != null && IsInBounds(result.FlowRate, this.TestPlanStep.FlowLowerBound, this.TestPlanStep.FlowUpperBound);
        }

        private bool IsFlowChannelOverFlowInBounds(int flowChannel)
        {
            var result = this.GetMeasurementResultForChannel(flowChannel);
            return result != null && IsInBounds(result.OverflowRate, this.TestPlanStep.OverflowLowerBound, this.TestPlanStep.OverflowUpperBound);
        }

        private static bool IsInBounds(double value, double lower, double upper)
        {
            // With lower 1 and upper 3, a value of 1 fails while 2 and 3 pass; with lower and
            // upper both 0, any value passes, including negative ones.
            return (value > lower && value <= upper) || lower == upper;
        }

        public System.TimeSpan ElapsedTime { get; set; }

        public System.DateTime ResultDateandTimeStamp { get; set; }

        public int DeviceNumber { get; set; }

        public double TemperatureOfDevice { get; set; }

        public System.Windows.Input.ICommand DeleteCommand
        {
            get { return this._deleteCommand; }
            set { this._deleteCommand = value; }
        }

        public CrTestPlanStepResult GetResultForOriginalStep()
        {
            // record.Channels is assigned inside the loop, so with no channels the record keeps
            // whatever Channels a new CrTestPlanStepResult starts with; otherwise it gets this
            // same list, not a copy.
            var record = new CrTestPlanStepResult();
            foreach (var item in this.Channels)
            {
                // Flags are set on the live measurement objects, so they are also visible through
                // this view model; a duplicate channel number gets the flags computed for its
                // first occurrence.
                item.FlowRateInBounds = this.IsFlowChannelFlowInBounds(item.ChannelNumber);
                item.OverflowRateInBounds = this.IsFlowChannelOverFlowInBounds(item.ChannelNumber);
                record.Channels = this.Channels;
            }

            return record;
        }

        public TestPlanStepResultViewModel Clone()
        {
            // ElapsedTime and each channel are copied, but TestPlanStep is shared with the source.
            var clone = new TestPlanStepResultViewModel
            {
                ElapsedTime = this.ElapsedTime,
                ResultNumber = this.ResultNumber,
                TestPlanStep = this.TestPlanStep
            };
            foreach (var item in this.Channels)
            {
                // Null entries are dropped, so the clone can hold fewer channels than the source.
                if (item == null)
                    continue;

                clone.Channels.Add(item.Clone());
            }

            // DeleteCommand and TemperatureOfDevice are not copied and keep their defaults in the
            // clone.
            clone.ResultDateandTimeStamp = this.ResultDateandTimeStamp;
            clone.DeviceNumber = this.DeviceNumber;

            return clone;
        }
    }
}
