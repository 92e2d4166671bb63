/*
 * Keeps the module's step tree selection, tester state and flow meter display in step. Setting
 * SelectedTestPlanItem moves the IsSelected flag, picks the current step depending on whether a
 * run is active, and pushes status text to FlowMeter. The TesterState and IsLocked setters
 * recompute FlowMeter.CanStart through UpdateStatus. Collection changes first raise a
 * TestPlanItems notification and then are forwarded to TestPlanItemsChanged subscribers.
 */
using Cascade.Model.DeviceCommunication;
using System;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        /// <summary>
        /// Custom accessors update the delegate field with a compare-and-swap loop, so concurrent
        /// subscribe and unsubscribe calls cannot overwrite each other's change.
        /// </summary>
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler TestPlanItemsChanged
        {
            add
            {
                System.Collections.Specialized.NotifyCollectionChangedEventHandler current = this.testPlanItemsChanged;
                System.Collections.Specialized.NotifyCollectionChangedEventHandler previous;
                do
                {
                    previous = current;
                    var combined = (System.Collections.Specialized.NotifyCollectionChangedEventHandler)Delegate.Combine(previous, value);
                    // CompareExchange writes the combined delegate only if the field still holds
                    // previous, and returns the field's actual value; if another thread changed it
                    // meanwhile, the loop retries from that newer value.
                    current = System.Threading.Interlocked.CompareExchange(ref this.testPlanItemsChanged, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                System.Collections.Specialized.NotifyCollectionChangedEventHandler current = this.testPlanItemsChanged;
                System.Collections.Specialized.NotifyCollectionChangedEventHandler previous;
                do
                {
                    previous = current;
                    var reduced = (System.Collections.Specialized.NotifyCollectionChangedEventHandler)Delegate.Remove(previous, value);
                    // Same retry as in add; removing a handler that was never added leaves the
                    // delegate unchanged, so the first exchange succeeds.
                    current = System.Threading.Interlocked.CompareExchange(ref this.testPlanItemsChanged, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Bindings are refreshed before subscribers run, so a handler reading TestPlanItems sees
        /// the property already announced as changed.
        /// </summary>
        private void OnTestPlanItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.RefreshTestPlan();
            // Copying to a local keeps a concurrent unsubscribe between the null check and the
            // call from leaving a null delegate to invoke.
            var handler = this.testPlanItemsChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// The step list changed: the views bound to it read it again.
        /// </summary>
        private void RefreshTestPlan()
        {
            this.NotifyPropertyChanged(nameof(TestPlanItems));
        }

        /// <summary>
        /// A step of the open plan is selected, so a run has something to start.
        /// </summary>
        private bool HasValidSelection => this.CurrentTestPlanItem != null && this.IsStepTestPlanNodeSelected;

        #region Properties
        /// <summary>
        /// State of the CR tester.
        /// </summary>
        private CrTesterState TesterState
        {
            get
            {
                return testerState;
            }
            set
            {
                testerState = value;
                // Every state change recomputes whether the flow meter may start.
                this.UpdateStatus();
            }
        }

        private bool IsLocked
        {
            get
            {
                return isLocked;
            }
            set
            {
                isLocked = value;
                this.UpdateStatus();
            }
        }

        private void UpdateStatus()
        {
            // Start is allowed only when the module is not active, a step is selected and the
            // tester reports Running; with Idle or Paused, for example, CanStart becomes false.
            this.FlowMeter.CanStart = !this.isActive && this.HasValidSelection && this.TesterState == CrTesterState.Running;
        }

        /// <summary>
        /// True while the selected tree node is a step the module may show or edit, false while a
        /// result or another run's step is selected.
        /// </summary>
        public bool IsStepTestPlanNodeSelected
        {
            get { return isStepTestPlanNodeSelected; }
            set
            {
                isStepTestPlanNodeSelected = value;
                this.NotifyPropertyChanged();
            }
        }

        private bool isStepTestPlanNodeSelected;

        public TestPlanItemViewModel SelectedTestPlanItem
        {
            get { return selectedItem; }
            set
            {
                // The old item loses its flag before the new one gets it, so at most one item is
                // marked selected.
                if (selectedItem != null)
                    selectedItem.IsSelected = false;

                this.selectedItem = value;

                if (selectedItem != null)
                    selectedItem.IsSelected = true;

                // With no selection and editing enabled, an empty new step is offered for editing;
                // the flag stays true so the step view remains shown.
                if (value == null)
                {
                    if (this.IsEditParametersEnabled)
                        this.CurrentTestPlanItem = new TestPlanStepViewModel();

                    this.IsStepTestPlanNodeSelected = true;
                }
                else if (value is TestPlanStepViewModel)
                {
                    this.FlowMeter.CurrentTestPlanItem = (TestPlanStepViewModel)value;
                    // Captured before the channels are cleared, this decides below whether the
                    // selection may replace the current step.
                    bool notRunning = !this.isRunning;
                    this.FlowMeter.ClearAllChannels();

                    // During a run the current step is kept; only selecting that same step counts
                    // as a step selection, any other step is shown but not editable.
                    if (notRunning)
                    {
                        this.CurrentTestPlanItem = (TestPlanStepViewModel)value;
                        this.IsStepTestPlanNodeSelected = true;
                    }
                    else if (this.CurrentTestPlanItem == (TestPlanStepViewModel)value)
                    {
                        this.IsStepTestPlanNodeSelected = true;
                    }
                    else
                    {
                        this.IsStepTestPlanNodeSelected = false;
                    }
                }
                else if (value is TestPlanStepResultViewModel)
                {
                    TestPlanStepResultViewModel result = (TestPlanStepResultViewModel)value;
                    // Outside a run the result's step becomes current; during a run the running
                    // step stays current while the result is displayed.
                    if (!this.isRunning)
                        this.CurrentTestPlanItem = result.TestPlanStep;

                    this.IsStepTestPlanNodeSelected = false;
                    this.FlowMeter.ShowResult(result);
                    this.FlowMeter.CurrentTestPlanItem = result.TestPlanStep;
                }

                string status;
                // Without a lens head, a step that already has results gets the string-table
                // status, otherwise the selector is reported free; with a lens head connected it
                // is reported locked.
                if (!this.FlowMeter.IsLensHeadConnected)
                    status = (this.CurrentTestPlanItem != null && this.CurrentTestPlanItem.ResultCount > 0) ? StringTable.rnf(22045) : "selector free";
                else
                    status = "selector locked";
                this.FlowMeter.Status = status;

                this.FlowMeter.TimeConditionCompare = (this.FlowMeter.IsLensHeadConnected ? "non-regular" : "regular");

                this.NotifyPropertyChanged();
                // Besides this property, a second property whose name comes from the string table
                // is announced as changed.
                this.NotifyPropertyChanged(StringTable.rnf(23783));
            }

        }

        #endregion
    }
}
