using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.Testplans;
using System.Collections.Generic;
using System.Linq;

sealed internal class BridelixCoding : CodingBase, ICoding
{
    #region Private attributes

    CrInjectorBridelix bridelixInjector;
    BridelixC2iTarget c2iTarget;
    #endregion

    #region Public Properties

    /// <summary>
    /// Returns the code identifier.
    /// </summary>
    public override string CodeIdentifierString
    {
        get
        {
            return Language.ID_260;
        }
    }

    /// <summary>
    /// Returns the code type.
    /// </summary>
    public override CodeType CodeType
    {
        get
        {
            return CodeType.BRIDELIX_C2I;
        }
    }

    /// <summary>
    /// Gets or sets the CrInjector.
    /// </summary>
    public override ICrInjector InjectorForCoding
    {
        get
        {
            return BridelixInjector;
        }
        set
        {
            // Any injector that is not a CrInjectorBridelix is stored as null.
            BridelixInjector = value as CrInjectorBridelix;
        }
    }

    /// <summary>
    /// Gets or sets the related CrInjectorBridelix which should be encoded on UIS parts.
    /// </summary>
    public CrInjectorBridelix BridelixInjector
    {
        get
        {
            return bridelixInjector;
        }
        set
        {
            bridelixInjector = value;
            // A null injector keeps the previous C2iTarget rather than clearing it.
            if (value == null) return;
            // C2iTarget becomes null if the coding parameter is not a BridelixC2iTarget.
            C2iTarget = BridelixInjector.CodingTarget as BridelixC2iTarget;
        }
    }

