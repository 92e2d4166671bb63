using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;

namespace Cascade.Model.Testplans;

public class CrTestPlanBridelix : CrTestPlan
{
    List<string> injectorsList;

    public CrTestPlanBridelix() {
    }

    public List<string> InjectorsList {
        get => injectorsList;
        set => injectorsList = value;
    }

    /// <summary>
    /// Gets the testplan results curve for a channel at a certain pressure. Then adds all these points to a list of points
    /// such that the points can be plotted.
    /// </summary>
    /// <param name="resultno"></param>
    /// <param name="channel"></param>
    /// <param name="pressure"></param>
    /// <returns></returns>
    public List<Point> GetTestplanResultsCurve(int resultno, int channel, int pressure) {
        //get all measurements at selected pressure
        var steps = this.GetPressureGroupedMeasurementSteps(pressure);
        //get full testplan curve from testplan
        List<Point> curve = new();

        foreach (CrTestPlanStepMeasure measurement in steps) {
            // resultno counts from 1 and indexes Results directly. Steps without results or
            // without the channel are left out of the curve.
            if (measurement.Results != null && measurement.Results[resultno - 1].DoesChannelHaveResult(channel)) {
                curve.Add(new Point(measurement._Pressure,
                    (double)measurement.Results[resultno - 1].GetChannel(channel)));
            }
        }

        return curve;
    }

    /// <summary>
    /// Returns list of CrTestPlanStepMeasures (TEST STEP Rail Pressure Control) for a given group of pressures
    /// </summary>
    /// <param name="press"></param>
    /// <returns></returns>
    public List<CrTestPlanStepMeasure> GetAllMeasurementSteps() {
        return (Steps ?? new List<CrTestPlanStep>()).OfType<CrTestPlanStepMeasure>().ToList();
    }

    /// <summary>
    /// The measurement step of the given plan step number that measures the quantity: flow steps
    /// measure the injection quantity, pressure steps the pressure.
    /// </summary>
    public CrTestPlanStepMeasure GetMeasurementStepByQuantityType(QuantityType quantity, int stepNumber) {
        return GetAllMeasurementSteps().First(a => a.TestPlanStepNo == stepNumber
            && (quantity == QuantityType.Pressure ? a.IsPressureStep : a.MeasureInjectionQuantity));
    }

    public List<CrTestPlanStepMeasure> GetPressureGroupedMeasurementSteps(int press) {
        return Steps.OfType<CrTestPlanStepMeasure>().Where(a => a.Pressure == press).ToList();
    }

    /// <summary>
    /// Returns list of CrTestPlanStepMeasures (TEST STEP Rail Pressure Control) for a given group of pressures
    /// that also contains results
    /// </summary>
    /// <param name="press"></param>
    /// <returns></returns>
    public List<CrTestPlanStepMeasure> GetPressureGroupedMeasurementStepsWithResults(int press) {
        var steps = GetPressureGroupedMeasurementSteps(press);
        // Both Injector and Results must be set for a step to count.
        return steps.Where(a => a.Injector != null).Where(a => a.Results != null).ToList();
    }

    /// <summary>
    /// Asynchronous Gets the TestPlan Steps for the UI Teststeps Display
    /// </summary>
    /// <returns></returns>
    public override async Task<List<CrTestPlanStep>> GetTestPlanSteps() {
        // A list that is already loaded is returned as is, without asking the base class again.
        if (Steps != null)
            return Steps;

        return await base.GetTestPlanSteps();
    }

    /// <summary>
    /// Calculates the standard deviation of several flow channels
    /// </summary>
    /// <param name="group"></param>
    /// <returns></returns>
    private double CalculateUnregulatedMean(List<FlowChannelMeasurementResult> group) {
        double average = group.Average(a => (double)a);
        double returnValue = 0;

        // spread of all FlowchannelMeasurementResult around their average
        returnValue = Math.Sqrt(group.Sum(a => Math.Pow((double)a - average, 2)) / group.Count());

        return returnValue;
    }

