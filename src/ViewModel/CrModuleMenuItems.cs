namespace Cascade.ViewModel
{
    /// <summary>
    /// The main window's module menu entries; the window passes one as the parameter of
    /// MenuCommand and CrModuleViewModel.ProcessMenuCommand switches on it.
    /// </summary>
    public enum CrModuleMenuItems
    {
        Tasks,
        Response,
        Options,
        Generatec3iresults
    }
}