    /// <summary>
    /// Gets or sets the C2i values.
    /// </summary>
    public BridelixC2iTarget C2iTarget
    {
        get
        {
            return c2iTarget;
        }

        set
        {
            c2iTarget = value;
        }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Initializes a new instance of the BridelixCoding class.
    /// </summary>
    public BridelixCoding()
    {
    }

    /// <summary>
    /// Initializes a new instance of the BridelixCoding class.
    /// </summary>
    /// <param name="injector">CrInjectorBridelix to read the corrections for coding.</param>
    public BridelixCoding(CrInjectorBridelix injector)
    {
        BridelixInjector = injector;
    }

    #endregion

    #region Public methods 
    public override bool AreAllResultsMeasured(int flowMeterId, int injectorId, CrTestPlan testplan)
    {
        int numberAllResult = testplan.Steps.OfType<CrTestPlanStepMeasure>().Count();
        int count = 0;

        foreach (CrTestPlanStepMeasure testplanOzOutputMeasure in testplan.Steps.OfType<CrTestPlanStepMeasure>())
        {
            // A step counts as missing when it has no result list, an empty one, or a first result
            // without a channel for this injector. Only the first result of each step is checked.
            if (testplanOzOutputMeasure.Results == null || testplanOzOutputMeasure.Results.Count() < 1 ||
                testplanOzOutputMeasure.Results.First().Channels.Find(x => x.ChannelNumber == injectorId) == null) count++;
        }
        // Returns true while the count of steps missing this injector's result stays under a
        // fraction of all measure steps. If the plan has no measure steps, 0 < 0 is false, so the
        // results never count as measured.
        return count < numberAllResult * EmbeddedData.GetDouble(16);
    }

    public override bool AreResultsValid(int flowMeterId, int injectorId, CrTestPlan testplan)
    {
        int errorsAllowed = 0;
        int numberAllResult = testplan.Steps.OfType<CrTestPlanStepMeasure>().Count();
        bool resultExisting;

        foreach (CrTestPlanStepMeasure testplanOzOutputMeasure in testplan.Steps.OfType<CrTestPlanStepMeasure>())
        {
            resultExisting = testplanOzOutputMeasure.Results != null;
            if (resultExisting)
            {
                // A step with a null or empty result list is not counted here, unlike in
                // AreAllResultsMeasured. Only missing channels and over-limit flows add to the
                // count.
                if (!(testplanOzOutputMeasure.Results.Count() == 0))
                {
                    FlowChannelMeasurementResult result = testplanOzOutputMeasure.Results.
                        First().Channels.Find(x => x.ChannelNumber == injectorId);

                    if (result == null)
                    {
                        errorsAllowed++;
                        // The continue is needed because result is null on this path, and reading
                        // its flow rate below would throw.
                        continue;
                    }
                    if (result.FlowRate > EmbeddedData.GetDouble(58))
                    {
                        errorsAllowed++;
                    }
                }
            }
        }
        // The result holds only while the error count is strictly below the allowed fraction of
        // measure steps. For example, 10 steps with a fraction of 0.2 allow at most 1 error.
        return errorsAllowed < numberAllResult * EmbeddedData.GetDouble(37);
    }

    /// <summary>
    /// Returns the generated code for part i.
    /// </summary>
    /// <param name="partI">Specifies the UIS part number.</param>
    /// <param name="index">Not used.</param>
    /// <returns>The generated code.</returns>
    public override string GetCode(int partI, int index)
    {
        return ValidateCoding(BridelixInjector, partI);
    }

    /// <summary>
    /// Checks the consistency of the stored correction with all prerequisites for a test plan
    /// and returns the encoded deviation values.
    /// </summary>
    /// <param name="injector">Injector for coding.</param>
    /// <param name="measureTimeId">MeasureTime index in associated test plan.</param>
    /// <returns>Error text or the encoded values.</returns>
    public string ValidateCoding(CrInjectorBridelix injector, int measureTimeId)
    {
        BridelixInjector = injector;
        // The injector must be assigned first, since every check below reads it through the
        // property.
        if (BridelixInjector == null) return Language.ID_286;
        else if (GetBridelixTestPlanForCoding(BridelixInjector).TestPlanType != 0) return Language.ID_385; // Only one of the injector part only test plans are allowed
        else if (GetGlobalCorrection() == null)
        {
            return Language.ID_281;
        }

        //Start check
        CurveAnalyzer calculatedParameter = BridelixInjector.GetOffsetCorrectionForMeasurementTime(measureTimeId);

        // The index threshold and ControlCorrection run only when FullChecking (IGNORE_ALL_ERRORS)
        // is not set. A full
        // check goes on to compute and log the deviations even for a correction that would fail
        // these tests.
        if (!CalculationOptions.Contains(CodeCalulationOptions.IGNORE_ALL_ERRORS))
        {
            if (calculatedParameter.SelectedIndex < EmbeddedData.GetInt(32))
            {
                return Language.ID_232;
            }

            if (ControlCorrection(calculatedParameter, measureTimeId))
                return Language.ID_226;
        }
        // The first entry is added before the loop, so every per-case value lands one position
        // after its case number in the list that is encoded.
        List<double> failure = new List<double>();

        failure.Add(EmbeddedData.GetDouble(0));
        // Each current and global pair is read with the same position and selector, so every
        // deviation below subtracts like from like.
        double currentCal1 = GetValue(calculatedParameter, EmbeddedData.GetInt(126), EmbeddedData.GetDouble(0), measureTimeId);
        double currentCof1 = GetValue(calculatedParameter, EmbeddedData.GetInt(126), EmbeddedData.GetDouble(19), measureTimeId);
        double currentCal2 = GetValue(calculatedParameter, EmbeddedData.GetInt(29), EmbeddedData.GetDouble(0), measureTimeId);
        double currentCof2 = GetValue(calculatedParameter, EmbeddedData.GetInt(29), EmbeddedData.GetDouble(19), measureTimeId);
        double currentCal3 = GetValue(calculatedParameter, EmbeddedData.GetInt(34), EmbeddedData.GetDouble(0), measureTimeId);
        double currentCof3 = GetValue(calculatedParameter, EmbeddedData.GetInt(34), EmbeddedData.GetDouble(19), measureTimeId);
        double currentCal4 = GetValue(calculatedParameter, EmbeddedData.GetInt(21), EmbeddedData.GetDouble(0), measureTimeId);
        double currentCof4 = GetValue(calculatedParameter, EmbeddedData.GetInt(21), EmbeddedData.GetDouble(19), measureTimeId);
        double currentCal5 = GetValue(calculatedParameter, EmbeddedData.GetInt(100), EmbeddedData.GetDouble(0), measureTimeId);
        double currentCof5 = GetValue(calculatedParameter, EmbeddedData.GetInt(100), EmbeddedData.GetDouble(19), measureTimeId);
        double currentCal6 = GetValue(calculatedParameter, EmbeddedData.GetInt(35), EmbeddedData.GetDouble(0), measureTimeId);
        double currentCof6 = GetValue(calculatedParameter, EmbeddedData.GetInt(35), EmbeddedData.GetDouble(19), measureTimeId);
        // GetGlobalCorrection is called again for each value; the check above only proves it was
        // non-null at that point.
        double globalCal1 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(126), EmbeddedData.GetDouble(0));
        double globalCof1 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(126), EmbeddedData.GetDouble(19));
        double globalCal2 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(29), EmbeddedData.GetDouble(0));
        double globalCof2 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(29), EmbeddedData.GetDouble(19));
        double globalCal3 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(34), EmbeddedData.GetDouble(0));
        double globalCof3 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(34), EmbeddedData.GetDouble(19));
        double globalCal4 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(21), EmbeddedData.GetDouble(0));
        double globalCof4 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(21), EmbeddedData.GetDouble(19));
        double globalCal5 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(100), EmbeddedData.GetDouble(0));
        double globalCof5 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(100), EmbeddedData.GetDouble(19));
        double globalCal6 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(35), EmbeddedData.GetDouble(0));
        double globalCof6 = GetValue(GetGlobalCorrection(), EmbeddedData.GetInt(35), EmbeddedData.GetDouble(19));
        double calDeviation1 = currentCal1 - globalCal1;
        double cofDeviation1 = currentCof1 - globalCof1;
        double calDeviation2 = currentCal2 - globalCal2;
        double cofDeviation2 = currentCof2 - globalCof2;
        double calDeviation3 = currentCal3 - globalCal3;
        double cofDeviation3 = currentCof3 - globalCof3;
        double calDeviation4 = currentCal4 - globalCal4;
        double cofDeviation4 = currentCof4 - globalCof4;
        double calDeviation5 = currentCal5 - globalCal5;
        double cofDeviation5 = currentCof5 - globalCof5;
        double calDeviation6 = currentCal6 - globalCal6;
        double cofDeviation6 = currentCof6 - globalCof6;

        // Each pass appends at most one value, so the loop bound sets how many deviation slots
        // follow the leading entry. Because i starts at 1, the switch sees i - 1, so slot 0 is the
        // comparison value. Cases 2, 3, 8 and 9 append nothing when their mode matches no branch,
        // which shifts every later value one slot forward.
        for (int i = 1; i < EmbeddedData.GetInt(68); i += 1)
        {
            switch (i - 1)
            {
                case 0:
                    {
                        failure.Add(BridelixInjector.FamMethodCheck);
                    }

                    break;
                case 1:
                    {
                        double zmet = (GetBridelixTestPlanForCoding(BridelixInjector) as CrTestPlanBridelix).GetODMeanAtLastTwoPressures(measureTimeId);

                        // A measured value below the lower limit is replaced by a fixed embedded
                        // value before the global Zmetfix is subtracted.
                        if (zmet < EmbeddedData.GetDouble(17))
                        {
                            zmet = EmbeddedData.GetDouble(140);
                        }

                        failure.Add(zmet - GetGlobalCorrection().Value);
                    }

                    break;
                case 2:
                    {
                        // Flow-rate mode 1 combines the deviations of pairs 1, 3 and 4 into one
                        // weighted value. The other recognised mode takes pair 2 directly.
                        if (BridelixInjector.FamMethod200 == 1)
                        {
                            failure.Add((EmbeddedData.GetDouble(10) * calDeviation1 - EmbeddedData.GetDouble(82) * calDeviation3 + EmbeddedData.GetDouble(39) * calDeviation4) / EmbeddedData.GetDouble(141));
                        }
                        else if (BridelixInjector.FamMethod200 == EmbeddedData.GetInt(4))
                        {
                            failure.Add(calDeviation2);
                        }
                    }

                    break;
                case 3:
                    {
                        if (BridelixInjector.FamMethod200 == 1)
                        {
                            failure.Add((EmbeddedData.GetDouble(10) * cofDeviation1 - EmbeddedData.GetDouble(82) * cofDeviation3 + EmbeddedData.GetDouble(39) * cofDeviation4) / EmbeddedData.GetDouble(141));
                        }
                        else if (BridelixInjector.FamMethod200 == EmbeddedData.GetInt(4))
                        {
                            failure.Add(cofDeviation2);
                        }
                    }

                    break;
                case 4:
                    {
                        failure.Add(calDeviation3);
                    }

                    break;
                case 5:
                    {
                        failure.Add(cofDeviation3);
                    }

                    break;
                case 6:
                    {
                        failure.Add(calDeviation4);
                    }

                    break;
                case 7:
                    {
                        failure.Add(cofDeviation4);
                    }

                    break;
                case 8:
                    {
                        switch (BridelixInjector.FamMethod1600)
                        {
                            case 1:
                                failure.Add(calDeviation6);
                                break;
                            case 2:
                                {
                                    // Above the pump-pressure threshold the deviation comes from
                                    // the pair read with GetInt(35), otherwise from the pair read
                                    // with GetInt(100). The pressure-4 deviation is then
                                    // subtracted from the scaled result.
                                    double deviation = BridelixInjector.FamMaxPressure > EmbeddedData.GetInt(100) ? calDeviation6 : calDeviation5;
                                    failure.Add(EmbeddedData.GetDouble(1) * deviation - calDeviation4);
                                }

                                break;
                            case 3:
                                failure.Add(MathUtilities.GetMaxAbs(calDeviation4, EmbeddedData.GetDouble(142)));
                                break;
                        }
                    }

                    break;
                case 9:
                    {
                        switch (BridelixInjector.FamMethod1600)
                        {
                            case 1:
                                failure.Add(cofDeviation6);
                                break;
                            case 2:
                                {
                                    double deviation = BridelixInjector.FamMaxPressure > EmbeddedData.GetInt(100) ? cofDeviation6 : cofDeviation5;
                                    failure.Add(EmbeddedData.GetDouble(1) * deviation - cofDeviation4);
                                }

                                break;
                            case 3:
                                failure.Add(MathUtilities.GetMaxAbs(cofDeviation4, EmbeddedData.GetDouble(142)));
                                break;
                        }
                    }

                    break;
            }
        }

        BridelixContext context = new BridelixContext();
        // These log lines are written only in full checking mode, the same mode that skips the
        // SelectedIndex and ControlCorrection checks above.
        if (CalculationOptions.Contains(CodeCalulationOptions.IGNORE_ALL_ERRORS))
        {
            LogValues(failure);
            // The list is logged once as built and once after an encode and decode round trip, so
            // the report shows what the code string can actually carry next to the raw values.
            LogValues(context.Decode(context.Encode(failure)));
        }

        // Checking is turned on unless wider tolerances are allowed, and always in full checking
        // mode. The non-short-circuit | is harmless here because both sides are plain flag tests.
        context.CheckingEnabled = !CalculationOptions.Contains(CodeCalulationOptions.ALLOW_WIDER_TOLERANCES) | CalculationOptions.Contains(CodeCalulationOptions.IGNORE_ALL_ERRORS);
        return context.Encode(failure);
    }

    /// <summary>
    /// Writes the rounded values of a list to the report.
    /// </summary>
    /// <param name="values">Values to write.</param>
    private void LogValues(List<double> values)
    {
        double rounded = 0;

        ErrorReporter.Report(StringTable.GetString(22467));
        ErrorReporter.Flush();

        foreach (double value in values)
        {
            // Values are logged to one decimal place, so the report can hide differences smaller
            // than 0.05.
            rounded = System.Math.Round(value, 1);
            ErrorReporter.Report(rounded.ToString(StringTable.GetString(22326)) + StringTable.GetString(22315));
        }

        ErrorReporter.Flush();
    }

    /// <summary>
    /// Generates the C2i map for Bridelix.
    /// </summary>
    /// <param name="measureTime">Id of measurement time.</param>
    /// <param name="injector">CrInjectorBridelix used for generating the C2i-Map.</param>
    /// <returns>Bridelix C2i map (including value and ID).</returns>
    public BridelixC2iTarget BuildC2iTarget(int measureTime, CrInjectorBridelix injector)
    {
        BridelixC2iTarget codeDefinition = new BridelixC2iTarget();
        CurveAnalyzer correction = injector.GetOffsetCorrectionForMeasurementTime(measureTime);

        // A correction without correction data yields no target at all, not an empty one.
        if (correction.Result == null)
            return null;

        // The first target is the plan value minus Zmetfix, added before any per-injector targets,
        // so its position comes ahead of them.
        codeDefinition.AddTarget((GetBridelixTestPlanForCoding(injector) as CrTestPlanBridelix).GetODMeanAtLastTwoPressures(measureTime) - correction.Result.Value);

        foreach (CorrectionResultField pair in correction.Result.corrections)
        {
            Target target = new Target();
            target.Pressure = pair.PartNumber;
            // Each per-injector target is the measured value minus that pair's reference Rcof or
            // Rcal. Cvh is stored as read, with no reference subtracted.
            target.Cof = GetValue(correction, pair.PartNumber, EmbeddedData.GetDouble(19), measureTime) - pair.FieldTemp;
            target.Cal = GetValue(correction, pair.PartNumber, EmbeddedData.GetDouble(0), measureTime) - pair.FieldOut;
            target.Cvh = GetValue(correction, pair.PartNumber, measureTime);
            codeDefinition.Targets.Add(target);
        }
        return codeDefinition;
    }

    /// <summary>
    /// Gets the description of a measurement time index for a Bridelix test plan.
    /// </summary>
    /// <param name="measureTimeId">MeasureTimeId is the measure time index.</param>
    /// <returns>Description of a measurement time.</returns>
    public string GetCodeDescription(int measureTimeId)
    {
        return GetMeasureTimeDescription(BridelixInjector, measureTimeId);
    }

    /// <summary>
    /// The test plan the code is taken from: the plan the injector was tested with.
    /// </summary>
    private CrTestPlan GetBridelixTestPlanForCoding(CrInjectorBridelix injector)
    {
        return injector.Testplan;
    }

    /// <summary>
    /// The correction the injector carries already: the fields decoded from its old code.
    /// </summary>
    private CorrectionResult GetGlobalCorrection()
    {
        return new CurveAnalyzer() { Injector = BridelixInjector }.Result;
    }

    /// <summary>
    /// The correction measured now on a channel: a control fails when no measure at the coding
    /// pressures gives a result on it.
    /// </summary>
    private bool ControlCorrection(CurveAnalyzer correction, int channel)
    {
        return !correction.HasMatchingResult(channel);
    }

    /// <summary>
    /// Measured value at a pressure: the offset of the fitted flow line (selector GetDouble(0),
    /// Cal) or its slope (Cof).
    /// </summary>
    private double GetValue(CurveAnalyzer correction, int pressure, double selector, int channel)
    {
        System.Tuple<double, double> line = correction.ComputeCurvePoints(pressure, channel);
        return selector == EmbeddedData.GetDouble(0) ? line.Item2 : line.Item1;
    }

    /// <summary>
    /// Stored value of a pressure's correction field: Cal (out) or Cof (temp); 0 without field.
    /// </summary>
    private double GetValue(CorrectionResult correction, int pressure, double selector)
    {
        CorrectionResultField field = correction.corrections.Find(f => f.PartNumber == pressure);
        if (field == null) return 0;
        return selector == EmbeddedData.GetDouble(0) ? field.FieldOut : field.FieldTemp;
    }

    /// <summary>
    /// Pulse width at which the fitted line of a pressure starts to deliver (flow 0).
    /// </summary>
    private double GetValue(CurveAnalyzer correction, int pressure, int channel)
    {
        System.Tuple<double, double> line = correction.ComputeCurvePoints(pressure, channel);
        return -line.Item2 / line.Item1;
    }

    private string GetMeasureTimeDescription(CrInjectorBridelix injector, int measureTimeId)
    {
        return injector.InjectorId + " " + measureTimeId;
    }
    #endregion 
}
