namespace Cascade.Model
{
    /// <summary>
    /// A device or tester that hosts a test run over the device link.
    /// </summary>
    public interface ICrTestHost
    {
    }
}
