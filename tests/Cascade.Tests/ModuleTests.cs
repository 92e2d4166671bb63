using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Cascade.Model;
using Cascade.Model.Testplans;
using Cascade.ViewModel;
using Cascade.ViewModel.Commands;
using Xunit;

namespace Cascade.Tests
{
    public class ModuleTests
    {
        // The F-key path: MainWindow's KeyBinding passes the key name, the module hands it to its
        // button bar, and the button on that key runs its command.
        [Fact]
        public void AnFKeyRunsTheCommandOfTheButtonOnThatKeyOnly()
        {
            var bar = new FCommandButtonsViewModel();
            var ran = new List<string>();
            foreach (fbutton button in bar.FCommandButtonsCollection.Where(b => b.FKeyIndex < 12))
            {
                string key = button.FKeyName;
                button.SetCommand(new RelayCommand(parameter => ran.Add(key)));
            }

            bar.ExecuteFCommand("F7");

            Assert.Equal(new[] { "F7" }, ran);
        }

        // A key whose button has no command yet, or whose command is switched off, does nothing.
        [Fact]
        public void AnFKeyOnADisabledOrUnassignedButtonDoesNothing()
        {
            var bar = new FCommandButtonsViewModel();
            bool ran = false;
            var command = new RelayCommand(parameter => ran = true);
            bar.FCommandButtonsCollection.Single(b => b.FKeyName == "F2").SetCommand(command);
            command.IsEnabled = false;

            bar.ExecuteFCommand("F2");
            bar.ExecuteFCommand("F3");

            Assert.False(ran);
        }

        // Editing a plan step: the step's nominal and tolerance become the bounds the screen edits,
        // and GetTestPlanStep turns the edited bounds back into a step of the same kind.
        [Fact]
        public void AnEditedUisMeasureStepComesBackWithItsBoundsAndAngles()
        {
            var step = new CrTestPlanStepMeasureUIS
            {
                DescriptionOfStep = "Full load",
                FlowRate = 10,
                FlowTolerance = 2,
                PulseStartAngle = 12,
                PulseWidthAngle = 30,
                BIPTimeCenter = 300,
                BIPTimeTolerance = 40
            };
            var viewModel = new TestPlanStepViewModel();

            viewModel.LoadInformationFromTestPlanStep(step);
            Assert.Equal(8, viewModel.FlowLowerBound);
            Assert.Equal(12, viewModel.FlowUpperBound);
            viewModel.FlowUpperBound = 14;

            var edited = Assert.IsType<CrTestPlanStepMeasureUIS>(viewModel.GetTestPlanStep());
            Assert.Equal("Full load", edited.DescriptionOfStep);
            Assert.Equal(11, edited.FlowRate);
            Assert.Equal(3, edited.FlowTolerance);
            Assert.Equal(12, edited.PulseStartAngle);
            Assert.Equal(30, edited.PulseWidthAngle);
            Assert.Equal(300, edited.BIPTimeCenter);
            Assert.Equal(40, edited.BIPTimeTolerance);
        }

        // A result is stored with each channel marked against the limits the plan gives the step
        // (FlowRate 10 +- 2, OverFlowRate 1.5 +- 0.5): the lower bound is outside, the upper
        // bound inside.
        [Fact]
        public void AStoredResultMarksEachChannelAgainstTheStepLimits()
        {
            var step = new TestPlanStepViewModel();
            step.LoadInformationFromTestPlanStep(new CrTestPlanStepMeasure { FlowRate = 10, FlowTolerance = 2, OverFlowRate = 1.5, OverFlowTolerance = 0.5 });
            var result = new TestPlanStepResultViewModel { TestPlanStep = step };
            result.Channels.Add(new FlowChannelMeasurementResult { ChannelNumber = 1, FlowRate = 12, OverflowRate = 1.5 });
            result.Channels.Add(new FlowChannelMeasurementResult { ChannelNumber = 2, FlowRate = 8, OverflowRate = 2.5 });

            CrTestPlanStepResult stored = result.GetResultForOriginalStep();

            Assert.True(stored.Channels[0].FlowRateInBounds);
            Assert.True(stored.Channels[0].OverflowRateInBounds);
            Assert.False(stored.Channels[1].FlowRateInBounds);
            Assert.False(stored.Channels[1].OverflowRateInBounds);
            Assert.Equal(1, result.MaxChannelResult.ChannelNumber);
        }

        // The window's key binding passes the key name; of the modules it holds, one per tab, only
        // the one on screen gets it. (The window's constructor builds the CR module, which needs a
        // Dispatcher: the window is made without it and given two modules.)
        [Fact]
        public void AKeyReachesOnlyTheModuleOnScreen()
        {
            var window = (MainWindowViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainWindowViewModel));
            var behind = new KeyRecordingModule();
            var onScreen = new KeyRecordingModule();
            window.TestModules = new ObservableCollection<TestModuleViewModel> { behind, onScreen };
            window.SelectedTestModule = onScreen;

            typeof(MainWindowViewModel).GetMethod("ForwardFKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { "F4" });

            Assert.Equal(new object[] { "F4" }, onScreen.Keys);
            Assert.Empty(behind.Keys);
        }

        private class KeyRecordingModule : TestModuleViewModel
        {
            public readonly List<object> Keys = new List<object>();

            public override void ProcessKeys(object sender) => Keys.Add(sender);
        }
    }
}
