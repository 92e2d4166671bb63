namespace Cascade.ViewModel
{
    /// <summary>
    /// The information dialog kind DialogDataTemplateSelector names for its clipboard control;
    /// nothing in the program opens one.
    /// </summary>
    public class InformationDialogWithClipboardViewModel : InformationDialogViewModel
    {
    }
}