    /// <summary>
    /// Drop FlowChannelMeasurementResult outside of a given range
    /// </summary>
    /// <param name="testplanResults"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    private List<FlowChannelMeasurementResult> QualityCheckFlowChannelResults(
        List<FlowChannelMeasurementResult> testplanResults, double min, double max) {
        var returnResults = new List<FlowChannelMeasurementResult>();

        foreach (FlowChannelMeasurementResult result in testplanResults) {
            // Keeps results strictly inside min ± max, where min is the centre and max the
            // half-width, e.g. centre 5 and half-width 0.4 keep values between 4.6 and 5.4, bounds
            // excluded.
            if ((double)result > min - max && (double)result < min + max)
                returnResults.Add(result);
        }

        return returnResults;
    }

    /// <summary>
    /// Clusters the measurements
    /// </summary>
    /// <param name="testplanResults"></param>
    /// <returns></returns>
    private List<Tuple<int, int, List<FlowChannelMeasurementResult>>> ClusterFlowChannelResults(
        List<FlowChannelMeasurementResult> testplanResults) {
        var cluster = new List<Tuple<int, int, List<FlowChannelMeasurementResult>>>();
        var current = new List<FlowChannelMeasurementResult>();

        // Sorted highest first so that each cluster is a run of neighbouring values and the first
        // cluster holds the largest flows.
        testplanResults = testplanResults.OrderByDescending(a => (double)a).ToList();

        int index = 0;

        while (index < testplanResults.Count) {
            //discontinuous
            if (current.Count() > 1
                && Math.Abs(current.Average(a => (double)a) - (double)testplanResults.ElementAt(index)) > 0.1) {
                // Item1 and Item2 are the largest and smallest flow of the cluster, truncated to
                // int.
                cluster.Add(new Tuple<int, int, List<FlowChannelMeasurementResult>>((int)current.First(),
                    (int)current.Last(), current));
                current = new List<FlowChannelMeasurementResult>();
            }

            current.Add(testplanResults.ElementAt(index));

            index++;
        }

        if (current.Count() > 0) {
            cluster.Add(new Tuple<int, int, List<FlowChannelMeasurementResult>>((int)current.First(),
                (int)current.Last(), current));
        }

        return cluster;
    }

    /// <summary>
    /// Calculates the OD mean and its spread using clustering to remove outliers from all measurements in the testplan at a certain pressure
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="pressure"></param>
    /// <param name="result_no"></param>
    /// <returns></returns>
    public Tuple<double, double> GetODMeanAtPressure(int channel, int pressure, int result_no) {
        //CrTestPlanStepMeasure group with results
        var selectedSteps = Steps.OfType<CrTestPlanStepMeasure>().ToList()
            .FindAll(a => a.Pressure == pressure && a.Results != null);
        // TestPlanStep group
        var selectedSteps2 = selectedSteps.FindAll(a => a._Pressure > 0);

        //results of selected measurement steps
        var selectedResults = new List<FlowChannelMeasurementResult>();

        foreach (CrTestPlanStepMeasure step in selectedSteps2) {
            if (step.Results != null) {
                var result = step.Results.Find(a => a.ResultNumber == result_no);
                if (result == null) continue;

                //a specific channel
                var flowChannel = result.Channels.Find(a => a.ChannelNumber == channel);
                if (flowChannel == null) continue;

                //drop results without flow
                if ((double)flowChannel > 0) selectedResults.Add(flowChannel);
            }
        }

        //if there are no selected results, ignore test step
        if (selectedResults.Count() <= 0) return new Tuple<double, double>(0, 0);

        //calculate with clusters
        var clusters = ClusterFlowChannelResults(selectedResults);
        // At least one cluster exists here because selectedResults is not empty. The outlier
        // bounds are then taken from the cluster with the highest flows.
        var selectedResultsClustered = clusters[0].Item3;

        //spread of the first cluster
        var deviation = CalculateUnregulatedMean(selectedResultsClustered);
        //limit results to twice the spread around the cluster average
        var selectedResultsFiltered = QualityCheckFlowChannelResults(selectedResults,
            selectedResultsClustered.Average(a => (double)a), deviation * 2);

        // Fewer than five results left after filtering are treated like no data and return (0, 0).
        if (selectedResultsFiltered.Count() < 5) return new Tuple<double, double>(0, 0);

        //return average of OD mean
        var odmean_at_press = selectedResultsFiltered.Average(a => (double)a);

        //calculate spread of the filtered results
        var unreg = CalculateUnregulatedMean(selectedResultsFiltered);

        return new Tuple<double, double>(odmean_at_press, unreg);
    }

    /// <summary>
    /// Gets the OD mean of a channel for the first result
    /// </summary>
    /// <param name="channel_no"></param>
    /// <returns></returns>
    public double GetODMeanAtLastTwoPressures(int channel_no) {
        // Uses result number 1.
        var odmean = GetODMeanAtLastTwoPressures(channel_no, 1);

        return odmean;
    }

    /// <summary>
    /// Averages the OD means of a channel over the highest pressures of the testplan
    /// </summary>
    /// <param name="channel_no"></param>
    /// <param name="result_no"></param>
    /// <returns></returns>
    public double GetODMeanAtLastTwoPressures(int channel_no, int result_no) {
        double od = 0;
        // Distinct pressure values of all steps, highest first, so the loop below visits the top
        // pressure levels before the lower ones.
        var sorted = Steps.GroupBy(a => a.Pressure).Select(a => a.First().Pressure).OrderByDescending(a => a)
            .ToArray();
        int count = sorted.Count();
        int i = 0;
        int j = 0;

        while (i < count) {
            var odmean = GetODMeanAtPressure(channel_no, sorted[i], result_no);
            // At most five pressures go into the average, taken from the highest down. A pressure
            // whose evaluation returned (0, 0) has no values and is skipped.
            if (odmean.Item1 > 0 && odmean.Item2 < 1000 && j < 5) {
                // Running mean over the accepted pressures, e.g. OD means 10 and then 20 give 10
                // and then (10*1 + 20) / 2 = 15.
                od = (od * j + odmean.Item1) / (j + 1);
                j++;
            }

            i++;
        }

        return od;
    }
}
