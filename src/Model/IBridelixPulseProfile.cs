namespace Cascade.Model
{
    /// <summary>
    /// Marks the UIS pulse profiles (Bridelix, Bosch, Caterpillar, 4-pin and user UIS) that the
    /// unit pump tester drives with the Bridelix UIS timing.
    /// </summary>
    public interface IBridelixPulseProfile
    {
    }
}
