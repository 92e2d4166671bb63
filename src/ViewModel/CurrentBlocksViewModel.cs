using Cascade.Model.DeviceCommunication;

namespace Cascade.ViewModel
{
    /// <summary>
    /// The module's current blocks on its device, for the module's view.
    /// </summary>
    public class CurrentBlocksViewModel : ViewModel
    {
        public CurrentBlocksViewModel(CrModuleViewModel module, DeviceCommunicator communicator)
        {
            Module = module;
            Communicator = communicator;
        }

        public CrModuleViewModel Module { get; }

        public DeviceCommunicator Communicator { get; }
    }
}
