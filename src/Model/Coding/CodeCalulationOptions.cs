/*
 * Named options that an ICoding lists in its CalculationOptions.
 */
namespace Cascade.Model.Coding
{
    public enum CodeCalulationOptions
    {
        ALLOW_WIDER_TOLERANCES,
        IGNORE_ALL_ERRORS
    }
}
