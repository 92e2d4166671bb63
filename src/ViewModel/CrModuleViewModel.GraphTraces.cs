/*
 * Builds graph data for the CR module view model. GetGraphTraces turns test plan steps flagged to
 * show results into one trace set per step id: lower and upper limit lines, plus one flow-rate
 * curve per injector, each starting at the origin. A thread-safe GraphItemChanged event and
 * OnGraphItemChanged let listeners be told to redraw, and GraphColor only stores a color string.
 * EvaluateInjectorCondition asks the injector's coding object whether all results for a condition
 * and index are measured, and FirmwareUpdate opens a dialog bound to the module's communicator and
 * product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        #region Methods

        /// <summary>
        /// Returns whether every result for the given condition and index is measured. Only the C3i
        /// path warns the user with a dialog when the answer is false; the other path returns the
        /// coding result without any dialog.
        /// </summary>
        private bool EvaluateInjectorCondition(int condition, int index)
        {
            bool fulfilled;
            // The C3i check (C4i included) runs before the plain Bridelix branch, which casts with "as" and needs
            // CurrentInjector to be a CrInjectorBridelix.
            if (CurrentInjector is CrInjectorBridelixC3i)
            {
                BridelixC3i coding = new BridelixC3i(CurrentInjector as CrInjectorBridelixC3i);
                fulfilled = coding.AreAllResultsMeasured(condition, index);
            }
            else
            {
                BridelixCoding coding = new BridelixCoding(CurrentInjector as CrInjectorBridelix);
                return coding.AreAllResultsMeasured(condition, index);
            }

            if (!fulfilled)
            {
                var dialogViewModel = new InformationDialogViewModel();
                dialogViewModel.Message = Cascade.Resources.Strings.InjectorConditionNotMet;
                ShowDialog(dialogViewModel);
                return false;
            }

            return true;
        }

        private void FirmwareUpdate()
        {
            // The dialog is given this module's communicator and product, and ShowModal is set on
            // it after ShowDialog has been called.
            FirmwareUpdateDialog dialog = new FirmwareUpdateDialog(this.communicator, this.Product);
            ShowDialog(dialog);
            dialog.ShowModal = true;
        }

        #endregion
        #region Interface GraphInterface

        public string GraphColor
        {
            // Plain backing field; the setter raises no GraphItemChanged.
            get { return graphColorValue; }
            set { graphColorValue = value; }
        }

        public event EventHandler GraphItemChanged
        {
            add
            {
                // Lock-free add: the combined delegate is stored only if the field still holds the
                // delegate it was built from. If another thread changed the field meanwhile,
                // CompareExchange returns the newer value and the loop rebuilds from it, so no
                // subscriber is lost.
                EventHandler handler2;
                EventHandler handler = this.graphItemChangedHandler;
                do
                {
                    handler2 = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.graphItemChangedHandler, value2, handler2);
                } while (handler != handler2);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove. Removing a handler that is not
                // subscribed leaves the delegate unchanged, and the loop ends on the first pass.
                EventHandler handler2;
                EventHandler handler = this.graphItemChangedHandler;
                do
                {
                    handler2 = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.graphItemChangedHandler, value2, handler2);
                } while (handler != handler2);
            }
        }

        public void OnGraphItemChanged()
        {
            // Copying the field to a local means a concurrent unsubscribe between the null check
            // and the call cannot leave a null delegate to invoke. Listeners receive null event
            // args.
            EventHandler handler = this.graphItemChangedHandler;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        public virtual List<TraceWithBounds> GetGraphTraces()
        {
            var result = new List<TraceWithBounds>();

            // Deferred query, so it is re-enumerated by Count, by the grouping and by each
            // matchingSteps query below.
            var filteredGraphSteps = from steps in this.TestPlanItems.OfType<TestPlanStepViewModel>() where steps.ShowResult select steps;
            if (filteredGraphSteps.Count() < 1)
            {
                return result;
            }


            var stepsById = from steps in filteredGraphSteps group steps by steps.StepIndex;

            // One trace set is built per distinct StepIndex, so several plan rows sharing an id
            // contribute to the same graph.
            foreach (var step in stepsById)
            {
                var stepGraph = new TraceWithBounds();
                // Every item in a group shares the same StepIndex, so this is the group key.
                int stepId = step.Select(x => x.StepIndex).First();
                stepGraph.TraceLabel = stepId + " - Result";
                stepGraph.ResultTraces = new List<ResultTrace>();
                stepGraph.GlobalTraceColor = "#FFA0A0A0";
                var matchingSteps = from m in filteredGraphSteps where m.StepIndex == stepId select m;
                // Result rows are matched by step id alone, not by ShowResult. They still only
                // appear for ids that have at least one shown step, because the outer loop runs
                // over those groups.
                var matchingResultSteps = from m in this.TestPlanItems.OfType<TestPlanStepResultViewModel>() where m.TestPlanStep.StepIndex == stepId select m;

                // Border points are added in ascending measure-time order so the limit lines run
                // left to right.
                foreach (TestPlanStepViewModel timeDelta in matchingSteps.OrderBy(x => x.TestPlanStep.QuantityMeasureTime))
                {
                    // Rows with a lower limit of zero or less add no border point; if every row
                    // is skipped, both borders stay null.
                    if (timeDelta.TestPlanStep.LowerLimit <= 0)
                    {
                        continue;
                    }
                    // The first kept row seeds both borders with (0,0). Example: rows at time 2
                    // with limits 5/8 and at time 4 with limits 6/9 give lower (0,0),(2,5),(4,6)
                    // and upper (0,0),(2,8),(4,9).
                    if (stepGraph.LowerBoundTrace == null)
                    {
                        stepGraph.LowerBoundTrace = new PointCollection();
                        stepGraph.UpperBoundTrace = new PointCollection();
                        stepGraph.LowerBoundTrace.Add(new Point(0, 0));
                        stepGraph.UpperBoundTrace.Add(new Point(0, 0));
                    }
                    stepGraph.LowerBoundTrace.Add(new Point(timeDelta.TestPlanStep.QuantityMeasureTime, timeDelta.TestPlanStep.LowerLimit));
                    stepGraph.UpperBoundTrace.Add(new Point(timeDelta.TestPlanStep.QuantityMeasureTime, timeDelta.TestPlanStep.UpperLimit));
                }

                // Result rows are also taken in ascending measure-time order, so each channel's
                // points grow along the x axis.
                foreach (TestPlanStepResultViewModel result1 in matchingResultSteps.OrderBy(x => x.TestPlanStep.TestPlanStep.QuantityMeasureTime))
                {
                    foreach (var channelResult in result1.Channels)
                    {
                        if (!channelResult.HasResult)
                        {
                            continue;
                        }
                        var point = new Point(result1.TestPlanStep.TestPlanStep.QuantityMeasureTime, channelResult.FlowRate);
                        // Traces are keyed by injector name, so channels reporting the same name
                        // share one curve.
                        ResultTrace graphTrace = stepGraph.ResultTraces.Find(arg => arg.TraceLabel == channelResult.InjectorName);

                        if (graphTrace == null)
                        {
                            graphTrace = new ResultTrace();
                            graphTrace.Trace = new PointCollection();
                            graphTrace.TraceLabel = channelResult.InjectorName;
                            // Each curve starts at the origin, like the limit lines.
                            graphTrace.Trace.Add(new Point(0, 0));

                            try {
                                // First throws InvalidOperationException when no injector has this
                                // channel number. The catch then uses the gray global color, so
                                // the trace is added either way.
                                graphTrace.TraceColor = crTester.Injectors.First(injector => injector.ChannelNumber == channelResult.ChannelNumber).IDColor;
                                stepGraph.ResultTraces.Add(graphTrace);
                            } catch (InvalidOperationException) {
                                graphTrace.TraceColor = stepGraph.GlobalTraceColor;
                                stepGraph.ResultTraces.Add(graphTrace);
                            }

                        }
                        graphTrace.Trace.Add(point);
                    }
                }
                result.Add(stepGraph);
            }
            return result;
        }

        public void SetXLimits(double start, double stop)
        {
            // Always throws, so graph callers cannot set x limits through this module.
            throw new NotSupportedException();
        }

        #endregion Ende Interfaces
    }
}
