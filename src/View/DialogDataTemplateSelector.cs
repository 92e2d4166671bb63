/*
 * Picks the WPF data template for a dialog's content by testing the runtime type of the bound view
 * model against a fixed chain of view model types. The first match looks up a resource on the
 * container, whose key is the name of a member of DialogPresenters, for example the string
 * "Selection". Because `is` also matches subclasses, order decides the result: a base type placed
 * above one of its derived types would capture it, so a new derived view model must be placed
 * above its base. Items that match no branch go to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Cascade.ViewModel;

namespace Cascade.View;

/// <summary>
/// Компонент, отвечающий за выбор UI компонента для отображения в диалоговых окнах в зависимости от типизированной модели
/// </summary>
public class DialogDataTemplateSelector : DataTemplateSelector
{
    /// <inheritdoc />
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Stays null when no branch matches, including when item is null, because `is` is false
        // for null.
        DataTemplate? dialogDataTemplate = null;
        // Each branch casts container to FrameworkElement, so a container of another type throws
        // InvalidCastException. FindResource searches the element's resources, then its ancestors'
        // resources, then application resources. It throws ResourceNotFoundException when the key
        // is absent, so every DialogPresenters name used here must exist as a resource key. Adding
        // a dialog means adding a branch, a DialogPresenters member and a matching resource.
        // FirmwareUpdateDialog is the one case tested by a type name without the ViewModel suffix,
        // and it uses the PlainDialog key.
        if (item is ResultsSelectionDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.Selection));

        else if (item is InformationDialogVDOInfoViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.InformationDialogVDOInfo));
        else if (item is CalibrationViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.Calibration));
        else if (item is TaskListViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.TaskList));
        else if (item is TargetParametersDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.TargetParametersDialog));
        else if (item is SoftwareOptionsViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.SoftwareOptions));
        else if (item is LicenseManagerViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.LicenseManagerDialog));
        else if (item is CorrectionDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.CorrectionDialog));
        else if (item is PulseSimpleGraphDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.PulseSimpleGraphDialog));
        else if (item is ResponseGraphDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.ResponseGraphDialog));
        else if (item is InformationDialogWithTestInfoViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.InformationDialogWithTestInfo));
        else if (item is InformationDialogWithPictureViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.InformationDialogWithPicture));
        else if (item is InformationDialogWithTitleViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.InformationDialogWithTitle));
        else if (item is CodeDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.CodeDialog));
        else if (item is UserTestPlanSelectionDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.TestPlanSelection));
        else if (item is DebugOptionsViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.DebugOptions));
        else if (item is FirmwareUpdateDialog) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.PlainDialog));
        else if (item is SettingsViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.SettingsView));
      
        else if (item is TestPlanSelectionBaseDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.TestPlanSelectionBase));
       
        else if (item is TestPlanEditViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.TestPlanEdit));
        
        else if (item is ConfirmationDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.Confirmation));
        else if (item is InformationDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.Information));
        else if (item is PWInputDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.PWInputView));
        else if (item is InformationDialogWithClipboardViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.InformationDialogWithClipboard));
        else if (item is InputDialogViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.InputDialog));
        else if (item is TestResultAddingViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.TestResultAdding));        
        else if (item is ReportPrintingViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.ReportPrinting));
        else if (item is ReportConfigurationViewModel) dialogDataTemplate = (DataTemplate)((FrameworkElement)container).FindResource(nameof(DialogPresenters.ReportConfiguration));

        // No type in the chain matched. The base implementation returns null, and the content
        // presenter then falls back to its usual template resolution, such as an implicit
        // DataTemplate keyed by the item's type.
        if (dialogDataTemplate == null)
            return base.SelectTemplate(item, container);

        // Here the template is the resource found by the first matching branch. Later branches are
        // never evaluated for this item.
        return dialogDataTemplate;
    }
}
