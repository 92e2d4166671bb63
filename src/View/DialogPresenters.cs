namespace Cascade.View
{
    /// <summary>
    /// The keys of the dialog templates in DialogTemplates.xaml that DialogDataTemplateSelector
    /// picks from.
    /// </summary>
    public enum DialogPresenters
    {
        /// <summary>
        /// Each member's name must equal a template key in DialogTemplates.xaml; renaming a member
        /// without its key leaves the selector with no template for that dialog.
        /// </summary>
        Selection,
        InformationDialogVDOInfo,
        Calibration,
        TaskList,
        TargetParametersDialog,
        SoftwareOptions,
        LicenseManagerDialog,
        CorrectionDialog,
        PulseSimpleGraphDialog,
        ResponseGraphDialog,
        InformationDialogWithTestInfo,
        InformationDialogWithPicture,
        InformationDialogWithTitle,
        CodeDialog,
        TestPlanSelection,
        DebugOptions,
        PlainDialog,
        SettingsView,
        TestPlanSelectionBase,
        TestPlanEdit,
        Confirmation,
        Information,
        PWInputView,
        InformationDialogWithClipboard,
        InputDialog,
        TestResultAdding,
        ReportPrinting,
        ReportConfiguration
    }
}
