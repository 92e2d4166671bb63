/*
 * Flow and overflow rates, with a FlowRatesChanged event for updates.
 */
using System;

namespace Cascade.Model
{
    public interface IFlowMeter
    {
        double FlowRate { get; }
        double OverflowRate { get; }
        event EventHandler FlowRatesChanged;
    }
}
