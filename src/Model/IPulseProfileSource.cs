namespace Cascade.Model
{
    /// <summary>
    /// A pulse profile whose values are read from a database.
    /// </summary>
    public interface IPulseProfileSource
    {
    }
}
