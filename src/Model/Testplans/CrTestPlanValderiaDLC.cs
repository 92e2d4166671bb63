/*
 * Builds the ordered list of test plan steps for a Valderia DLC test plan. The base class is asked
 * first, and the database is read only when that list comes back empty. In that case each LstSteps
 * row for this BOC version, injector resource and owner becomes a step subclass chosen by its step
 * type, and fuel steps also depend on the plan's Variant. Each step is filled from the row's
 * columns and can get pre- and post-limit ranges. A second query can add its selected statistic
 * parameters. The list loaded from the database is also stored in Model.LEResources and then
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Provides the TestPlan object for Valderia DLC.
    /// </summary>
    public class CrTestPlanValderiaDLC : CrTestPlan
    {
        private List<string> injectorsList;
        public CrTestPlanValderiaDLC()
        {
            ActionDispatcher.adoh(this, StringTable.rnf(1662));
        }

        /// <summary>
        /// List of injectors
        /// </summary>
        public List<string> InjectorsList
        {
            get => injectorsList;
            set => injectorsList = value;
        }

        /// <summary>
        /// Get the list of steps of the TestPlan
        /// </summary>
        /// <returns>An async awaitable task which has a List of TestPlanSteps as the result </returns>
        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // Steps from the base class take priority. If it returns any, they are returned
            // unchanged, no query runs and Model.LEResources is not touched.
            List<CrTestPlanStep> ListOfSteps = await base.GetTestPlanSteps();
            // This value is overwritten for each step by the ConvertStepType result further down,
            // and that result is only tested for null.
            Type type = GetType();
            if (ListOfSteps.Count <= 0)
            {
                // The injector resource and owner go through EscapeSqlText because they sit inside
                // quoted literals. BocVersion is concatenated as is. ORDER BY StepId,Id sets the
                // order in which steps are appended.
                DataTable dataTable = await Model.db.ExecQueryAsync(string.Concat(new string[]
                {
                    "SELECT * FROM LstSteps WHERE BocVersion=",
                    this.BocVersion(),
                    " AND InjectorRessource='",
                    EscapeSqlText(LcInjectorLibraryRessource),
                    "' AND Owner = '",
                    EscapeSqlText(GetOwner()),
                    "'ORDER BY StepId,Id"
                }), false);
                bool flag = dataTable.Rows.Count > 0;
                if (flag)
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        // Rows whose step type is in stepTypesForCouch are skipped entirely.
                        // Enum.Parse accepts the member name or its numeric value as text. An
                        // empty or unknown name throws ArgumentException, which ends the whole
                        // load.
                        bool flag2 = !CrStepType.stepTypesForCouch.Contains((StepType)Enum.Parse(typeof(StepType), ReadCrData.FixNullValues(dataRow["StepType"]).ToString()));
                        if (flag2)
                        {
                            // Every branch of the switch below, default included, replaces this
                            // instance with a new object.
                            CrTestPlanStep Step = new CrTestPlanStep();
                            StepType stepType = (StepType)Enum.Parse(typeof(StepType), ReadCrData.FixNullValues(dataRow["StepType"]).ToString());
                            // The step subclass depends only on the step type. Types with no case
                            // here get a plain CrTestPlanStep.
                            switch (stepType)
                            {
                                case StepType.Exhaust:
                                    Step = new CrTestPlanStepExhaust();
                                    break;
                                case StepType.Fuel:
                                case StepType.Preconditionning:
                                    // Variant is read through dynamic, so it is bound at run time
                                    // against this object's actual type. EC128A gives the 128A
                                    // fuel step, ECRXB gives the Xb fuel step, and any other
                                    // variant gives the plain fuel step. Preconditionning rows get
                                    // the same fuel classes.
                                    switch ((CrTestPlanValderiaDLC.ECRType)((dynamic)this).Variant)
                                    {
                                        case CrTestPlanValderiaDLC.ECRType.EC128A:
                                            Step = new CrTestPlanStepFuel128A();
                                            break;
                                        case CrTestPlanValderiaDLC.ECRType.ECRXB:
                                            Step = new CrTestPlanStepFuelXb();
                                            break;
                                        default:
                                            Step = new CrTestPlanStepFuel();
                                            break;
                                    }
                                    break;
                                case StepType.WaterAndCond:
                                    Step = new CrTestPlanStepWaterVic();
                                    break;
                                case StepType.Sleep:
                                    Step = new CrTestPlanStepWait();
                                    break;
                                // FastPre and Tightness rows both become CrTestPlanStepPreCond.
                                case StepType.FastPre:
                                case StepType.Tightness:
                                    Step = new CrTestPlanStepPreCond();
                                    break;
                                case StepType.DischargeC6V:
                                    Step = new CrTestPlanStepVic();
                                    break;
                                case StepType.Dpd:
                                    Step = new CrTestPlanStepDPD();
                                    break;
                                case StepType.DEC:
                                    Step = new CrTestPlanStepDEC();
                                    break;
                                case StepType.NOX:
                                    Step = new CrTestPlanStepNox();
                                    break;
                                case StepType.Injector:
                                    Step = new CrTestPlanStepInjector();
                                    break;
                                case StepType.StopLiveData:
                                    Step = new CrTestPlanStepStopAndSave();
                                    break;
                                case StepType.VVM:
                                    Step = new CrTestPlanStepVVM();
                                    break;
                                case StepType.TipOffsetNox:
                                    Step = new CrTestPlanStepTipOffsetNox();
                                    break;
                                case StepType.TipOffset:
                                    Step = new CrTestPlanStepTipOffset();
                                    break;
                                case StepType.VinCode:
                                    Step = new CrTestPlanStepVinCode();
                                    break;
                                case StepType.VrVinCode:
                                    Step = new CrTestPlanStepVRVinCode();
                                    break;
                                case StepType.VinCheck:
                                    Step = new CrTestPlanStepVinCheck();
                                    break;
                                case StepType.QrAddJoin:
                                    Step = new CrTestPlanStepQRAddJoin();
                                    break;
                                default:
                                    Step = new CrTestPlanStep();
                                    break;
                            }
                            if (Step != null)
                            {
                                Step.OneShotMethod = ReadCrData.FixNullValues(dataRow["OneShotMethod"]).ToString();
                                // DLine is copied only when the column is above zero. A zero,
                                // negative or missing value leaves the step's own default.
                                bool flag3 = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["DLine"])) > 0.0;
                                if (flag3)
                                {
                                    Step.DLine = Convert.ToDouble(dataRow["DLine"]);
                                }
                                Step.StepType = (StepType)Enum.Parse(typeof(StepType), ReadCrData.FixNullValues(dataRow["StepType"]).ToString());
                                Step.Specs.EngSpeedMin = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["EngSpeedMin"]));
                                Step.Specs.EngSpeedMax = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["EngSpeedMax"]));
                                Step.Specs.CylWeightMin = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["CylWeightMin"]));
                                Step.Specs.CylWeightMax = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["CylWeightMax"]));
                                // The column holds a sum of actuation modes. Only a positive sum
                                // is decoded, by passing its text to GetActuationModesFromSum. A
                                // zero sum leaves ActuationModes as the step created it.
                                double num = Convert.ToInt64(ReadCrData.FixNullValues(dataRow["ActuationModes"]));
                                bool flag4 = num > 0.0;
                                if (flag4)
                                {
                                    Step.ActuationModes = this.ActuationMode.GetActuationModesFromSum(ReadCrData.FixNullValues(dataRow["ActuationModes"]).ToString());
                                }
                                Step.InternalCode = ReadCrData.FixNullValues(dataRow["InternalCode"]).ToString();
                                // DefaultSelected and Modifiable are integer flags where any value
                                // above zero counts as true. For example, 2 gives true and 0 gives
                                // false.
                                Step.DefaultSelected = (Convert.ToInt64(ReadCrData.FixNullValues(dataRow["DefaultSelected"])) > 0L);
                                Step.Modifiable = (Convert.ToInt64(ReadCrData.FixNullValues(dataRow["Modifiable"])) > 0L);
                                Step.HoldValues.Add(ReadCrData.FixNullValues(dataRow["HoldValues"]).ToString());
                                // LogLevel text follows the same Enum.Parse rules as StepType, so
                                // an unparseable value throws and stops the load.
                                Step.LogLevel = (LogLevel)Enum.Parse(typeof(LogLevel), ReadCrData.FixNullValues(dataRow["LogLevel"]).ToString());
                                Step.TimeForStatistic = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["TimeForStatistic"]));
                                Step.ExtendMetric = Convert.ToBoolean(ReadCrData.FixNullValues(dataRow["ExtendMetric"]));
                                Step.FailedLimit = ((ReadCrData.FixNullValues(dataRow["FailedLimit"]) == null) ? 0.0 : Convert.ToDouble(ReadCrData.FixNullValues(dataRow["FailedLimit"])));
                                Step.SuccessLimit = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["SuccessLimit"]));
                                Step.MaxAttempt = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["MaxAttempt"]));
                                // No statistic check type is read from the row. Every step loaded
                                // here starts with None.
                                Step.TypeOfCheck = StatistikCheckType.None;
                                Step.CheckStepResult = Convert.ToBoolean(ReadCrData.FixNullValues(dataRow["CheckStepResult"]));
                                // This unboxing cast succeeds only when StepId comes back as a
                                // boxed long. DBNull or any other numeric type throws
                                // InvalidCastException.
                                Step.Id = (long)dataRow["StepId"];
                                Step.ReportSubTitle = ReadCrData.FixNullValues(dataRow["ReportSubTitle"]).ToString();
                                Step.StepType = (StepType)Enum.Parse(typeof(StepType), ReadCrData.FixNullValues(dataRow["StepType"]).ToString());
                                // Replacing the list here leaves exactly one HoldValues entry,
                                // whatever was added earlier.
                                Step.HoldValues = new List<string>();
                                Step.HoldValues.Add(ReadCrData.FixNullValues(dataRow["HoldValues"]).ToString());
                                Step.ShortReportSubTitle = ReadCrData.FixNullValues(dataRow["ShortReportSubTitle"]).ToString();
                                // The four HAL states keep their column order, so index 0 is
                                // HALState1 and index 3 is HALState4.
                                List<string> ListStateHAL = new List<string>
                                    {
                                        ReadCrData.FixNullValues(dataRow["HALState1"]).ToString(),
                                        ReadCrData.FixNullValues(dataRow["HALState2"]).ToString(),
                                        ReadCrData.FixNullValues(dataRow["HALState3"]).ToString(),
                                        ReadCrData.FixNullValues(dataRow["HALState4"]).ToString()
                                    };
                                Step.ListStateHAL = ListStateHAL;
                                // The indicator or actuator names follow the same 1-to-4 order and
                                // line up index for index with ListStateHAL.
                                List<string> IndicatorOrActuatorNameList = new List<string>
                                    {
                                        ReadCrData.FixNullValues(dataRow["IndicatorOrActuatorName1"]).ToString(),
                                        ReadCrData.FixNullValues(dataRow["IndicatorOrActuatorName2"]).ToString(),
                                        ReadCrData.FixNullValues(dataRow["IndicatorOrActuatorName3"]).ToString(),
                                        ReadCrData.FixNullValues(dataRow["IndicatorOrActuatorName4"]).ToString()
                                    };
                                Step.IndicatorOrActuatorNameList = IndicatorOrActuatorNameList;
                                // Each step loaded here is marked for exclusion from the SWIRL_PRE
                                // and SWIRL_DEC test plan types.
                                Step.ExludeFromTestPlanList = new List<TestPlanType>
                                    {
                                        TestPlanType.SWIRL_PRE,
                                        TestPlanType.SWIRL_DEC
                                    };
                                // Pre-limit values are read only for step types listed in
                                // stepTypesPreLimitOpen. The dynamic access resolves StepType and
                                // PreLimitOpen on the runtime subclass, so a subclass without a
                                // PreLimitOpen member throws a binder error here. The modifiable
                                // flag here needs exactly 1, unlike the post-limit flag below.
                                bool flag5 = CrStepType.stepTypesPreLimitOpen.Contains(((dynamic)Step).StepType);
                                if (flag5)
                                {
                                    PreLimitOpenClass preLimitOpen = new PreLimitOpenClass
                                    {
                                        PreLimitOpenMin = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["PreLimitOpenMin"])),
                                        PreLimitOpenMax = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["PreLimitOpenMax"])),
                                        PreLimitOpenDefault = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["PreLimitOpenDefault"])),
                                        PreLimitOpenIsModifiable = (Convert.ToInt64(ReadCrData.FixNullValues(dataRow["PreLimitOpenIsModifiable"])) == 1L)
                                    };
                                    ((dynamic)Step).PreLimitOpen = preLimitOpen;
                                }
                                // The post-limit range is read only for types in
                                // stepTypesPostLimitOpen. Its modifiable flag accepts any positive
                                // value, so a stored 2 counts as modifiable here but would not for
                                // the pre-limit flag.
                                bool flag6 = CrStepType.stepTypesPostLimitOpen.Contains(((dynamic)Step).StepType);
                                if (flag6)
                                {
                                    PostLimitOpenClass postLimitOpen = new PostLimitOpenClass
                                    {
                                        PostLimitOpenMin = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["PostLimitOpenMin"])),
                                        PostLimitOpenMax = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["PostLimitOpenMax"])),
                                        PostLimitOpenDefault = Convert.ToDouble(ReadCrData.FixNullValues(dataRow["PostLimitOpenDefault"])),
                                        PostLimitOpenIsModifiable = (Convert.ToInt64(ReadCrData.FixNullValues(dataRow["PostLimitOpenIsModifiable"])) > 0L)
                                    };
                                    ((dynamic)Step).PostLimitOpen = postLimitOpen;
                                }
                                // DEC steps never get a SelectedParameters list, so no parameter
                                // query runs for them.
                                bool flag7 = ((dynamic)Step).StepType != StepType.DEC;
                                if (flag7)
                                {
                                    // ParameterSet is joined to ParameterStep on StepId and
                                    // filtered by the step type's integer value. The owner filter
                                    // keeps rows with no owner, rows owned by 'Common' and rows
                                    // owned by the current owner, escaped the same way as above.
                                    DataTable dataTable2 = await Model.db.ExecQueryAsync(string.Concat(new string[]
                                    {
                                        "SELECT t1.VarName FROM ParameterSet AS t1, ParameterStep as t2 WHERE t1.StepType=",
                                        ((int)((dynamic)Step).StepType).ToString(),
                                        " AND t2.StepId=t1.StepId AND (t1.Owner IS NULL OR t1.Owner='Common' OR t1.Owner = '",
                                        EscapeSqlText(GetOwner()),
                                        "')"
                                    }), false);
                                    bool flag8 = dataTable2.Rows.Count > 0;
                                    if (flag8)
                                    {
                                        // Each VarName is compared with the English string of
                                        // every StatistikDFlowParameters member. A match stores
                                        // that member's numeric value as a double. A name that
                                        // matches nothing adds nothing, and a name returned by two
                                        // rows is added twice.
                                        List<double> SelectedParameters = new List<double>();
                                        foreach (DataRow dataRow2 in dataTable2.Rows)
                                        {
                                            foreach (object obj in Enum.GetValues(typeof(StatistikDFlowParameters)))
                                            {
                                                StatistikDFlowParameters en = (StatistikDFlowParameters)obj;
                                                bool flag9 = en.GetEnGbString() == dataRow2["VarName"].ToString();
                                                if (flag9)
                                                {
                                                    SelectedParameters.Add((double)en);
                                                }
                                            }
                                        }
                                        ((dynamic)Step).SelectedParameters = SelectedParameters;
                                        SelectedParameters = null;
                                    }
                                    // The second table is disposed for each step as soon as its
                                    // parameters have been read.
                                    dataTable2.Dispose();
                                    dataTable2 = null;
                                }
                                // A step type that ConvertStepType cannot map throws
                                // NotSupportedException. That aborts the whole list, not just this
                                // row, and the step is never appended.
                                type = CrStepType.ConvertStepType(((dynamic)Step).StepType);
                                if (type == null)
                                {
                                    throw new NotSupportedException("No step type found!");
                                }
                                ListOfSteps.Add(Step);
                            }
                            Step = null;
                        }
                    }
                }
                // Model.LEResources receives the same list instance that is returned, so later
                // changes through either reference are seen by both. When no rows matched, it is
                // set to the empty list.
                Model.LEResources = ListOfSteps;
                dataTable.Dispose();
                dataTable = null;
            }
            return ListOfSteps;
        }

        /// <summary>
        /// Doubling each single quote lets text sit inside a '...' SQL literal, so A'B becomes
        /// A''B. A null value stays null, and string.Concat then treats it as empty text, which
        /// produces ''.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
