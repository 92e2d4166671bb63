using System.Globalization;
using System.Resources;

namespace Cascade.Resources
{
    /// <summary>
    /// Accessor for Strings.resx: each property reads the string of its own name.
    /// </summary>
    public static class Strings
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("Cascade.Resources.Strings", typeof(Strings).Assembly)); }
        }

        public static CultureInfo Culture { get; set; }

        public static string AciAdjustmentType => ResourceManager.GetString("AciAdjustmentType", Culture);
        public static string AciAnalysisType => ResourceManager.GetString("AciAnalysisType", Culture);
        public static string AciMeasurementBitMaskBytes => ResourceManager.GetString("AciMeasurementBitMaskBytes", Culture);
        public static string AciMeasurementTimeout => ResourceManager.GetString("AciMeasurementTimeout", Culture);
        public static string AciMeasurementValueBytes => ResourceManager.GetString("AciMeasurementValueBytes", Culture);
        public static string AddBipMeasurementTemperatureOffset => ResourceManager.GetString("AddBipMeasurementTemperatureOffset", Culture);
        public static string AddFluidTemperatureOffset => ResourceManager.GetString("AddFluidTemperatureOffset", Culture);
        public static string AddInjectorTemperatureOffset => ResourceManager.GetString("AddInjectorTemperatureOffset", Culture);
        public static string App_FileNotFoundException => ResourceManager.GetString("App_FileNotFoundException", Culture);
        public static string App_UnableToFind => ResourceManager.GetString("App_UnableToFind", Culture);
        public static string Application => ResourceManager.GetString("Application", Culture);
        public static string AssignResultToNofCycle => ResourceManager.GetString("AssignResultToNofCycle", Culture);
        public static string BipCalibrationStep1BitMaskBytes => ResourceManager.GetString("BipCalibrationStep1BitMaskBytes", Culture);
        public static string BipCalibrationStep1FuelGalleryPressureChange => ResourceManager.GetString("BipCalibrationStep1FuelGalleryPressureChange", Culture);
        public static string BipCalibrationStep1NumberOfMeasurements => ResourceManager.GetString("BipCalibrationStep1NumberOfMeasurements", Culture);
        public static string BipCalibrationStep1ValueMinusBytes => ResourceManager.GetString("BipCalibrationStep1ValueMinusBytes", Culture);
        public static string BipCalibrationStep1ValuePlusBytes => ResourceManager.GetString("BipCalibrationStep1ValuePlusBytes", Culture);
        public static string BipCalibrationStep2BitMaskBytes => ResourceManager.GetString("BipCalibrationStep2BitMaskBytes", Culture);
        public static string BipCalibrationStep2ValueBytes => ResourceManager.GetString("BipCalibrationStep2ValueBytes", Culture);
        public static string BipCalibrationStep3CurrentStep => ResourceManager.GetString("BipCalibrationStep3CurrentStep", Culture);
        public static string BipCalibrationStep3NumberOfSteps => ResourceManager.GetString("BipCalibrationStep3NumberOfSteps", Culture);
        public static string BipCalibrationStep3StartCurrent => ResourceManager.GetString("BipCalibrationStep3StartCurrent", Culture);
        public static string BipCalibrationStep4BitMaskBytes => ResourceManager.GetString("BipCalibrationStep4BitMaskBytes", Culture);
        public static string BipCalibrationStep4FlowRate => ResourceManager.GetString("BipCalibrationStep4FlowRate", Culture);
        public static string BipCalibrationStep4FlowTolerance => ResourceManager.GetString("BipCalibrationStep4FlowTolerance", Culture);
        public static string BipCalibrationStep4MeasurementTime => ResourceManager.GetString("BipCalibrationStep4MeasurementTime", Culture);
        public static string BipCalibrationStep4NumberOfTestPoints => ResourceManager.GetString("BipCalibrationStep4NumberOfTestPoints", Culture);
        public static string BipCalibrationStep4ValueBytes => ResourceManager.GetString("BipCalibrationStep4ValueBytes", Culture);
        public static string BipMeasurementBitMaskBytes => ResourceManager.GetString("BipMeasurementBitMaskBytes", Culture);
        public static string BipMeasurementBypassState => ResourceManager.GetString("BipMeasurementBypassState", Culture);
        public static string BipMeasurementException => ResourceManager.GetString("BipMeasurementException", Culture);
        public static string BipMeasurementMaxQbr => ResourceManager.GetString("BipMeasurementMaxQbr", Culture);
        public static string BipMeasurementMinQbr => ResourceManager.GetString("BipMeasurementMinQbr", Culture);
        public static string BipMeasurementNumberOfBits => ResourceManager.GetString("BipMeasurementNumberOfBits", Culture);
        public static string BipMeasurementRbfadBasedConditioning => ResourceManager.GetString("BipMeasurementRbfadBasedConditioning", Culture);
        public static string BipMeasurementValueBytes => ResourceManager.GetString("BipMeasurementValueBytes", Culture);
        public static string BoschOffsetTemperature => ResourceManager.GetString("BoschOffsetTemperature", Culture);
        public static string BoschQuantisation => ResourceManager.GetString("BoschQuantisation", Culture);
        public static string BoschRemarkOffset => ResourceManager.GetString("BoschRemarkOffset", Culture);
        public static string Calculation_Failed => ResourceManager.GetString("Calculation_Failed", Culture);
        public static string Checked => ResourceManager.GetString("Checked", Culture);
        public static string CodeNotConfigured => ResourceManager.GetString("CodeNotConfigured", Culture);
        public static string CodeType => ResourceManager.GetString("CodeType", Culture);
        public static string CrTestPlanBoschGetTestPlanStepsFailed => ResourceManager.GetString("CrTestPlanBoschGetTestPlanStepsFailed", Culture);
        public static string DefaultFuelGalleryPressure => ResourceManager.GetString("DefaultFuelGalleryPressure", Culture);
        public static string EndNofCycle => ResourceManager.GetString("EndNofCycle", Culture);
        public static string Error_HandlingInvalidPlan => ResourceManager.GetString("Error_HandlingInvalidPlan", Culture);
        public static string Error_NoLicenseToCode => ResourceManager.GetString("Error_NoLicenseToCode", Culture);
        public static string Error_NoValidTestrunPresent => ResourceManager.GetString("Error_NoValidTestrunPresent", Culture);
        public static string Error_Resultset10 => ResourceManager.GetString("Error_Resultset10", Culture);
        public static string EventID => ResourceManager.GetString("EventID", Culture);
        public static string EventIndex => ResourceManager.GetString("EventIndex", Culture);
        public static string EventMessage => ResourceManager.GetString("EventMessage", Culture);
        public static string F10Close => ResourceManager.GetString("F10Close", Culture);
        public static string F1Charging => ResourceManager.GetString("F1Charging", Culture);
        public static string F1PowerComm => ResourceManager.GetString("F1PowerComm", Culture);
        public static string F2Continue => ResourceManager.GetString("F2Continue", Culture);
        public static string F2PumpComm => ResourceManager.GetString("F2PumpComm", Culture);
        public static string F3Discharging => ResourceManager.GetString("F3Discharging", Culture);
        public static string F4ViewMeasurementData => ResourceManager.GetString("F4ViewMeasurementData", Culture);
        public static string F5ReportPrinting => ResourceManager.GetString("F5ReportPrinting", Culture);
        public static string F6AddNew => ResourceManager.GetString("F6AddNew", Culture);
        public static string F7HelpComm => ResourceManager.GetString("F7HelpComm", Culture);
        public static string FileClientDatabase_DatabaseFormat => ResourceManager.GetString("FileClientDatabase_DatabaseFormat", Culture);
        public static string FileClientDatabase_NameOfIProssessingProviderIsnull => ResourceManager.GetString("FileClientDatabase_NameOfIProssessingProviderIsnull", Culture);
        public static string FuelGalleryPressure => ResourceManager.GetString("FuelGalleryPressure", Culture);
        public static string FuelLubricationIndication => ResourceManager.GetString("FuelLubricationIndication", Culture);
        public static string IMAInjectorCalibFile => ResourceManager.GetString("IMAInjectorCalibFile", Culture);
        public static string IMAInjectorCalibFlow => ResourceManager.GetString("IMAInjectorCalibFlow", Culture);
        public static string Index => ResourceManager.GetString("Index", Culture);
        public static string InvalidInjector => ResourceManager.GetString("InvalidInjector", Culture);
        public static string IuvaDataBitMaskBytes => ResourceManager.GetString("IuvaDataBitMaskBytes", Culture);
        public static string IuvaDataValueBytes => ResourceManager.GetString("IuvaDataValueBytes", Culture);
        public static string Leakrate => ResourceManager.GetString("Leakrate", Culture);
        public static string LtaCodingBitMaskBytes => ResourceManager.GetString("LtaCodingBitMaskBytes", Culture);
        public static string LtaCodingValueBytes => ResourceManager.GetString("LtaCodingValueBytes", Culture);
        public static string LtaDeviationLimit => ResourceManager.GetString("LtaDeviationLimit", Culture);
        public static string LtaEndCorrection => ResourceManager.GetString("LtaEndCorrection", Culture);
        public static string LtaEndPulseWidth => ResourceManager.GetString("LtaEndPulseWidth", Culture);
        public static string LtaNumberOfOffsetflowMeasurements => ResourceManager.GetString("LtaNumberOfOffsetflowMeasurements", Culture);
        public static string LtaNumberOfPulsewidthMeasurements => ResourceManager.GetString("LtaNumberOfPulsewidthMeasurements", Culture);
        public static string LtaPulseTestType => ResourceManager.GetString("LtaPulseTestType", Culture);
        public static string LtaPulseWidth => ResourceManager.GetString("LtaPulseWidth", Culture);
        public static string LtaRailPressureDependentMeasurement => ResourceManager.GetString("LtaRailPressureDependentMeasurement", Culture);
        public static string LtaRailPressureIncrement => ResourceManager.GetString("LtaRailPressureIncrement", Culture);
        public static string LtaStartCorrection => ResourceManager.GetString("LtaStartCorrection", Culture);
        public static string LtaStartPulseWidth => ResourceManager.GetString("LtaStartPulseWidth", Culture);
        public static string ManufacturerLabelBoschNew => ResourceManager.GetString("ManufacturerLabelBoschNew", Culture);
        public static string ManufacturerTypeBoschNew => ResourceManager.GetString("ManufacturerTypeBoschNew", Culture);
        public static string MaxMinViscosity => ResourceManager.GetString("MaxMinViscosity", Culture);
        public static string MeasuredTemp => ResourceManager.GetString("MeasuredTemp", Culture);
        public static string Model2 => ResourceManager.GetString("Model2", Culture);
        public static string NetOil => ResourceManager.GetString("NetOil", Culture);
        public static string NetOilCorrelation => ResourceManager.GetString("NetOilCorrelation", Culture);
        public static string NoResultAvailable => ResourceManager.GetString("NoResultAvailable", Culture);
        public static string NoResultsToReport => ResourceManager.GetString("NoResultsToReport", Culture);
        public static string NoTestRunAvailable => ResourceManager.GetString("NoTestRunAvailable", Culture);
        public static string NumberOfDrops => ResourceManager.GetString("NumberOfDrops", Culture);
        public static string OutOfRange => ResourceManager.GetString("OutOfRange", Culture);
        public static string ProposedTemp1 => ResourceManager.GetString("ProposedTemp1", Culture);
        public static string ProposedTemp2 => ResourceManager.GetString("ProposedTemp2", Culture);
        public static string ReadEtgData => ResourceManager.GetString("ReadEtgData", Culture);
        public static string SerialNumber => ResourceManager.GetString("SerialNumber", Culture);
        public static string SerialNumberLength => ResourceManager.GetString("SerialNumberLength", Culture);
        public static string Settings_Name => ResourceManager.GetString("Settings_Name", Culture);
        public static string SqlQApplication => ResourceManager.GetString("SqlQApplication", Culture);
        public static string SqlQInjectorBosch => ResourceManager.GetString("SqlQInjectorBosch", Culture);
        public static string SqlQOrderBy => ResourceManager.GetString("SqlQOrderBy", Culture);
        public static string SqlQOrderByEventIndexList => ResourceManager.GetString("SqlQOrderByEventIndexList", Culture);
        public static string SqlQOrderByFileNameList => ResourceManager.GetString("SqlQOrderByFileNameList", Culture);
        public static string SqlQTestPlanBosch => ResourceManager.GetString("SqlQTestPlanBosch", Culture);
        public static string StartNofCycle => ResourceManager.GetString("StartNofCycle", Culture);
        public static string TargetFile1 => ResourceManager.GetString("TargetFile1", Culture);
        public static string TargetFile2 => ResourceManager.GetString("TargetFile2", Culture);
        public static string TargetFile3 => ResourceManager.GetString("TargetFile3", Culture);
        public static string TempCompensationIntercept2 => ResourceManager.GetString("TempCompensationIntercept2", Culture);
        public static string TempCompensationSlope2 => ResourceManager.GetString("TempCompensationSlope2", Culture);
        public static string Temperature => ResourceManager.GetString("Temperature", Culture);
        public static string TextFileDialogFilter => ResourceManager.GetString("TextFileDialogFilter", Culture);
        public static string TriggerTimeout => ResourceManager.GetString("TriggerTimeout", Culture);
        public static string Valderia_IDWIdString => ResourceManager.GetString("Valderia_IDWIdString", Culture);
        public static string WriteIuvaData => ResourceManager.GetString("WriteIuvaData", Culture);
        public static string WriteSerialPopupText => ResourceManager.GetString("WriteSerialPopupText", Culture);

        // The plan editor (TestPlanEditViewModel).
        public static string TestPlanEditTitle => ResourceManager.GetString("TestPlanEditTitle", Culture);
        public static string MsgManufacturerIsUndefined => ResourceManager.GetString("MsgManufacturerIsUndefined", Culture);
        public static string PulseProfileNamePrefix => ResourceManager.GetString("PulseProfileNamePrefix", Culture);
        public static string PulseProfileNameSuffix => ResourceManager.GetString("PulseProfileNameSuffix", Culture);
        public static string SampleTypeNumber => ResourceManager.GetString("SampleTypeNumber", Culture);
        public static string SampleStepName1 => ResourceManager.GetString("SampleStepName1", Culture);
        public static string SampleStepName2 => ResourceManager.GetString("SampleStepName2", Culture);
        public static string SampleStepName3 => ResourceManager.GetString("SampleStepName3", Culture);
        public static string SampleStepName4 => ResourceManager.GetString("SampleStepName4", Culture);
        public static string SampleStepName5 => ResourceManager.GetString("SampleStepName5", Culture);
        public static string SaveTestPlanFileFilter => ResourceManager.GetString("SaveTestPlanFileFilter", Culture);
        public static string SaveTestPlanTitle => ResourceManager.GetString("SaveTestPlanTitle", Culture);
        public static string MsgCreateTestPlanFailed => ResourceManager.GetString("MsgCreateTestPlanFailed", Culture);
        public static string MsgWriteTestPlanFailed => ResourceManager.GetString("MsgWriteTestPlanFailed", Culture);
        public static string InvalidFileNameCharReplacement => ResourceManager.GetString("InvalidFileNameCharReplacement", Culture);
        public static string TestPlanFileExtension => ResourceManager.GetString("TestPlanFileExtension", Culture);
        public static string DefaultTestPlanFileName => ResourceManager.GetString("DefaultTestPlanFileName", Culture);
        public static string MsgNoPulseProfileSelected => ResourceManager.GetString("MsgNoPulseProfileSelected", Culture);
        public static string MsgResetTestPlan => ResourceManager.GetString("MsgResetTestPlan", Culture);
        public static string MsgSaveChanges => ResourceManager.GetString("MsgSaveChanges", Culture);
        public static string MsgEnterBridelixCode => ResourceManager.GetString("MsgEnterBridelixCode", Culture);
        public static string MsgCodeLengthWrong => ResourceManager.GetString("MsgCodeLengthWrong", Culture);
        public static string MsgCodeInvalid => ResourceManager.GetString("MsgCodeInvalid", Culture);
        public static string MsgTargetSaved => ResourceManager.GetString("MsgTargetSaved", Culture);
        public static string TestInfoTitle => ResourceManager.GetString("TestInfoTitle", Culture);
        public static string MsgTargetSaveFailed => ResourceManager.GetString("MsgTargetSaveFailed", Culture);
        public static string MsgEnterNumber => ResourceManager.GetString("MsgEnterNumber", Culture);
        public static string MsgNotANumber => ResourceManager.GetString("MsgNotANumber", Culture);
        public static string InjectorConditionNotMet => ResourceManager.GetString("InjectorConditionNotMet", Culture);
        public static string InfoText_CyclesUpdate => ResourceManager.GetString("InfoText_CyclesUpdate", Culture);
        public static string InfoCaption => ResourceManager.GetString("InfoCaption", Culture);
        public static string MsgEnterValderiaCode => ResourceManager.GetString("MsgEnterValderiaCode", Culture);
        public static string NewStepName => ResourceManager.GetString("NewStepName", Culture);
    }
}
