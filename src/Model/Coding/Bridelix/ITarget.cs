/*
 * Gives a target's positive and negative pulse offset limits for each pulse type.
 */
namespace Cascade.Model.Coding.Bridelix
{
    public interface ITarget
    {
        double PulseOffsetPositiveLimit(BridelixTargetPulseType ptype);
        double PulseOffsetNegativeLimit(BridelixTargetPulseType ptype);
    }
}
