/*
 * Backs the buttons and readouts of a test view with bindable properties, each setter storing its
 * value and raising a change notification. Pausing is mirrored into the shared Module and switches
 * the pause button's label, while opening or closing the test plan first refreshes IsSampleTest
 * from TypeOfTest and then makes every check's command re-query whether it can run.
 */
using Cascade.Model;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        public bool IsTestPaused
        {
            get => isTestPausedValue;
            private set
            { 
                // Returning early on an unchanged value avoids a redundant notification and leaves
                // the label and Module.IsPaused untouched.
                if (isTestPausedValue == value) return;
                isTestPausedValue = value;
                NotifyPropertyChanged(nameof(IsTestPaused));
                Module.IsPaused = value;

                // The label names the action a click would take: a paused test offers "Continue
                // Test", a running one "Pause Test".
                if (IsTestPaused)
                {
                    PauseButtonText = "Continue Test";
                }
                else
                {
                    PauseButtonText = "Pause Test";
                }
            }
        }


        public string PauseButtonText
        {
            get => pauseButtonTextValue;
            private set
            {
                pauseButtonTextValue = value;
                NotifyPropertyChanged(nameof(PauseButtonText));
            }
        }


        public bool IsTestPlanOpen
        {
            get => isTestPlanOpenValue;

            set
            {
                if (isTestPlanOpenValue == value) return;

                // IsSampleTest is refreshed only when the flag really changes, so it reflects
                // TypeOfTest as it stood at that moment, and it is set before the loop below
                // re-queries the commands.
                bool sampleTest = TypeOfTest == TestModule.TestType.Sample;
                IsSampleTest = sampleTest;
                isTestPlanOpenValue = value;
                NotifyPropertyChanged(nameof(isTestPlanOpenValue));
                NotifyPropertyChanged(nameof(IsTestPlanOpen));

                // Every check's Command is re-queried on each change; a check with a null command
                // is skipped by the helper.
                foreach (var check in Module.Checks)
                {
                    NotifyCanExecuteCommand(check.Command);
                    // Calling notify command on command for validation since this command 
                    // is used for SampleTest
                    if (sampleTest)
                    {
                        NotifyCanExecuteCommand(check.CommandForValidation);
                    }
                }
            }
        }

        private void ResetTestPlan()
        {
            // The plan is chosen from IsEditLocked at call time alone, and the previous
            // CurrentTestPlan is replaced either way.
            if (IsEditLocked)
            {
                CurrentTestPlan = TestPlanDefaults.Locked;
            }
            else
            {
                CurrentTestPlan = TestPlanDefaults.FlowDrain;
            }
        }


        public string OpenOrCloseTestPlanButtonText
        {
            get => openOrCloseTestPlanButtonTextValue;
            set { 
                openOrCloseTestPlanButtonTextValue = value;
                this.NotifyPropertyChanged(nameof(OpenOrCloseTestPlanButtonText));
            }
        }


        public double CurrentPressureReadout
        {
            // Zero and negative readings show as 0, so a stored -0.3 displays as 0 while the field
            // itself still holds -0.3.
            get => currentPressureReadoutValue <= 0 ? 0: currentPressureReadoutValue; 
            set
            {
                currentPressureReadoutValue = value;
                this.NotifyPropertyChanged(nameof(CurrentPressureReadout));
                
            }
        }

        public TestModule Module { get; } = new TestModule();

        public TestModule.TestType TypeOfTest { get; set; }

        public bool IsSampleTest
        {
            get => isSampleTestValue;
            private set
            {
                isSampleTestValue = value;
                NotifyPropertyChanged(nameof(IsSampleTest));
            }
        }
        private bool isSampleTestValue;

        public bool IsEditLocked { get; set; }

        // Assigning the command's CanExecuteValue raises CanExecuteChanged, so bound controls re-query.
        private static void NotifyCanExecuteCommand(RelayCommand command)
        {
            if (command != null) command.CanExecuteValue = command.CanExecuteValue;
        }
    }
}
