/*
 * Distinguishes the pilot pulse from the main pulse of a Bridelix target.
 */
namespace Cascade.Model.Coding.Bridelix
{
    public enum BridelixTargetPulseType
    {
        PilotPulse,
        MainPulse
    }
}
