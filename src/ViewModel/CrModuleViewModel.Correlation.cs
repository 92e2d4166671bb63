/*
 * Scores how well the measured peak flow of recent results for one test plan step tracks the
 * maximum flow set on the plan item placed before each result, using a least-squares line fit.
 * GetCoggingCorrelation picks up to delayStep earlier results of the same step and hands them to
 * GetCorrelation. GetCorrelation pairs each result with its preceding plan item, fits the line
 * through PointMetrics and returns the summed squared residuals. The file also holds bindable
 * settings and a short async wrapper that releases the flow measurement on the tester.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Timers;

using System.Windows.Threading;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        /// <summary>
        /// Each setter raises a change notification on every assignment, even when the value is
        /// unchanged, with the property name taken from the string table.
        /// </summary>
        public bool TestplanExecutionToTheEnd { get => testplanToEndFlag; set { testplanToEndFlag = value; this.NotifyOfPropertyChange(StringTable.GetString(63086)); } }

        public int StepSkipAmount { get => stepSkipValue; set { stepSkipValue = value; this.NotifyOfPropertyChange(StringTable.GetString(63367)); } }

        public double LastError { get => lastErrorValue; set { lastErrorValue = value; this.NotifyOfPropertyChange(StringTable.GetString(63292)); } }

        /// <summary>
        /// Returns the residual sum of squares of the fit, so a smaller value means the points lie
        /// closer to a straight line.
        /// </summary>
        private double GetCorrelation(List<TestPlanStepResultViewModel> stepResults)
        {
            PointMetrics metrics = new PointMetrics();
            List<Point> points = new List<Point>();
            double correlation;

            foreach (TestPlanStepResultViewModel stepResult in stepResults)
            {
                try
                {
                    Point p = new Point();
                    // A result at the head of the list, or a preceding item that is not a step,
                    // throws here and that point is skipped by the catch.
                    TestPlanItemViewModel previousItem = TestPlanItems[TestPlanItems.IndexOf(stepResult) - 1];
                    p.X = stepResult.MaxChannelResult.FlowRate;
                    p.Y = ((TestPlanStepViewModel)previousItem).MaxFlow;

                    points.Add(p);
                }
                catch(Exception)
                {
                    continue;
                }
            }

            metrics.OriginX = points.Sum(x => x.X) / points.Count();
            metrics.OriginY = points.Sum(y => y.Y) / points.Count();

            // When the mean set flow is below 50 the fit is not done and the result is 0.
            if (metrics.OriginY < 50)
            {
                correlation = 0;
            }
            else
            {
                //straight line fit correlation
                metrics.SlopeB = points.Sum(n => metrics.ComputeCrossProduct(n)) / points.Sum(x => metrics.ComputeSquaredX(x));
                metrics.InterceptA = metrics.OriginY - (metrics.SlopeB * metrics.OriginX);

                correlation = points.Sum(r => metrics.ComputeResidual(r));
            }

            return correlation;
        }

        private double GetCoggingCorrelation(TestPlanStepResultViewModel step)
        {
            ResultMatcher matcher = new ResultMatcher();
            matcher.TargetResult = step;
            var relevant = TestPlanItems.OfType<TestPlanStepResultViewModel>().Where(data => matcher.IsSameResultGroup(data)).ToList();
            // The target is always in this list, because its own step matches itself.
            int stepIndex = relevant.IndexOf(matcher.TargetResult);
            int start = stepIndex - delayStep;
            // Takes the up to delayStep results just before the target, not the target itself;
            // with delayStep 3 and index 1, start is -2 and only the item at index 0 is taken.
            var stepResults = relevant.GetRange(start < 0 ? 0 : start, start < 0 ? delayStep + start : delayStep);
            return GetCorrelation(stepResults);
        }

        /// <summary>
        /// The mean point and fitted line of GetCorrelation, with its per-point terms.
        /// </summary>
        private class PointMetrics
        {
            public double OriginX;
            public double OriginY;
            public double SlopeB;
            public double InterceptA;

            public double ComputeCrossProduct(Point p) => (p.X - OriginX) * (p.Y - OriginY);

            public double ComputeSquaredX(Point p) => (p.X - OriginX) * (p.X - OriginX);

            /// <summary>
            /// Squared vertical distance of the point from the fitted line, so points above and
            /// below the line both add to the total.
            /// </summary>
            public double ComputeResidual(Point p)
            {
                double residual = p.Y - (InterceptA + SlopeB * p.X);
                return residual * residual;
            }
        }

        /// <summary>
        /// Picks the results that belong to the same step as the target result.
        /// </summary>
        private class ResultMatcher
        {
            public TestPlanStepResultViewModel TargetResult;

            public bool IsSameResultGroup(TestPlanStepResultViewModel result) => result.TestPlanStep == TargetResult.TestPlanStep;
        }

        private async Task ExecutionLoop()
        {
            // Releases the flow measurement while the execution is marked active.
            IsExecutionActive = true;
            await crTester.SendReleaseFlowMeasurementCommandAsync();
            // Cleared only after the release command has finished.
            IsExecutionActive = false;
        }
        private bool IsExecutionActive
        {
            get => executionActiveFlag;
            set => executionActiveFlag = value;
        }

        private async Task StartTemperatureTest()
        {
            await StartTemperatureTestAsync(false);
        }
    }
}
