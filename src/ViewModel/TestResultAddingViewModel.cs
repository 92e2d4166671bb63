/*
 * Backs a dialog that collects flow-channel measurements for one test plan step. The constructor
 * wires the two commands and calls Reset to build the working Result. Add swaps in a result
 * holding only channels with a reading and closes. Cancel closes and leaves Result as edited.
 * Callers read Result and IsResultAdded after the dialog closes.
 */
using System.Linq;
using Cascade.Model;

namespace Cascade.ViewModel
{
    public class TestResultAddingViewModel : DialogViewModel
    {
        private TestPlanStepResultViewModel result;

        private bool isResultAdded;

        public TestPlanStepResultViewModel Result
        {
            get => result;
            private set => result = value;
        }   
        
        public bool IsResultAdded
        {
            get => isResultAdded;
            private set => isResultAdded = value;
        }

        public System.Windows.Input.ICommand AddCommand { get; private set; }

        public System.Windows.Input.ICommand CancelCommand { get; private set; }

        public TestResultAddingViewModel()
        {
            Title = StringTable.Get(48613);

            CancelCommand = new RelayCommand(CancelCommand_Executed);

            AddCommand = new RelayCommand(AddCommand_Executed);

            Reset();
        }

        public void Reset()
        {
            // When a result already exists, its channels are cloned so a reused dialog starts from
            // the last entries. After an Add, those are only the kept channels.
            TestPlanStepResultViewModel previousResult = Result;

            bool hasPreviousResult = previousResult != null;

            Result = new TestPlanStepResultViewModel();

            if (hasPreviousResult)
            {
                Result.Channels.AddRange(previousResult.Channels.Select(
                        x => x.Clone()));
            }
            else
            {
                // With no earlier result, eleven blank channels are numbered 1 to 11. Each is
                // named with the table string plus its number, so the third ends in "3".
                for (int i = 0; i < 11; i++)
                {
                    FlowChannelMeasurementResult measurementResult = new FlowChannelMeasurementResult();
                    measurementResult.ChannelNumber = i + 1;
                    measurementResult.InjectorName = StringTable.Get(48778) + (i + 1).ToString();
                    Result.Channels.Add(measurementResult);
                }
            }

            IsResultAdded = false;
        }

        private void CancelCommand_Executed(object parameter)
        {
            Close();
        }

        private void AddCommand_Executed(object parameter)
        {
            TestPlanStepResultViewModel addedResult = new TestPlanStepResultViewModel();

            foreach (var flowChannelMeasurementResult in Result.Channels)
            {
                // A channel is kept if its flow or overflow reading is non-zero; exact comparison with 0.0 means
                // any untouched default channel is dropped.
                if (flowChannelMeasurementResult.FlowRate != 0.0 || flowChannelMeasurementResult.OverflowRate != 0.0)
                {
                    // The existing channel object is added, not a copy.
                    addedResult.Channels.Add(flowChannelMeasurementResult);
                    IsResultAdded = true;
                }
            }

            // If every reading was zero, Result becomes empty and IsResultAdded stays false.
            Result = addedResult;
            Close();
        }
    }
}
