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

        // F3 and F6 on the selected step and result, as the CR module's handlers join the classes
        // (the module itself needs a Dispatcher the test host lacks): the channel entered in the
        // add dialog is stored on the step under the next number, and deleting the result takes
        // that entry away again.
        [Fact]
        public void AResultAddedToTheSelectedStepIsStoredUnderTheNextNumberAndDeletedByIt()
        {
            var measure = new CrTestPlanStepMeasure { FlowRate = 15, FlowTolerance = 1, Results = new ResultsList() };
            measure.Results.AddNext(new CrTestPlanStepResult { Channels = new List<FlowChannelMeasurementResult>() });
            var step = new TestPlanStepViewModel();
            step.LoadInformationFromTestPlanStep(measure);
            var dialog = new TestResultAddingViewModel();
            dialog.Result.Channels[0].FlowRate = 14.6;

            dialog.AddCommand.Execute(null);
            Assert.True(dialog.IsResultAdded);
            TestPlanStepResultViewModel result = dialog.Result;
            result.TestPlanStep = step;
            CrTestPlanStepResult stored = result.GetResultForOriginalStep();
            measure.Results.AddNext(stored);
            result.ResultNumber = stored.ResultNumber;

            Assert.Equal(2u, stored.ResultNumber);
            Assert.True(Assert.Single(stored.Channels).FlowRateInBounds);
            measure.Results.Remove(measure.Results.Find(i => i.ResultNumber == result.ResultNumber));
            Assert.Equal(1u, Assert.Single(measure.Results).ResultNumber);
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

        // The pump module's F-key bar as it starts: the run and next-test keys and power refuse,
        // pause is offered, and each key carries its command's caption.
        [Fact]
        public void ANewPumpModuleOffersPauseButRefusesRunNextAndPower()
        {
            var module = new CpModuleViewModel();
            fbutton Key(string name) => module.fbuttons.FCommandButtonsCollection.Single(b => b.FKeyName == name);

            Assert.Same(module.RunTestCommand, Key("F1").Command);
            Assert.False(Key("F1").Command.IsEnabled);
            Assert.True(Key("F2").Command.IsEnabled);
            Assert.False(Key("F5").Command.IsEnabled);
            Assert.False(Key("F9").Command.IsEnabled);
            Assert.Equal(fcommand.F1, Key("F1").fcommand_id);
            Assert.Equal(Cascade.Resources.Strings.F1Charging, Key("F1").CommandText);
        }
    }
}
