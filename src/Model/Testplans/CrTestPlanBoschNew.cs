/*
 * Loads the newer Bosch test plan as an ordered list of CrTestPlanStep objects built from the
 * database. GetTestPlanSteps runs two queries, one for the step rows in event-index order and one
 * for the application rows, and then uses the application rows as a lookup keyed by Index. Each
 * kept step row is copied field by field into a new step, and its Application is resolved from the
 * lookup. The result is stored in Steps and also returned. Any exception is logged and makes the
 * method return null. Origin, InjectorsList and the unsigned code properties only store what
 * callers assign.
 */
using Cascade.ViewModel;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Drawing;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanBoschNew : CrTestPlanBosch
    {
        private string m_Origin;

        public string Origin
        {
            get
            {
                return this.m_Origin;
            }
            set
            {
                this.m_Origin = value;
            }
        }

        public CrTestPlanBoschNew()
        {
            // TestPlanManufacturer is set to the Bosch New resource string, the same one the
            // matching manufacturer class uses as its Name.
            base.TestPlanManufacturer = Strings.ManufacturerTypeBoschNew;
        }

        private List<string> m_InjectorsList;

        public List<string> InjectorsList
        {
            get
            {
                return this.m_InjectorsList;
            }
            set
            {
                this.m_InjectorsList = value;
            }
        }

        /// <summary>
        /// Unlike the manufacturer's injector list, this method rebuilds the steps from the
        /// database on every call and keeps no cache.
        /// </summary>
        public async override Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            List<CrTestPlanStep> result;
            try
            {
                // Both tables are loaded in full before the loop, so a failure in either query
                // skips building altogether and ends in the catch block.
                DataTable dataTable = await SQLiteDataBase.LoadDataTableAsync(Strings.SqlQTestPlanBosch + SQLiteDataBase.DataBaseTableNames(base.CrDatabase) + Strings.SqlQOrderByEventIndexList, null);
                DataTable dataTable2 = await SQLiteDataBase.LoadDataTableAsync(Strings.SqlQApplication + SQLiteDataBase.DataBaseTableNames(base.CrDatabase) + Strings.SqlQOrderByFileNameList, null);
                // Steps is replaced before the loop starts. If an exception is thrown partway
                // through, Steps keeps the steps added up to that point while the method returns
                // null.
                this.Steps = new List<CrTestPlanStep>();
                foreach (DataRow dataRow in dataTable.AsEnumerable())
                {
                    bool flag = false;
                    // Rows with an EventID below 4 are always kept. Any other row is kept only
                    // when AscConnection is not -1. For example, with AscConnection at -1, EventID
                    // 2 is kept and EventID 5 is dropped.
                    if (Convert.ToInt32(dataRow.Field<object>(Strings.EventID)) < 4)
                    {
                        flag = true;
                    }
                    if (base.AscConnection != -1)
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        CrTestPlanStep crTestPlanStep = new CrTestPlanStep();
                        int eventIndex = Convert.ToInt32(dataRow.Field<object>(Strings.EventIndex));
                        crTestPlanStep.EventIndex = eventIndex;
                        crTestPlanStep.EventMessage = Convert.ToString(dataRow.Field<object>(Strings.EventMessage));
                        // A step whose Application value is 0, negative or null (which converts to
                        // 0) keeps this default ApplicationTypeBosch.
                        ApplicationTypeBosch crApplication = new ApplicationTypeBosch();
                        int num = Convert.ToInt32(dataRow.Field<object>(Strings.Application));
                        if (num > 0)
                        {
                            // The application row is found by matching its Index column against
                            // the step's Application value. First throws InvalidOperationException
                            // when no row matches, and the catch block turns that into a logged
                            // null result for the whole plan.
                            DataRow row = dataTable2.AsEnumerable().Where((DataRow r) => Convert.ToInt32(r.Field<object>(Strings.Index)).Equals(num)).Select((DataRow r) => r).First<DataRow>();
                            int eventId = Convert.ToInt32(dataRow.Field<object>(Strings.EventID));
                            // The step's EventID is passed together with the matched row, so one
                            // application row can yield different application objects for
                            // different events.
                            crApplication = new ApplicationTypeBosch(row, eventId);
                        }
                        crTestPlanStep.Application = crApplication;
                        crTestPlanStep.EventID = Convert.ToInt32(dataRow.Field<object>(Strings.EventID));
                        crTestPlanStep.Temperature = Convert.ToInt32(dataRow.Field<object>(Strings.Temperature));
                        crTestPlanStep.FuelGalleryPressure = Convert.ToInt32(dataRow.Field<object>(Strings.FuelGalleryPressure));
                        crTestPlanStep.DefaultFuelGalleryPressure = Convert.ToInt32(dataRow.Field<object>(Strings.DefaultFuelGalleryPressure));
                        crTestPlanStep.BipCalibrationStep1FuelGalleryPressureChange = Convert.ToInt32(dataRow.Field<object>(Strings.BipCalibrationStep1FuelGalleryPressureChange));
                        // Columns ending in BitMaskBytes or ValueBytes are stored as the raw field
                        // objects, without any conversion, for later code to interpret.
                        crTestPlanStep.BipCalibrationStep1BitMaskBytes = dataRow.Field<object>(Strings.BipCalibrationStep1BitMaskBytes);
                        crTestPlanStep.BipCalibrationStep1ValuePlusBytes = dataRow.Field<object>(Strings.BipCalibrationStep1ValuePlusBytes);
                        crTestPlanStep.BipCalibrationStep1ValueMinusBytes = dataRow.Field<object>(Strings.BipCalibrationStep1ValueMinusBytes);
                        crTestPlanStep.BipCalibrationStep1NumberOfMeasurements = Convert.ToInt32(dataRow.Field<object>(Strings.BipCalibrationStep1NumberOfMeasurements));
                        crTestPlanStep.BipCalibrationStep2BitMaskBytes = dataRow.Field<object>(Strings.BipCalibrationStep2BitMaskBytes);
                        crTestPlanStep.BipCalibrationStep2ValueBytes = dataRow.Field<object>(Strings.BipCalibrationStep2ValueBytes);
                        crTestPlanStep.BipCalibrationStep3StartCurrent = Convert.ToDouble(dataRow.Field<object>(Strings.BipCalibrationStep3StartCurrent));
                        crTestPlanStep.BipCalibrationStep3CurrentStep = Convert.ToDouble(dataRow.Field<object>(Strings.BipCalibrationStep3CurrentStep));
                        crTestPlanStep.BipCalibrationStep3NumberOfSteps = Convert.ToInt32(dataRow.Field<object>(Strings.BipCalibrationStep3NumberOfSteps));
                        crTestPlanStep.BipCalibrationStep4BitMaskBytes = dataRow.Field<object>(Strings.BipCalibrationStep4BitMaskBytes);
                        crTestPlanStep.BipCalibrationStep4ValueBytes = dataRow.Field<object>(Strings.BipCalibrationStep4ValueBytes);
                        crTestPlanStep.BipCalibrationStep4FlowRate = Convert.ToDouble(dataRow.Field<object>(Strings.BipCalibrationStep4FlowRate));
                        crTestPlanStep.BipCalibrationStep4MeasurementTime = Convert.ToInt32(dataRow.Field<object>(Strings.BipCalibrationStep4MeasurementTime));
                        crTestPlanStep.BipCalibrationStep4FlowTolerance = Convert.ToDouble(dataRow.Field<object>(Strings.BipCalibrationStep4FlowTolerance));
                        crTestPlanStep.BipCalibrationStep4NumberOfTestPoints = Convert.ToInt32(dataRow.Field<object>(Strings.BipCalibrationStep4NumberOfTestPoints));
                        crTestPlanStep.BipMeasurementException = Convert.ToDouble(dataRow.Field<object>(Strings.BipMeasurementException));
                        crTestPlanStep.BipMeasurementBitMaskBytes = dataRow.Field<object>(Strings.BipMeasurementBitMaskBytes);
                        crTestPlanStep.BipMeasurementValueBytes = dataRow.Field<object>(Strings.BipMeasurementValueBytes);
                        crTestPlanStep.BipMeasurementMinQbr = Convert.ToDouble(dataRow.Field<object>(Strings.BipMeasurementMinQbr));
                        crTestPlanStep.BipMeasurementMaxQbr = Convert.ToDouble(dataRow.Field<object>(Strings.BipMeasurementMaxQbr));
                        crTestPlanStep.BipMeasurementNumberOfBits = Convert.ToInt32(dataRow.Field<object>(Strings.BipMeasurementNumberOfBits));
                        crTestPlanStep.BipMeasurementBypassState = Convert.ToInt32(dataRow.Field<object>(Strings.BipMeasurementBypassState));
                        // Flag columns throughout this block are read as integers, and only
                        // positive values become true.
                        crTestPlanStep.BipMeasurementRbfadBasedConditioning = (((Convert.ToInt32(dataRow.Field<object>(Strings.BipMeasurementRbfadBasedConditioning)) > 0) ? 1 : 0) != 0);
                        crTestPlanStep.AciAnalysisType = Convert.ToInt32(dataRow.Field<object>(Strings.AciAnalysisType));
                        crTestPlanStep.AciAdjustmentType = Convert.ToInt32(dataRow.Field<object>(Strings.AciAdjustmentType));
                        crTestPlanStep.AciMeasurementBitMaskBytes = dataRow.Field<object>(Strings.AciMeasurementBitMaskBytes);
                        crTestPlanStep.AciMeasurementValueBytes = dataRow.Field<object>(Strings.AciMeasurementValueBytes);
                        crTestPlanStep.AciMeasurementTimeout = Convert.ToInt32(dataRow.Field<object>(Strings.AciMeasurementTimeout));
                        crTestPlanStep.LtaCodingBitMaskBytes = dataRow.Field<object>(Strings.LtaCodingBitMaskBytes);
                        crTestPlanStep.LtaCodingValueBytes = dataRow.Field<object>(Strings.LtaCodingValueBytes);
                        crTestPlanStep.LtaDeviationLimit = Convert.ToDouble(dataRow.Field<object>(Strings.LtaDeviationLimit));
                        crTestPlanStep.LtaPulseTestType = Convert.ToInt32(dataRow.Field<object>(Strings.LtaPulseTestType));
                        crTestPlanStep.LtaStartCorrection = Convert.ToDouble(dataRow.Field<object>(Strings.LtaStartCorrection));
                        crTestPlanStep.LtaEndCorrection = Convert.ToDouble(dataRow.Field<object>(Strings.LtaEndCorrection));
                        crTestPlanStep.LtaStartPulseWidth = Convert.ToInt32(dataRow.Field<object>(Strings.LtaStartPulseWidth));
                        crTestPlanStep.LtaEndPulseWidth = Convert.ToInt32(dataRow.Field<object>(Strings.LtaEndPulseWidth));
                        crTestPlanStep.LtaPulseWidth = Convert.ToInt32(dataRow.Field<object>(Strings.LtaPulseWidth));
                        crTestPlanStep.LtaRailPressureDependentMeasurement = (((Convert.ToInt32(dataRow.Field<object>(Strings.LtaRailPressureDependentMeasurement)) > 0) ? 1 : 0) != 0);
                        crTestPlanStep.LtaNumberOfPulsewidthMeasurements = Convert.ToInt32(dataRow.Field<object>(Strings.LtaNumberOfPulsewidthMeasurements));
                        crTestPlanStep.LtaNumberOfOffsetflowMeasurements = Convert.ToInt32(dataRow.Field<object>(Strings.LtaNumberOfOffsetflowMeasurements));
                        crTestPlanStep.LtaRailPressureIncrement = Convert.ToInt32(dataRow.Field<object>(Strings.LtaRailPressureIncrement));
                        crTestPlanStep.TriggerTimeout = Convert.ToInt32(dataRow.Field<object>(Strings.TriggerTimeout));
                        crTestPlanStep.WriteIuvaData = (((Convert.ToInt32(dataRow.Field<object>(Strings.WriteIuvaData)) > 0) ? 1 : 0) != 0);
                        crTestPlanStep.IuvaDataBitMaskBytes = dataRow.Field<object>(Strings.IuvaDataBitMaskBytes);
                        crTestPlanStep.IuvaDataValueBytes = dataRow.Field<object>(Strings.IuvaDataValueBytes);
                        crTestPlanStep.ReadEtgData = (((Convert.ToInt32(dataRow.Field<object>(Strings.ReadEtgData)) > 0) ? 1 : 0) != 0);
                        // These three offsets use a typed Field<double> read instead of Convert. A
                        // DBNull or a value that is not a double therefore throws, which sends the
                        // method into the catch block.
                        crTestPlanStep.AddInjectorTemperatureOffset = dataRow.Field<double>(Strings.AddInjectorTemperatureOffset);
                        crTestPlanStep.AddFluidTemperatureOffset = dataRow.Field<double>(Strings.AddFluidTemperatureOffset);
                        crTestPlanStep.AddBipMeasurementTemperatureOffset = dataRow.Field<double>(Strings.AddBipMeasurementTemperatureOffset);
                        // The cycle numbers, Leakrate and MeasuredTemp are read as nullable types,
                        // so a database null stays null rather than becoming 0 the way
                        // Convert.ToInt32 would make it.
                        crTestPlanStep.StartNofCycle = dataRow.Field<int?>(Strings.StartNofCycle);
                        crTestPlanStep.EndNofCycle = dataRow.Field<int?>(Strings.EndNofCycle);
                        crTestPlanStep.AssignResultToNofCycle = dataRow.Field<int?>(Strings.AssignResultToNofCycle);
                        crTestPlanStep.Leakrate = dataRow.Field<double?>(Strings.Leakrate);
                        crTestPlanStep.NumberOfDrops = Convert.ToInt32(dataRow.Field<object>(Strings.NumberOfDrops));
                        crTestPlanStep.FuelLubricationIndication = (((Convert.ToInt32(dataRow.Field<object>(Strings.FuelLubricationIndication)) > 0) ? 1 : 0) != 0);
                        crTestPlanStep.ProposedTemp1 = Convert.ToDouble(dataRow.Field<object>(Strings.ProposedTemp1));
                        crTestPlanStep.ProposedTemp2 = Convert.ToDouble(dataRow.Field<object>(Strings.ProposedTemp2));
                        crTestPlanStep.MeasuredTemp = dataRow.Field<double?>(Strings.MeasuredTemp);
                        // Convert.ToString turns a null field into an empty string. The
                        // target-file columns below call ToString on the field object directly.
                        crTestPlanStep.NetOil = Convert.ToString(dataRow.Field<object>(Strings.NetOil));
                        crTestPlanStep.NetOilCorrelation = Convert.ToString(dataRow.Field<object>(Strings.NetOilCorrelation));
                        crTestPlanStep.MaxMinViscosity = Convert.ToString(dataRow.Field<object>(Strings.MaxMinViscosity));
                        crTestPlanStep.TargetFile1 = dataRow.Field<object>(Strings.TargetFile1).ToString();
                        crTestPlanStep.TargetFile2 = dataRow.Field<object>(Strings.TargetFile2).ToString();
                        crTestPlanStep.TargetFile3 = dataRow.Field<object>(Strings.TargetFile3).ToString();
                        this.Steps.Add(crTestPlanStep);
                    }
                }
                // The returned list is the same instance as Steps, so changes made through either
                // reference show up in both.
                result = this.Steps;
            }
            catch (Exception ex)
            {
                // The log entry is the resource prefix followed by the exception message. Callers
                // can tell a failed load by the null result.
                ErrorLogger.Log(Strings.CrTestPlanBoschGetTestPlanStepsFailed + ex.Message);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// These three properties are plain stored values, and nothing in this class reads or sets
        /// them.
        /// </summary>
        public uint InjectorCodeType { get; set; }
        public uint EAN { get; set; }
        public uint TestplansUid { get; set; }
    }
}
