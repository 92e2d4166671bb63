namespace Cascade.Model.Settings
{
    /// <summary>
    /// Labels of the stored software settings; each is also the registry value name.
    /// </summary>
    public static class SettingsCol
    {
        public const string DefaultTestPlanDirectoryLocation = "DefaultTestPlanDirectoryLocation";
        public const string DefaultSerialNumberPrefix = "DefaultSerialNumberPrefix";
        public const string ScanbarcodeNUt = "ScanbarcodeNUt";
        public const string MaximalOutputPressure = "MaximalOutputPressure";
        public const string CurrentDateTime = "CurrentDateTime";
        public const string MaximalPressureIlluPopup = "MaximalPressureIlluPopup";
        public const string MaximalPressureIlluTitle = "MaximalPressureIlluTitle";
        public const string MinimalPressureIlluPopup = "MinimalPressureIlluPopup";
        public const string MinimalPressureIlluTitle = "MinimalPressureIlluTitle";
        // Looked up by these names in CrModuleViewModel and SoftwareOptionsViewModel.
        public const string MinimumEventCycleTime = "Minimum Event Cycle Time";
        public const string AdjustmentsLoopFrameRate = "Adjustments Loop Frame Rate";
        public const string PumpVol = "PumpVol";
        public const string PdcaServer = "PDCA Server";
        public const string CcEsbServer = "CC-ESB Server";
        public const string CrEsbServer = "CR-ESB Server";
    }
}
