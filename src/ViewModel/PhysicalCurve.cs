namespace Cascade.ViewModel
{
    /// <summary>
    /// The module's measured curve, for the module's view.
    /// </summary>
    public class PhysicalCurve : ViewModel
    {
        public PhysicalCurve(CrModuleViewModel module)
        {
            Module = module;
        }

        public CrModuleViewModel Module { get; }
    }
}
