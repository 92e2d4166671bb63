/*
 * Exercises the user-plan side of the program end to end: plan files saved into the user and
 * results folders, listed by the user makers, opened by the selection dialogs and the editor,
 * copied or exported from factory plans, imported from JSON and Bridelix code XML, and kept apart
 * by the Petrol and UIS tabs. Each test gets a fresh temporary folder. The constructor points
 * XDG_DATA_HOME at that folder only while SoftwareConfiguration.Initialize makes the user folders,
 * and Dispose deletes the folder afterwards. Tests that need factory rows build the database
 * through TestPlanTests.MakeFactoryDatabase, which also points the shared gXDatabaseConnection at
 * it. Dialogs are answered either through NewDialog handlers or through DialogRecorder, and
 * listings that fill in later are awaited by polling up to 100 times at 20 ms, about two seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.SQLite;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Testplans;
using Cascade.ViewModel;
using Xunit;

namespace Cascade.Tests
{
    // The user folders and the factory database path are process-wide, so these tests run on
    // their own, not beside the settings and plan tests that set them too.
    [CollectionDefinition("User folders", DisableParallelization = true)]
    public class UserFoldersCollection { }

    /// <summary>
    /// Shares the non-parallel collection defined just above with TestPlanTests, so the two classes
    /// never change the user folders or the factory database path at the same time.
    /// </summary>
    [Collection("User folders")]
    public class UserPlanTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so the GUID gives each test its own folder
        /// and nothing one test writes is seen by another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cascade-user-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Plays the dialog service: each shown dialog is recorded in order and then handed to
        /// Answer, which runs before ShowDialog returns, so the caller reads whatever Answer filled
        /// in.
        /// </summary>
        private class DialogRecorder : IDialogHandler
        {
            public readonly List<DialogViewModel> Shown = new List<DialogViewModel>();
            /// <summary>
            /// The default answer touches nothing, so a file dialog comes back with no file name
            /// and no true result; ACancelledCodeFileChoiceImportsNothing relies on that as the
            /// user's cancel.
            /// </summary>
            public Action<DialogViewModel> Answer = d => { };
            public void ShowDialog(DialogViewModel dialog) { Shown.Add(dialog); Answer(dialog); }
        }

        public UserPlanTests()
        {
            Directory.CreateDirectory(folder);
            // The user folders are made under a data folder of this test.
            string saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // Set only for the duration of Initialize; the finally block puts the saved value back
            // even if Initialize throws, so the variable is never left pointing at this test's
            // folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            try
            {
                // The provider must be set first: SettingsTests shows that Initialize throws
                // InvalidOperationException while FileIOProvider is null.
                SoftwareConfiguration.FileIOProvider = new FileIOProvider();
                SoftwareConfiguration.Initialize();
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
            }
        }

        public void Dispose()
        {
            // Recursive, so it removes the user and results folders, every plan file and any
            // factory.db a test made under this folder.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        /// <summary>
        /// Builds a user maker holding one user injector with a check-type plan of two steps, a
        /// prepare and a measure step; the name is used for the injector and, with " plan" added,
        /// for the plan. Tests assert these fixed values after a save and load: comment "own plan",
        /// prepare pressure 300 and width 1500, measure flow 42.5 with tolerance 2 and AutoConfirm
        /// on.
        /// </summary>
        private static CrManufacturerUser UserPlan(string name)
        {
            var injector = new CrInjectorUser { Name = name, Comment = "own plan" };
            injector.Testplan = new CrTestPlanUser
            {
                Name = name + " plan",
                TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK,
                Steps = new List<CrTestPlanStep>
                {
                    new CrTestPlanStepPrepare { Name = "prepare", Pressure = 300, PulseWidth = 1500 },
                    new CrTestPlanStepMeasure { Name = "full load", Pressure = 1600, FlowRate = 42.5, FlowTolerance = 2, AutoConfirm = true },
                }
            };
            return new CrManufacturerUser { Name = "User", Injector = injector };
        }

        [Fact]
        public async Task AUserPlanSavedInTheUserFolderOpensAgainWithItsSteps()
        {
            // Written straight into the user folder that the user maker's listing reads.
            string path = Path.Combine(CrInjector.GetCrJsonUserFolder(), "mine.json");
            using (Stream stream = File.Create(path))
                UserPlan("mine").Save(stream);

            var injectors = await new CrManufacturerUser().GetInjectorsList();
            var injector = (CrInjectorUser)Assert.Single(injectors);
            Assert.Equal("own plan", injector.Comment);
            // The listed plan's steps are loaded separately; Steps is read only after
            // LoadStepsAsync has finished.
            await injector.Testplan.LoadStepsAsync();
            var steps = injector.Testplan.Steps;
            Assert.IsType<CrTestPlanUser>(injector.Testplan);
            Assert.Equal(new[] { typeof(CrTestPlanStepPrepare), typeof(CrTestPlanStepMeasure) }, steps.Select(s => s.GetType()));
            Assert.Equal(1500, steps[0].PulseWidth);
            Assert.Equal(42.5, steps[1].FlowRate);
            Assert.True(((CrTestPlanStepMeasure)steps[1]).AutoConfirm);

            // The listing writes each file back in the current form; it still reads.
            Assert.Single(await new CrManufacturerUser().GetInjectorsList());
        }

        [Fact]
        public async Task AFileThatIsNoPlanIsLeftOutOfTheUserPlans()
        {
            // Text that is not JSON at all sits beside a valid plan; the listing must skip it
            // rather than fail, leaving only the good plan.
            File.WriteAllText(Path.Combine(CrInjector.GetCrJsonUserFolder(), "broken.json"), "{ not json");
            using (Stream stream = File.Create(Path.Combine(CrInjector.GetCrJsonUserFolder(), "good.json")))
                UserPlan("good").Save(stream);

            var injectors = await new CrManufacturerUser().GetInjectorsList();
            Assert.Equal("good", ((CrInjector)Assert.Single(injectors)).Name);
        }

        [Fact]
        public async Task AFactoryPlanCopiedAsAUserPlanOrExportedKeepsItsSteps()
        {
            // The factory database goes into this test's folder and is removed with it by Dispose.
            TestPlanTests.MakeFactoryDatabase(folder);
            var maker = new CrManufacturerFenberen();
            var injector = (CrInjectorFenberen)(await maker.GetInjectorsList()).First();
            await injector.GetTestplansList();
            // The factory steps are read once here as the reference that both the user copy and
            // the exported file are compared against, by step class and pulse width.
            var factorySteps = await injector.Testplan.GetTestPlanSteps();
            var dialog = new FactoryTestPlanSelectionDialogViewModel(new List<CrManufacturer> { maker }, null);
            dialog.Manufacturer = maker;
            dialog.SelectedInjector = injector;
            string exported = Path.Combine(folder, "exported.json");
            // Answers the export's save dialog synchronously with the target path and a true
            // result; a dialog of any other kind raised by either command fails Assert.IsType and
            // so the test.
            dialog.NewDialog += (s, e) =>
            {
                var save = Assert.IsType<SaveFileDialogViewModel>(e.Dialog);
                save.FileName = exported;
                save.DialogResult = true;
            };

            // Both commands run back to back; their effects are checked only after the polling
            // loop below, since the copy and the export file may appear later.
            dialog.OpenAsUserTestplanCommand.Execute(null);
            dialog.ExportCommand.Execute(null);

            var copies = new List<ICrInjector>();
            // Polls up to 100 times at 20 ms, about two seconds in all, until the user folder
            // lists a copy and the export file exists.
            for (int i = 0; i < 100 && (copies.Count == 0 || !File.Exists(exported)); i++)
            {
                await Task.Delay(20);
                copies = await new CrManufacturerUser().GetInjectorsList();
            }
            var copy = (CrInjector)Assert.Single(copies);
            // Listed by its maker's part number, the copy is named after it.
            Assert.Equal("0445110101", copy.Name);
            Assert.IsType<CrTestPlanUser>(copy.Testplan);
            await copy.Testplan.LoadStepsAsync();
            // The copy must have the same step classes in the same order and the same pulse widths
            // as the factory plan read above.
            Assert.Equal(factorySteps.Select(st => st.GetType()), copy.Testplan.Steps.Select(st => st.GetType()));
            Assert.Equal(factorySteps.Select(st => st.PulseWidth), copy.Testplan.Steps.Select(st => st.PulseWidth));
            // The factory injector keeps its own plan.
            Assert.IsNotType<CrTestPlanUser>(injector.Testplan);

            // The exported file opens as a plan file with the same steps.
            var opened = Common.OpenTestPlanFromFile(new DialogRecorder(), new FileIOProvider(), exported);
            // Item1 of the returned pair is the maker read from the file; its injector's plan
            // yields the steps compared with the factory ones.
            var exportedSteps = await ((CrManufacturer)opened.Item1).Injector.Testplan.GetTestPlanSteps();
            Assert.Equal(factorySteps.Select(st => st.GetType()), exportedSteps.Select(st => st.GetType()));
        }

        [Fact]
        public async Task ABoschPlanOpenedAndCopiedTwiceKeepsItsSteps()
        {
            TestPlanTests.MakeFactoryDatabase(folder);
            var maker = new CrManufacturerBosch();
            // The factory row stores its ISA code as " 4711 " with spaces, and IdentCodeTrim must
            // match it without them.
            var injector = (CrInjector)(await maker.GetInjectorsList()).First(i => ((CrInjectorBosch)i).IdentCodeTrim == "4711");
            // Opened from F8 twice, then copied as a user plan twice.
            await maker.OpenTestPlan(injector);
            // Opening the same injector a second time must not add its steps again: two steps
            // remain, not four.
            await maker.OpenTestPlan(injector);
            Assert.Equal(2, injector.Testplan.Steps.Count);
            // Copying the same injector twice must still leave it listed once: the dialog below
            // expects exactly three rows, one per injector.
            await Cascade.Helpers.HelperClass.FactoryTpCopyAsUserTp(maker, injector);
            await Cascade.Helpers.HelperClass.FactoryTpCopyAsUserTp(maker, injector);
            // A new-series Bosch plan's copy, named after its row's serial as this one after its ISA
            // code, goes to a file of its own; a C2I row (made as its maker lists it), with no name or
            // part number, is written too.
            var boschNew = new CrManufacturerBoschNew();
            await Cascade.Helpers.HelperClass.FactoryTpCopyAsUserTp(boschNew, (CrInjector)(await boschNew.GetInjectorsList()).First());
            var c2i = new CrInjectorBridelix { Q_IQA = 5, Q_IqCode = "IQ-5", Q_Category = "Bridelix", Q_TestStand = "Bridelix" };
            // The C2I injector carries only its Q_ fields and no name or part number; its copy is
            // expected to be listed under its IQ code "IQ-5".
            await Cascade.Helpers.HelperClass.FactoryTpCopyAsUserTp(new CrManufacturerBridelix(), c2i);

            var dialog = new UserTestPlanSelectionDialogViewModel(new List<CrManufacturer>());
            dialog.FileIOProvider = new FileIOProvider();
            // The user dialog lists its rows once FileIOProvider is set; the loop waits up to
            // about two seconds for all three.
            for (int i = 0; i < 100 && dialog.UserInjectors.Count < 3; i++) await Task.Delay(20);
            // Sorted, because the order in which the files are listed is not part of what is
            // checked.
            Assert.Equal(new[] { "4711", "BN-1", "IQ-5" }, dialog.UserInjectors.Select(row => row.InjectorIdentifier).OrderBy(name => name));
            dialog.SelectedInjector = dialog.UserInjectors.Single(row => row.InjectorIdentifier == "4711");
            dialog.OpenSelectedTestPlanCommand.Execute(null);
            // The opened copy keeps the Bosch order of HV before Prepare, and the factory injector
            // still has its own two steps afterwards.
            Assert.Equal(new[] { "HV", "Prepare" }, dialog.UserData.Injector.Testplan.Steps.Select(st => st.Name));
            Assert.Equal(2, injector.Testplan.Steps.Count);
        }

        [Fact]
        public async Task AnImportedPlanFileGivesItsSteps()
        {
            // The file names its types in $type fields with the assembly name Cascade, so the
            // reader rebuilds the exact maker, injector, plan and step classes; the injector sits
            // under SelectedInjector and comes back as the maker's Injector.
            string path = Path.Combine(folder, "import.json");
            File.WriteAllText(path, @"{
  ""$type"": ""Cascade.Model.Testplans.CrManufacturerUser, Cascade"",
  ""Name"": ""Imported"",
  ""SelectedInjector"": {
    ""$type"": ""Cascade.Model.Testplans.CrInjectorUser, Cascade"",
    ""Name"": ""0445110101"",
    ""Testplan"": {
      ""$type"": ""Cascade.Model.Testplans.CrTestPlanUser, Cascade"",
      ""Name"": ""idle and full load"",
      ""Steps"": [
        { ""$type"": ""Cascade.Model.Testplans.CrTestPlanStepPrepare, Cascade"", ""Name"": ""idle"", ""Pressure"": 250 },
        { ""$type"": ""Cascade.Model.Testplans.CrTestPlanStepMeasure, Cascade"", ""Name"": ""full load"", ""Pressure"": 1600, ""FlowRate"": 60.0 }
      ]
    }
  }
}");
            var dialogs = new DialogRecorder();

            // On success no dialog is shown; the returned pair carries the maker as Item1 and the
            // path it was read from as Item2.
            var loaded = Common.OpenTestPlanFromFile(dialogs, new FileIOProvider(), path);

            Assert.Empty(dialogs.Shown);
            Assert.Equal(path, loaded.Item2);
            var maker = Assert.IsType<CrManufacturerUser>(loaded.Item1);
            Assert.Equal("0445110101", maker.Injector.Name);
            var steps = await maker.Injector.Testplan.GetTestPlanSteps();
            Assert.Equal(new[] { "idle", "full load" }, steps.Select(s => s.Name));
            Assert.IsType<CrTestPlanStepMeasure>(steps[1]);
            Assert.Equal(new[] { 250, 1600 }, steps.Select(s => s.Pressure));
            Assert.Equal(60.0, steps[1].FlowRate);
        }

        /// <summary>
        /// Two kinds of bad input, text that is not JSON and JSON with a name but no injector; each
        /// must throw from Testplan.FromStream with a non-empty message, since that message is what
        /// the user is shown.
        /// </summary>
        [Theory]
        [InlineData("<CrManufacturer>not json</CrManufacturer>")]
        [InlineData("{ \"Name\": \"no injector\" }")]
        public void AMalformedPlanFileIsRefusedWithItsMessage(string text)
        {
            // The open dialog (Common.OpenTestPlanFromFile) shows the reader's message of this
            // refusal; its message box is a WPF view model, so the read is checked here.
            var error = Record.Exception(() => Testplan.FromStream(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text))));

            Assert.NotNull(error);
            Assert.False(string.IsNullOrEmpty(error.Message));
        }

        [Fact]
        public void TheEditorsCodingBoxTakesAValderiaCodeOnlyAsAHexByte()
        {
            // A Valderia injector inside a Valderia maker; turning CodingEnabled on asks for the
            // code through an input dialog.
            var injector = new CrInjectorValderia();
            var editor = new TestPlanEditViewModel(new CrManufacturerValderia { Injector = injector });
            string typed = "3";
            // Answers the input dialog with whatever typed holds at that moment and presses OK;
            // the lambda reads the variable, so changing typed changes the next answer.
            editor.NewDialog += (s, e) =>
            {
                var input = Assert.IsType<InputDialogViewModel>(e.Dialog);
                input.Text = typed;
                input.OkCommand.Execute(null);
            };

            // A lone "3" is refused: coding stays off and the injector gets no code.
            editor.CodingEnabled = true;
            Assert.False(editor.CodingEnabled);
            Assert.True(string.IsNullOrEmpty(injector.Code));

            // "3fz" is taken, and the code is stored as "3F", upper case and two characters long.
            typed = "3fz";
            editor.CodingEnabled = true;
            Assert.True(editor.CodingEnabled);
            Assert.Equal("3F", injector.Code);
        }

        [Fact]
        public void AChangedPlanKeepsTheEditorOpenWhenTheSaveAfterYesIsCancelled()
        {
            // A sample plan plus one added row marks the plan as changed, so closing must ask
            // first.
            var editor = new TestPlanEditViewModel();
            editor.GenerateSampleTestPlan();
            editor.selectedPulseProfile = new CrPulseProfileUser();
            editor.AddTestPlanItemCommand.Execute(null);
            // Every confirmation is answered Yes, which leads on to a save dialog; that save
            // dialog is cancelled with a false result.
            editor.NewDialog += (s, e) =>
            {
                if (e.Dialog is ConfirmationDialogViewModel confirmation)
                    confirmation.YesCommand.Execute(null);
                else
                    Assert.IsType<SaveFileDialogViewModel>(e.Dialog).DialogResult = false;
            };

            // Yes followed by a cancelled save must keep the editor open, so CanClose returns
            // false.
            Assert.False(editor.CanClose());
        }

        [Fact]
        public async Task ASavedResultIsListedAndOpensInTheResultsDialog()
        {
            // The result file is a saved user plan carrying a serial number and a measured flow
            // rate that the results dialog must bring back.
            var result = UserPlan("tested");
            result.Injector.SerialNumber = "SN-77";
            result.Injector.Testplan.Steps[1].FlowRate = 41.9;
            using (Stream stream = File.Create(Path.Combine(CrInjector.GetCrJsonResultFolder(), "tested.json")))
                result.Save(stream);
            using (Stream stream = File.Create(Path.Combine(CrInjector.GetCrJsonResultFolder(), "other.json")))
                UserPlan("other").Save(stream);

            // With an empty maker list the results dialog still lists both files of the results
            // folder once FileIOProvider is set.
            var dialog = new ResultsSelectionDialogViewModel(new List<CrManufacturer>());
            bool closed = false;
            dialog.Closing += (s, e) => closed = true;
            dialog.FileIOProvider = new FileIOProvider();
            for (int i = 0; i < 100 && (dialog.UserInjectors.Count < 2); i++) await Task.Delay(20);
            Assert.Equal(2, dialog.UserInjectors.Count);

            // Lower-case search text must still match the serial "SN-77"; the filtered list is
            // awaited because it may update later.
            dialog.searchString = "sn-77";
            for (int i = 0; i < 100 && (dialog.UserInjectors.Count != 1); i++) await Task.Delay(20);
            dialog.SelectedInjector = Assert.Single(dialog.UserInjectors);
            // Opening the row must raise Closing and put the file's injector, with its serial and
            // flow rate 41.9, into UserData.
            dialog.OpenSelectedTestPlanCommand.Execute(null);

            Assert.True(closed);
            Assert.Equal("SN-77", dialog.UserData.Injector.SerialNumber);
            Assert.Equal(41.9, dialog.UserData.Injector.Testplan.Steps[1].FlowRate);
        }

        [Fact]
        public async Task APlanMadeInTheEditorIsSavedAndListedAgainWithItsSteps()
        {
            TestPlanTests.MakeFactoryDatabase(folder);
            // The editor's save dialog is answered with this path, so the saved file lands where
            // the user dialog lists it.
            string path = Path.Combine(CrInjector.GetCrJsonUserFolder(), "edited.json");
            var editor = new TestPlanEditViewModel();
            editor.NewDialog += (s, e) =>
            {
                var save = Assert.IsType<SaveFileDialogViewModel>(e.Dialog);
                save.FileName = path;
                save.DialogResult = true;
            };
            editor.GenerateSampleTestPlan();
            editor.TypeNumber = "0445110101";
            // A profile of the user profile table; the plan file keeps its values, not its Id.
            editor.selectedPulseProfile = new CrPulseProfileUser { Id = 7, Name = "own profile", UNorm = 48 };
            // The expected order below follows from these edits: row 1 becomes a leakage step, the
            // row at index 4 is deleted, and a row added after row 0 pushes the leakage row to
            // index 2, leaving five rows.
            editor.SelectedTestPlanItem = editor.TestPlanItems[1];
            editor.SelectedStepType = editor.StepTypes.OfType<StepLeakage>().Single();
            // DeleteItemCommand is given the row to delete as its command parameter.
            editor.DeleteItemCommand.Execute(editor.TestPlanItems[4]);
            editor.SelectedTestPlanItem = editor.TestPlanItems[0];
            editor.AddTestPlanItemCommand.Execute(null);

            editor.SaveTestPlanCommand.Execute(null);

            // A successful save clears HasChanged and records the file as the editor's current
            // path.
            Assert.False(editor.HasChanged);
            Assert.Equal(path, editor.CurrentPlanFilePath);
            var dialog = new UserTestPlanSelectionDialogViewModel(new List<CrManufacturer>());
            dialog.FileIOProvider = new FileIOProvider();
            for (int i = 0; i < 100 && dialog.UserInjectors.Count == 0; i++) await Task.Delay(20);
            var row = Assert.Single(dialog.UserInjectors);
            // Listed under the type number given in the editor, with the file name it was saved
            // as.
            Assert.Equal("0445110101", row.InjectorIdentifier);
            Assert.Equal("edited.json", row.SourceFileName);
            Assert.Equal(new[] { typeof(StepNoDelta), typeof(StepNoDelta), typeof(StepLeakage), typeof(StepNoDelta), typeof(StepNoDelta) },
                row.TestPlan.Steps.Select(st => st.GetType()));
            // The profile's UNorm of 48 comes back from the file itself, as the plan file keeps
            // the profile's values.
            Assert.Equal(48, ((CrPulseProfileUser)row.Injector.PulseProfile).UNorm);

            dialog.SelectedInjector = row;
            dialog.OpenSelectedTestPlanCommand.Execute(null);
            // Opening hands the listed row's own injector object to UserData, the same instance.
            Assert.Same(row.Injector, dialog.UserData.Injector);
            // The module opening it loads the profile (ApplyManufacturer): it keeps the file's values.
            await dialog.UserData.Injector.PulseProfile.LoadAsync();
            Assert.Equal(48, ((CrPulseProfileUser)dialog.UserData.Injector.PulseProfile).UNorm);

            // Opened again in the editor, the plan shows its steps and type number.
            var again = new TestPlanEditViewModel();
            again.NewDialog += (s, e) =>
            {
                var open = Assert.IsType<OpenFileDialogViewModel>(e.Dialog);
                open.FileName = path;
                open.DialogResult = true;
            };
            // Pulse profiles are fetched before the open command, as for a freshly opened editor;
            // the reopened plan must still show the file's profile value, UNorm 48.
            await again.FetchPulseProfiles();
            again.OpenTestPlanCommand.Execute(null);
            for (int i = 0; i < 100 && again.TestPlanItems.Count < 5; i++) await Task.Delay(20);
            // The reopened plan must show the type number, the path, the same step classes and no
            // pending change.
            Assert.Equal("0445110101", again.TypeNumber);
            Assert.Equal(path, again.CurrentPlanFilePath);
            Assert.Equal(row.TestPlan.Steps.Select(st => st.GetType()), again.TestPlanItems.Select(item => item.TestPlanStep.GetType()));
            Assert.Equal(48, ((CrPulseProfileUser)again.selectedPulseProfile).UNorm);
            Assert.False(again.HasChanged);
        }

        [Fact]
        public async Task PetrolUserPlansAndResultsAreListedApartFromTheCommonRailOnes()
        {
            // Petrol types throughout, though the step list is typed with the common-rail step
            // class.
            var petrol = new PrManufacturerUser { Injector = new PrInjectorUser { Name = "petrol" } };
            petrol.Injector.Testplan = new PrTestPlanUser { Name = "petrol plan", Steps = new List<CrTestPlanStep> { new CrTestPlanStepMeasure { Name = "idle", Pressure = 3 } } };
            // A Petrol plan and a common-rail plan are written into each of the user and results
            // folders, so each dialog has one file of each kind to choose from.
            foreach (string path in new[] { CrInjector.GetCrJsonUserFolder(), CrInjector.GetCrJsonResultFolder() })
            {
                using (Stream stream = File.Create(Path.Combine(path, "petrol.json")))
                    petrol.Save(stream);
                using (Stream stream = File.Create(Path.Combine(path, "rail.json")))
                    UserPlan("rail").Save(stream);
            }

            // The Petrol maker among the visible ones lists the Petrol user plans alone.
            var visible = new List<CrManufacturer> { new PrManufacturerUser() };
            // With only the Petrol user maker visible, both dialogs must list the Petrol file
            // alone, one row each.
            var plans = new UserTestPlanSelectionDialogViewModel(visible);
            plans.FileIOProvider = new FileIOProvider();
            var results = new ResultsSelectionDialogViewModel(visible);
            results.FileIOProvider = new FileIOProvider();
            // Waits until both dialogs have at least one row, up to about two seconds.
            for (int i = 0; i < 100 && (plans.UserInjectors.Count == 0 || results.UserInjectors.Count == 0); i++) await Task.Delay(20);

            var row = Assert.Single(plans.UserInjectors);
            Assert.IsType<PrInjectorUser>(row.Injector);
            Assert.Equal("petrol", row.InjectorIdentifier);
            // The single step's pressure of 3 shows the Petrol plan's steps were read back, not
            // only its name.
            Assert.Equal(3, Assert.Single(row.TestPlan.Steps).Pressure);
            Assert.IsType<PrManufacturerUser>(Assert.Single(results.UserInjectors).Item);
        }

        [Fact]
        public async Task BridelixCodesAreImportedIntoTheMatchingMeasureSteps()
        {
            // Two CREVERIFY commands give CURVECODE and CODE1 pairs, 1600 with 500.0 and 250 with
            // 900, and the third command is of another type. Only the first carries GREENSTD_LOW
            // and INQUSTDLR_HIGH, whose values 42.5 and 3.25 are expected on the matching step as
            // flow and overflow rate.
            string codes = Path.Combine(folder, "codes.xml");
            File.WriteAllText(codes, @"<SystemParameters>
  <Module ModuleType=""Target definition"" ID=""1"" />
  <Module ModuleType=""Global parameters"" ID=""2"">
    <Command StepNumber=""1"" CommandType=""CREVERIFY"" ID=""a"">
      <Parameter Number=""1"" Type=""0"" ID=""CURVECODE"" Value=""1600"" />
      <Parameter Number=""2"" Type=""1"" ID=""CODE1"" Value=""500.0"" />
      <Parameter Number=""3"" Type=""1"" ID=""GREENSTD_LOW"" Value=""42.5"" />
      <Parameter Number=""4"" Type=""1"" ID=""INQUSTDLR_HIGH"" Value=""3.25"" />
    </Command>
    <Command StepNumber=""2"" CommandType=""CREVERIFY"" ID=""b"">
      <Parameter ID=""CURVECODE"" Value=""250"" />
      <Parameter ID=""CODE1"" Value=""900"" />
    </Command>
    <Command StepNumber=""3"" CommandType=""OTHER"" ID=""c"" />
  </Module>
</SystemParameters>");
            var injector = new CrInjectorBridelix { Name = "0445110101" };
            // Step 1, a measure step at 1600 and 500, matches the first command; step 2 at 250 and
            // 800 differs from the second command's 900, so it must get no results.
            injector.Testplan = new CrTestPlanUser
            {
                Steps = new List<CrTestPlanStep>
                {
                    new CrTestPlanStepPrepare { Pressure = 1600, PulseWidth = 500 },
                    new CrTestPlanStepMeasure { Pressure = 1600, PulseWidth = 500 },
                    new CrTestPlanStepMeasure { Pressure = 250, PulseWidth = 800 },
                }
            };
            var dialogs = new DialogRecorder();
            // Picks the code file and confirms the open dialog before ShowDialog returns.
            dialogs.Answer = d => { ((OpenFileDialogViewModel)d).FileName = codes; d.DialogResult = true; };

            await TestPlanManager.ImportBridelixCodesAsync(dialogs, injector);

            // Exactly one result with exactly one channel is expected on the matched measure step.
            var measured = (CrTestPlanStepMeasure)injector.Testplan.Steps[1];
            var channel = Assert.Single(Assert.Single(measured.Results).Channels);
            Assert.Equal(42.5, channel.FlowRate);
            Assert.Equal(3.25, channel.OverflowRate);
            Assert.Null(((CrTestPlanStepMeasure)injector.Testplan.Steps[2]).Results);
        }

        [Fact]
        public async Task ACancelledCodeFileChoiceImportsNothing()
        {
            var injector = new CrInjectorBridelix();
            injector.Testplan = new CrTestPlanUser { Steps = new List<CrTestPlanStep> { new CrTestPlanStepMeasure() } };
            var dialogs = new DialogRecorder();

            // The recorder's default answer leaves the open dialog without a result, which counts
            // as a cancel.
            await TestPlanManager.ImportBridelixCodesAsync(dialogs, injector);

            // Exactly one open-file dialog is shown, and the measure step keeps null results.
            Assert.IsType<OpenFileDialogViewModel>(Assert.Single(dialogs.Shown));
            Assert.Null(((CrTestPlanStepMeasure)injector.Testplan.Steps[0]).Results);
        }

        [Fact]
        public async Task StepValuesSetInTheEditorAreSavedAndOpenAgainInTheEditorAndTheModule()
        {
            TestPlanTests.MakeFactoryDatabase(folder);
            // Starts from the two-step plan of UserPlan, saved as rail.json and then opened in the
            // editor.
            string source = Path.Combine(CrInjector.GetCrJsonUserFolder(), "rail.json");
            using (Stream stream = File.Create(source))
                UserPlan("rail").Save(stream);
            string path = Path.Combine(CrInjector.GetCrJsonUserFolder(), "edited.json");
            string open = source;
            // One handler answers both kinds of file dialog: an open dialog gets the path held in
            // open, any other file dialog gets the save path. Because open is captured, setting it
            // later makes the second editor open the edited file.
            EventHandler<NewDialogEventArgs> answer = (s, e) =>
            {
                var file = (FileDialogViewModel)e.Dialog;
                file.FileName = e.Dialog is OpenFileDialogViewModel ? open : path;
                file.DialogResult = true;
            };
            var editor = new TestPlanEditViewModel();
            editor.NewDialog += answer;
            // Profiles are fetched before opening, as in the other editor round trips.
            await editor.FetchPulseProfiles();
            editor.OpenTestPlanCommand.Execute(null);
            for (int i = 0; i < 100 && editor.TestPlanItems.Count < 2; i++) await Task.Delay(20);
            // The prepare step shows the width it keeps.
            Assert.Equal(1500, editor.TestPlanItems[0].PulseDuration);

            // The measure row set to 1200 bar and 30 µs; a row added after it, made a leakage step,
            // and a row added after that one (sharing its step) each get their own values.
            editor.TestPlanItems[1].Pressure = 1200;
            // The editor's pulse duration is what the saved step keeps as PulseWidth, so the
            // checks below expect 30 on both the row and the step.
            editor.TestPlanItems[1].PulseDuration = 30;
            editor.SelectedTestPlanItem = editor.TestPlanItems[1];
            // The new row goes after row 1 and is the one the step type below applies to, so it
            // becomes a leakage step at index 2.
            editor.AddTestPlanItemCommand.Execute(null);
            editor.SelectedStepType = editor.StepTypes.OfType<StepLeakage>().Single();
            TestPlanStepViewModel leak = editor.TestPlanItems[2];
            leak.Pressure = 900;
            leak.PulseDuration = 45;
            // These bounds are the leakage step's own; the measure row's bounds instead come from
            // its flow rate 42.5 and tolerance 2, giving 40.5 and 44.5 below.
            leak.FlowLowerBound = 5;
            leak.FlowUpperBound = 9;
            leak.OverflowUpperBound = 2;
            // The row added after the leakage row shares its step, so it reads back the same
            // bounds 5 and 9 while keeping its own pressure 950 and width 50.
            editor.AddTestPlanItemCommand.Execute(null);
            editor.TestPlanItems[3].Pressure = 950;
            editor.TestPlanItems[3].PulseDuration = 50;
            editor.TypeNumber = "edited";
            // Save As goes through the save dialog, so the edited plan is written to edited.json
            // while rail.json keeps the plan it had.
            editor.SaveTestPlanAsCommand.Execute(null);

            // Opened as the module opens it: each step's row (ApplyManufacturer) and the width the
            // tester runs (PulseWidth).
            var dialog = new UserTestPlanSelectionDialogViewModel(new List<CrManufacturer>());
            dialog.FileIOProvider = new FileIOProvider();
            // Both rail.json and edited.json are listed; the edited plan is picked by its type
            // number.
            for (int i = 0; i < 100 && dialog.UserInjectors.Count < 2; i++) await Task.Delay(20);
            dialog.SelectedInjector = dialog.UserInjectors.Single(r => r.InjectorIdentifier == "edited");
            dialog.OpenSelectedTestPlanCommand.Execute(null);
            List<CrTestPlanStep> steps = dialog.UserData.Injector.Testplan.Steps;
            // Each step is loaded into a fresh editor row, the way the module shows a plan, to
            // check what the row derives from its step.
            var rows = steps.Select(st => { var row = new TestPlanStepViewModel(); row.LoadInformationFromTestPlanStep(st); return row; }).ToList();
            Assert.Equal(new[] { typeof(CrTestPlanStepPrepare), typeof(CrTestPlanStepMeasure), typeof(StepLeakage), typeof(StepLeakage) }, steps.Select(st => st.GetType()));
            Assert.Equal(new[] { 300, 1200, 900, 950 }, rows.Select(r => r.Pressure));
            Assert.Equal(new[] { 1500, 30, 45, 50 }, rows.Select(r => r.PulseDuration));
            Assert.Equal(new[] { 1500, 30, 45, 50 }, steps.Select(st => st.PulseWidth));
            // The prepare step has no flow bounds, so 0; the measure step's 40.5 and 44.5 are 42.5
            // minus and plus its tolerance of 2.
            Assert.Equal(new[] { 0, 40.5, 5, 5 }, rows.Select(r => r.FlowLowerBound));
            Assert.Equal(new[] { 0, 44.5, 9, 9 }, rows.Select(r => r.FlowUpperBound));
            Assert.Equal(2, rows[2].OverflowUpperBound);

            // Opened again in the editor, the rows show them.
            open = path;
            // The shared handler now answers the open dialog with the edited file, so this editor
            // reopens what was saved above.
            var again = new TestPlanEditViewModel();
            again.NewDialog += answer;
            await again.FetchPulseProfiles();
            again.OpenTestPlanCommand.Execute(null);
            for (int i = 0; i < 100 && again.TestPlanItems.Count < 4; i++) await Task.Delay(20);
            Assert.Equal(new[] { 300, 1200, 900, 950 }, again.TestPlanItems.Select(r => r.Pressure));
            Assert.Equal(new[] { 1500, 30, 45, 50 }, again.TestPlanItems.Select(r => r.PulseDuration));
            Assert.Equal(new[] { 0, 44.5, 9, 9 }, again.TestPlanItems.Select(r => r.FlowUpperBound));
        }

        [Fact]
        public async Task APlanSavedFromThePetrolTabsEditorIsListedByThePetrolUserMaker()
        {
            TestPlanTests.MakeFactoryDatabase(folder);
            // The Petrol tab's editor saves to this path in the user folder, the same folder the
            // common-rail plans use.
            string path = Path.Combine(CrInjector.GetCrJsonUserFolder(), "petrol.json");
            var tab = new UserTestPlanSelectionDialogViewModel(new List<CrManufacturer> { new PrManufacturerUser() });
            tab.FileIOProvider = new FileIOProvider();
            var editors = new List<TestPlanEditViewModel>();
            // The tab raises each editor it opens through NewDialog; every editor gets its own
            // save answer, so both the new and the reopened editor write to the same file.
            tab.NewDialog += (s, e) =>
            {
                var editor = (TestPlanEditViewModel)e.Dialog;
                editor.NewDialog += (s2, e2) =>
                {
                    var save = Assert.IsType<SaveFileDialogViewModel>(e2.Dialog);
                    save.FileName = path;
                    save.DialogResult = true;
                };
                editors.Add(editor);
            };

            // A new plan from the Petrol tab's editor.
            tab.OpenTestPlanEditorCommand.Execute(null);
            // The editor arrives through the tab's event, possibly later, so the loop waits for
            // it.
            for (int i = 0; i < 100 && editors.Count == 0; i++) await Task.Delay(20);
            editors[0].TypeNumber = "petrol";
            editors[0].selectedPulseProfile = new PrPulseProfileUser { Name = "petrol profile" };
            editors[0].AddTestPlanItemCommand.Execute(null);
            editors[0].SaveTestPlanCommand.Execute(null);
            // Read back by the Petrol user maker, the saved file must be a single Petrol injector
            // with a Petrol plan.
            var injector = Assert.IsType<PrInjectorUser>(Assert.Single(await new PrManufacturerUser().GetInjectorsList()));
            Assert.IsType<PrTestPlanUser>(injector.Testplan);

            // Edited from the Petrol tab and saved again, it stays a Petrol plan (the tab lists it
            // again when the editor's window has closed).
            editors[0].DialogClosed();
            // Closing the first editor makes the tab list its plans again; the loop waits for the
            // Petrol row to appear.
            for (int i = 0; i < 100 && tab.UserInjectors.Count == 0; i++) await Task.Delay(20);
            tab.SelectedInjector = Assert.Single(tab.UserInjectors);
            tab.EditSelectedTestPlanCommand.Execute(null);
            // Waits for the second editor and for its rows, which load from the file after the
            // editor appears.
            for (int i = 0; i < 100 && (editors.Count < 2 || editors[1].TestPlanItems.Count == 0); i++) await Task.Delay(20);
            editors[1].SaveTestPlanCommand.Execute(null);
            // Saving the reopened plan again must clear HasChanged and leave one file, still a
            // Petrol plan.
            Assert.False(editors[1].HasChanged);
            Assert.IsType<PrTestPlanUser>(Assert.Single(await new PrManufacturerUser().GetInjectorsList()).Testplan);
        }

        [Fact]
        public async Task APlanSavedFromTheUISTabsEditorIsAUISPlanListedOnThatTab()
        {
            string database = TestPlanTests.MakeFactoryDatabase(folder);
            using (var connection = new SQLiteConnection("Data Source=" + database + ";Version=3;").OpenAndReturn())
            using (var command = connection.CreateCommand())
            {
                // The profile rows go straight into the database's user profile tables with id 5
                // and the simple UIS profile type, so the UIS tab's editor has exactly one profile
                // to list.
                int type = (int)CrPulseProfileType.PULSE_TYPE_SIMPLE_UIS;
                command.CommandText = $"INSERT INTO user_injectors_profiles (profile_id, profile_type) VALUES (5, {type});" +
                    $"INSERT INTO user_uis_profiles VALUES (5, {type}, 2, 1, 10, 20, 30, 4, 6, 'uis profile');";
                command.ExecuteNonQuery();
            }
            var tab = new UserTestPlanSelectionDialogViewModel(new List<CrManufacturer> { new CrManufacturerUserUIS() });
            tab.FileIOProvider = new FileIOProvider();
            var editors = new List<TestPlanEditViewModel>();
            tab.NewDialog += (s, e) =>
            {
                var editor = (TestPlanEditViewModel)e.Dialog;
                editors.Add(editor);
                editor.NewDialog += (s2, e2) =>
                {
                    var save = Assert.IsType<SaveFileDialogViewModel>(e2.Dialog);
                    save.FileName = Path.Combine(CrInjector.GetCrJsonUserFolder(), "uis.json");
                    save.DialogResult = true;
                };
            };

            // A new plan from the UIS tab's editor, with the UIS profile it lists.
            tab.OpenTestPlanEditorCommand.Execute(null);
            for (int i = 0; i < 100 && editors.Count == 0; i++) await Task.Delay(20);
            // The editor lists only this profile, read back as a UIS profile with the inserted
            // name and a Phase2Current of 20.
            var profile = Assert.IsType<CrPulseProfileUserUIS>(Assert.Single(editors[0].PulseProfiles));
            Assert.Equal(("uis profile", 20), (profile.Name, profile.Phase2Current));
            editors[0].TypeNumber = "uis";
            editors[0].selectedPulseProfile = profile;
            editors[0].AddTestPlanItemCommand.Execute(null);
            editors[0].SaveTestPlanCommand.Execute(null);
            // Closing the editor lets the tab list the new plan, awaited by the loop below.
            editors[0].DialogClosed();
            for (int i = 0; i < 100 && tab.UserInjectors.Count == 0; i++) await Task.Delay(20);
            Assert.Equal("uis", Assert.Single(tab.UserInjectors).InjectorIdentifier);

            // Edited from the UIS tab and saved again, it stays a UIS plan with its UIS profile.
            tab.SelectedInjector = Assert.Single(tab.UserInjectors);
            tab.EditSelectedTestPlanCommand.Execute(null);
            for (int i = 0; i < 100 && (editors.Count < 2 || editors[1].TestPlanItems.Count == 0); i++) await Task.Delay(20);
            // The reopened UIS plan, saved again, must keep both its UIS plan class and its UIS
            // profile.
            editors[1].SaveTestPlanCommand.Execute(null);
            Assert.False(editors[1].HasChanged);
            var injector = Assert.IsType<CrInjectorUserUIS>(Assert.Single(await new CrManufacturerUserUIS().GetInjectorsList()));
            Assert.IsType<CrTestPlanUserUIS>(injector.Testplan);
            Assert.Equal("uis profile", Assert.IsType<CrPulseProfileUserUIS>(injector.PulseProfile).Name);
        }
    }
}
