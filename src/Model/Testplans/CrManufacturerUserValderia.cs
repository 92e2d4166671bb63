namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The user data the user plan dialog hands to the plan editor for a Valderia plan.
    /// </summary>
    public class CrManufacturerUserValderia : CrManufacturerUser
    {
    }
}
