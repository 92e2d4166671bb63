/*
 * Decodes an injector's stored code into per-field corrections and derives flow curves and
 * straight-line fits from the measure steps of its test plan. Setting Injector decodes a non-empty
 * code and fills Result, and the other public methods read Injector.Testplan, so Injector must be
 * set first. Measure steps are chosen by comparing their Pressure with a requested value through
 * small nested predicate classes, which also pick one channel's flow rate out of each result.
 * ComputeCurvePoints builds (pulse width, flow) points, fits a baseline line and then a second
 * slope through a fixed anchor, and ComputeTargetValue inverts that line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cascade.Model;
using Cascade.Model.Testplans;
using Cascade.Model.Coding.Bridelix;

internal sealed partial class CurveAnalyzer
{
    #region fields
    /// <summary>
    /// Filled only by the Injector setter when the old code is non-empty; a null injector or an
    /// empty code leaves the previous value in place.
    /// </summary>
    public CorrectionResult Result;
    public int SelectedIndex;
    private CrInjectorBridelix _currentInjector;
    #endregion

    #region Properties
    public CrInjectorBridelix Injector
    {
        get { return _currentInjector; }
        set
        {
            // The backing field is stored before decoding because CalculateForFields reads the
            // family settings through the Injector property.
            _currentInjector = value;

            if (value == null)
                return;

            if (value.OldCode == null)
                return;

            if (value.OldCode.Count() > 0)
            {
                Result = CalculateForFields(BridelixContext.Instance.Decode(value.OldCode));
            }
        }
    }
    #endregion

    #region methods

    /// <summary>
    /// Index 2 of the decoded values is the offset, and field i reads its out value at 3 + 2i and
    /// its temperature at 4 + 2i, so i = 1 reads values[5] and values[6]; all four fields together
    /// need at least 11 values. A field whose family setting matches no branch is still added, with
    /// part number 0 and zero values.
    /// </summary>
    private CorrectionResult CalculateForFields(List<double> values)
    {
        CorrectionResult result = new CorrectionResult() { Value = values[2] };
        result.corrections = new List<CorrectionResultField>();
        for (int i = 0; i < 4; i++)
        {
            CorrectionResultField field = new CorrectionResultField();

            switch (i)
            {
                case 0:
                    if (Injector.FamMethod200 == 1)
                    {
                        field.PartNumber = EmbeddedData.GetInt(126);
                        // Mixes the out values of fields 0, 1 and 2 (values[3], values[5],
                        // values[7]) with three weights, the third subtracted, and divides by a
                        // fourth constant; the temperature line does the same with values[4],
                        // values[6], values[8].
                        field.FieldOut = (values[3 + i * 2] * EmbeddedData.GetDouble(141) + EmbeddedData.GetDouble(82) * values[3 + (i + 1) * 2] - EmbeddedData.GetDouble(39) * values[3 + (i + 2) * 2]) / EmbeddedData.GetDouble(10);
                        field.FieldTemp = (values[4 + i * 2] * EmbeddedData.GetDouble(141) + EmbeddedData.GetDouble(82) * values[4 + (i + 1) * 2] - EmbeddedData.GetDouble(39) * values[4 + (i + 2) * 2]) / EmbeddedData.GetDouble(10);
                    }
                    else if (Injector.FamMethod200 == 2)
                    {
                        field.PartNumber = EmbeddedData.GetInt(29);
                        field.FieldOut = values[3 + i * 2];
                        field.FieldTemp = values[4 + i * 2];
                    }
                    break;
                case 1:
                    field.PartNumber = EmbeddedData.GetInt(34);
                    field.FieldOut = values[3 + i * 2];
                    field.FieldTemp = values[4 + i * 2];
                    break;

                case 2:
                    field.PartNumber = EmbeddedData.GetInt(21);
                    field.FieldOut = values[3 + i * 2];
                    field.FieldTemp = values[4 + i * 2];
                    break;
                case 3:
                    if (Injector.FamMethod1600 == 1)
                    {
                        field.PartNumber = EmbeddedData.GetInt(35);
                        field.FieldOut = values[3 + i * 2];
                        field.FieldTemp = values[4 + i * 2];

                    }
                    else if (Injector.FamMethod1600 == 2)
                    {
                        if (Injector.FamMaxPressure <= EmbeddedData.GetInt(100))
                        {
                            field.PartNumber = EmbeddedData.GetInt(100);
                            // Averages field 3 with field 2, so the out value is (values[9] +
                            // values[7]) / 2 and the temperature is (values[10] + values[8]) / 2.
                            field.FieldOut = (values[3 + i * 2] + values[3 + (i - 1) * 2]) / 2;
                            field.FieldTemp = (values[4 + i * 2] + values[4 + (i - 1) * 2]) / 2;
                        }
                        else
                        {
                            field.PartNumber = EmbeddedData.GetInt(35);
                            field.FieldOut = (values[3 + i * 2] + values[3 + (i - 1) * 2]) / 2;
                            field.FieldTemp = (values[4 + i * 2] + values[4 + (i - 1) * 2]) / 2;
                        }
                    }
                    else if (Injector.FamMethod1600 == 3)
                    {
                        field.PartNumber = EmbeddedData.GetInt(35);
                        // Takes values[8], since 4 + (3 - 1) * 2 = 8, raised to at least the
                        // GetDouble(142) constant.
                        field.FieldOut = values[4 + (i - 1) * 2] > EmbeddedData.GetDouble(142) ? values[4 + (i - 1) * 2] : EmbeddedData.GetDouble(142);
                        field.FieldTemp = values[4 + i * 2];
                    }
                    break;
            }

            result.corrections.Add(field);

        }

        return result;
    }

    /// <summary>
    /// Each selected measure with results becomes one point: its pulse width and the mean flow rate
    /// of the channel over the results that contain that channel. If no result contains the
    /// channel, Average on an empty sequence throws InvalidOperationException.
    /// </summary>
    public TargetCurve BuildTargetCurve(int measureIndex, int chanelNumber)
    {
        ResultMatcher matcher = new ResultMatcher();
        matcher.MeasureIndex = measureIndex;
        matcher.ChannelIndex = chanelNumber;

        TargetCurve curve = new TargetCurve();
        curve.TargetCurvePoints = new List<TargetCurvePoint>();
        List<TargetCurvePoint> points = curve.TargetCurvePoints;

        var measuers = Injector.Testplan.Steps.OfType<CrTestPlanStepMeasure>().ToList().FindAll(matcher.SelectsMeasure);

        foreach (var measure in measuers)
        {
            int partNumber = measure.PulseWidth;

            if (measure.Results == null || measure.Results.Count < 1)
                continue;

            double targetLevelValue = measure.Results.FindAll(matcher.HasChannelMatch).Average(r => matcher.GetChannelAverage(r));

            points.Add(new TargetCurvePoint() { PulseWidth = partNumber, Delivery = targetLevelValue });
        }

        curve.TargetCurvePoints = points;

        return curve;
    }

    /// <summary>
    /// Tries six part numbers in the listed order and returns true as soon as one of them gives a
    /// flow rate above the GetDouble(138) limit on the requested channel; only the first result of
    /// each chosen measure is examined.
    /// </summary>
    public bool HasMatchingResult(int chanelNumber)
    {
        List<int> lst = new List<int>();
        lst.Add(EmbeddedData.GetInt(126));
        lst.Add(EmbeddedData.GetInt(29));
        lst.Add(EmbeddedData.GetInt(34));
        lst.Add(EmbeddedData.GetInt(21));
        lst.Add(EmbeddedData.GetInt(100));
        lst.Add(EmbeddedData.GetInt(35));

        foreach (var partNumber in lst)
        {
            MeasurementRecord record = new MeasurementRecord();
            record.Count = partNumber;

            var measures = Injector.Testplan.Steps.OfType<CrTestPlanStepMeasure>().ToList().FindAll(record.SelectsMeasure);

            if (measures.Count <= 0)
                continue;

            // First throws InvalidOperationException when no measure with this pressure is an
            // active flow measurement with a pulse width above the limit, so that case is not
            // skipped.
            var measure = measures.First(m => m.IsFlowMeasurementActive && m.PulseWidth > EmbeddedData.GetInt(14));

            if (measure.Results == null)
                continue;

            if (measure.Results.Count > 0)
            {
                // The channel value is read from the active measure whose results were checked
                // above.
                CrTestPlanStepResult stepResult = measure.Results.First();

                if (stepResult.DoesChannelHaveResult(chanelNumber))
                {
                    if (stepResult.GetChannel(chanelNumber).FlowRate > EmbeddedData.GetDouble(138))
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns (slope, intercept), or (0, 0) when no measure has the requested pressure. A measure
    /// without results still adds a point with zero flow, which keeps it out of every positive-flow
    /// filter below.
    /// </summary>
    public Tuple<double, double> ComputeCurvePoints(int level, int chanelNumber)
    {
        ChannelStatistics statistics = new ChannelStatistics();
        statistics.SampleCount = level;
        statistics.ChannelIndex = chanelNumber;

        List<Tuple<double, double>> list = new List<Tuple<double, double>>();

        var measures = Injector.Testplan.Steps.OfType<CrTestPlanStepMeasure>().ToList().FindAll(statistics.SelectsMeasure);

        if (measures.Count < 1)
            return new Tuple<double, double>(0, 0);

        foreach (var measure in measures)
        {
            int partNumber = measure.PulseWidth;

            if (measure.Results == null || measure.Results.Count < 1)
            {
                list.Add(new Tuple<double, double>(partNumber, 0));
                continue;
            }

            double targetLevelValue = measure.Results.FindAll(statistics.HasChannelMatch).Average(r => statistics.GetChannelAverage(r));

            list.Add(new Tuple<double, double>(partNumber, targetLevelValue));
        }

        Tuple<double, double> baseLine;

        // Each later matching check overwrites the thresholds set before it, so the last tier
        // whose limit is at least the level decides the band.
        if (statistics.SampleCount <= EmbeddedData.GetInt(35))
        {
            double lowThresholdValue = EmbeddedData.GetDouble(16);
            double highThresholdValue = EmbeddedData.GetDouble(69);

            if (statistics.SampleCount <= EmbeddedData.GetInt(34))
            {
                lowThresholdValue = EmbeddedData.GetDouble(16);
                highThresholdValue = EmbeddedData.GetDouble(39);
            }

            if (statistics.SampleCount <= EmbeddedData.GetInt(126))
            {
                lowThresholdValue = EmbeddedData.GetDouble(60);
                highThresholdValue = 2;
            }

            // Falls back in steps: points strictly inside the band; if fewer than two, any
            // positive flow below the upper bound; if none, the first positive point, where First
            // throws when there is none.
            List<Tuple<double, double>> temp = list.FindAll(i => i.Item2 < highThresholdValue && i.Item2 > lowThresholdValue);
            if (temp.Count < 2)
                temp = list.FindAll(i => i.Item2 < highThresholdValue && i.Item2 > 0);

            if (temp.Count < 1)
                temp.Add(list.First(i => i.Item2 > 0));

            if (temp.Count < 2)
            {
                // Pairs a single point with the one before it in the list; if it is the first
                // point, the index is -1 and ElementAt throws ArgumentOutOfRangeException.
                temp.Add(list.ElementAt(list.IndexOf(temp.Last()) - 1));
            }

            baseLine = TargetCurveForChanel(temp);

            // Logs the level with the slope and intercept of the baseline.
            ErrorLogger.Log(StringTable.Get(22060) + statistics.SampleCount + StringTable.Get(22435) + baseLine.Item1 + StringTable.Get(22422) + baseLine.Item2);
        }
        else
        {
            double maxValue = EmbeddedData.GetDouble(39);
            double minValue = EmbeddedData.GetDouble(60);

            List<Tuple<double, double>> temp = list.FindAll(i => i.Item2 <= maxValue && i.Item2 >= minValue);

            if (temp.Count < 1)
                temp.Add(list.First(i => i.Item2 >= EmbeddedData.GetDouble(115)));

            // The pair fitted is the first point at or above the GetDouble(115) flow together with
            // the point before it. An index of 0 gives a start of -1, and no such point gives -2;
            // GetRange throws in both cases.
            int index = temp.FindIndex(i => i.Item2 >= EmbeddedData.GetDouble(115));

            baseLine = TargetCurveForChanel(temp.GetRange(index - 1, 2));
        }

        // Solves the baseline y = b·x + a for x where y equals the GetDouble(115) flow; slope 0.5,
        // intercept 1 and a target of 3 give (3 - 1) / 0.5 = 4.
        statistics.ScaleFactor = (EmbeddedData.GetDouble(115) - baseLine.Item2) / baseLine.Item1;

        List<Tuple<double, double>> temp2 = list.FindAll(i => i.Item2 >= EmbeddedData.GetDouble(39));

        // Least-squares slope of a line forced through the anchor (ScaleFactor, GetDouble(115)),
        // using only points at or above the GetDouble(39) flow; with no such points it becomes 0/0
        // = NaN. The intercept is then chosen so the line passes through the anchor.
        double b = temp2.Sum(i => statistics.GetCovarianceTerm(i)) / temp2.Sum(i => statistics.GetVarianceTerm(i));
        double a = EmbeddedData.GetDouble(115) - b * statistics.ScaleFactor;

        return new Tuple<double, double>(b, a);
    }

    public double ComputeTargetValue(int level, double point, int channel)
    {
        var curve = ComputeCurvePoints(level, channel);
        // Inverts flow = slope · x + intercept to get the pulse width for the given flow; a zero
        // slope yields an infinite or NaN result.
        var result = (point - curve.Item2) / curve.Item1;
        return result;
    }

    /// <summary>
    /// Ordinary least squares returning (slope, intercept); points (1, 2) and (3, 6) give averages
    /// 2 and 4, slope (2 + 2) / (1 + 1) = 2 and intercept 4 - 2·2 = 0. Points that all share one x
    /// give a zero denominator and a NaN or infinite slope.
    /// </summary>
    Tuple<double, double> TargetCurveForChanel(List<Tuple<double, double>> list)
    {
        if (list == null)
            return new Tuple<double, double>(0, 0);

        if (list.Count < 1)
            return new Tuple<double, double>(0, 0);

        double averageX = list.Average(i => i.Item1);
        double averageY = list.Average(i => i.Item2);

        double b = list.Sum(i => (i.Item1 - averageX) * (i.Item2 - averageY)) / list.Sum(i => Math.Pow(i.Item1 - averageX, 2));
        double a = averageY - b * averageX;

        return new Tuple<double, double>(b, a);
    }
    #endregion

    #region nested types
    internal sealed partial class ChannelStatistics
    {
        /// <summary>
        /// Compared with each measure's Pressure to select steps.
        /// </summary>
        public int SampleCount;
        public int ChannelIndex;
        /// <summary>
        /// Set by ComputeCurvePoints before the covariance and variance terms are summed; both
        /// terms measure deviations from the anchor (ScaleFactor, GetDouble(115)) instead of from
        /// averages.
        /// </summary>
        public double ScaleFactor;

        internal bool SelectsMeasure(CrTestPlanStepMeasure measure)
        {
            return measure.Pressure == SampleCount;
        }

        internal bool HasChannelMatch(CrTestPlanStepResult result)
        {
            return result.Channels.FindAll(IsChannelIndex).Count > 0;
        }

        internal bool IsChannelIndex(FlowChannelMeasurementResult channelResult)
        {
            return channelResult.ChannelNumber == ChannelIndex;
        }

        internal double GetChannelAverage(CrTestPlanStepResult result)
        {
            // Find returns null when the channel is missing, so callers filter with
            // HasChannelMatch first.
            return result.Channels.Find(IsChannelIndex).FlowRate;
        }

        internal double GetCovarianceTerm(Tuple<double, double> point)
        {
            return (point.Item1 - ScaleFactor) * (point.Item2 - EmbeddedData.GetDouble(115));
        }

        internal double GetVarianceTerm(Tuple<double, double> point)
        {
            return Math.Pow(point.Item1 - ScaleFactor, 2);
        }
    }

    internal sealed partial class ResultMatcher
    {
        /// <summary>
        /// Compared with each measure's Pressure; this matcher does the same selection as
        /// ChannelStatistics without the fit terms.
        /// </summary>
        public int MeasureIndex;
        public int ChannelIndex;

        internal bool SelectsMeasure(CrTestPlanStepMeasure measure)
        {
            return measure.Pressure == MeasureIndex;
        }

        internal bool HasChannelMatch(CrTestPlanStepResult result)
        {
            return result.Channels.FindAll(IsChannelIndex).Count > 0;
        }

        internal bool IsChannelIndex(FlowChannelMeasurementResult channelResult)
        {
            return channelResult.ChannelNumber == ChannelIndex;
        }

        internal double GetChannelAverage(CrTestPlanStepResult result)
        {
            return result.Channels.Find(IsChannelIndex).FlowRate;
        }
    }

    internal sealed partial class MeasurementRecord
    {
        /// <summary>
        /// Compared with each measure's Pressure to select steps in HasMatchingResult.
        /// </summary>
        public int Count;

        internal bool SelectsMeasure(CrTestPlanStepMeasure measure)
        {
            return measure.Pressure == Count;
        }
    }
    #endregion
}

/// <summary>
/// The correction decoded from a code: the offset (Value) and one field per coding pressure.
/// </summary>
internal sealed class CorrectionResult
{
    /// <summary>
    /// Taken from index 2 of the decoded values.
    /// </summary>
    public double Value;
    public List<CorrectionResultField> corrections;
}

/// <summary>
/// CalculateForFields adds four of these in field order 0 to 3, each holding a part number and the
/// out and temperature values derived for it.
/// </summary>
internal sealed class CorrectionResultField
{
    public int PartNumber;
    public double FieldOut;
    public double FieldTemp;
}
