using Cascade.Model.DeviceCommunication;

namespace Cascade.Model
{
    /// <summary>
    /// Makes the CR tester that runs a module's tests over the module's communicator.
    /// </summary>
    public static class CrTesterFactory
    {
        public static CrTester MakeCrTester(DeviceCommunicator communicator)
        {
            return new CrTester(communicator);
        }
    }
}
