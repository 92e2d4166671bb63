using System.Resources;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Accessor for UiStrings.resx, the texts and property names of the view-model base.
    /// </summary>
    internal static class UiStrings
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("Cascade.ViewModel.UiStrings", typeof(UiStrings).Assembly)); }
        }
    }
}
