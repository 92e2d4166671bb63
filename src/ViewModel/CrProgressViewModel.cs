namespace Cascade.ViewModel
{
    /// <summary>
    /// The progress of the module's test run, for the module's view.
    /// </summary>
    public class CrProgressViewModel : ViewModel
    {
        public CrProgressViewModel(CrModuleViewModel module)
        {
            Module = module;
        }

        public CrModuleViewModel Module { get; }
    }
}
