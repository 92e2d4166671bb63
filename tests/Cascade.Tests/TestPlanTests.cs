using System;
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
    [Collection("User folders")]
    public class TestPlanTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cascade-tp-" + Guid.NewGuid().ToString("N"));
        private readonly string oldProfile = Environment.GetEnvironmentVariable("USERPROFILE");

        public TestPlanTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("USERPROFILE", oldProfile);
        }

        /// <summary>
        /// A factory database made from the shipped schema, holding two Siemens and two Fenberen
        /// injectors, a Fenberen plan of three sweep steps, one Siemens piezo profile, injectors
        /// of the Bosch (both series), HEUI, iArt and Bridelix makers, and a plan of two steps for
        /// Bosch (both series) and Bridelix C2I, and the Siemens plans' settings.
        /// </summary>
        internal static string MakeFactoryDatabase(string folder)
        {
            string path = Path.Combine(folder, "factory.db");
            gXDatabaseConnection.CreateDatabase(path);
            using (var connection = new SQLiteConnection("Data Source=" + path + ";Version=3;").OpenAndReturn())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = @"
INSERT INTO Injectors (ID, Branch, Deleted, Date, Name, TBody, PartNumber, Code) VALUES
 (1, 'Siemens', '0', '2020-01-02', 'A2C59511606', 1.5, '5WS40000', 'X1'),
 (2, 'Siemens', '1', '2020-01-02', 'old', 1.5, '5WS40001', 'X2'),
 (3, 'Siemens', '0', '2021-03-04', 'A2C59513484', 1.5, '5WS40156', '');
INSERT INTO t_universal_serie_170ky VALUES (10, '2019-05-06', 'V1', '0445110101', 4711, 3), (11, '2019-05-07', 'V2', '0445110102', 4712, 3);
INSERT INTO t_universal_testplan VALUES (10, 'SWEEP-A');
INSERT INTO rTestSection VALUES (1, 'SWEEP-A', '10'), (2, 'OTHER', '10');
INSERT INTO rSweepStep (SectionId, SweepStepIndex, NozzleId, RepetitionCount, InjectorCount, SignalType, C1InMicroSeconds, C4InMicroSeconds) VALUES
 (1, 1, 1, 0, 2, 'BMEU', 0, 0), (1, 2, 1, 3, 0, 'PLS', 250, 0), (1, 3, 2, 1, 1, 'PLS', 0, 180), (2, 9, 9, 1, 1, 'PLS', 0, 0);
INSERT INTO siemens_injectors_piezo_profiles (name, PulseProfileType, profile_id, u_piezo, t_charge_piezo) VALUES ('VDO piezo', 7, 3, 148.5, 120);
INSERT INTO InjectorsBoschNew (Name, SerialNumber, SerialNumberLength, CodeType) VALUES ('A', 'BN-1', 10, 39), ('B', 'BN-2', 14, 0);
INSERT INTO TestPlanInjector0 VALUES (2);
INSERT INTO ISAInjector0 VALUES (3, 68, 7, 0, ' 4711 ', 1, 0.5, 'A', '2020-05-06', 'piezo'), (4, 1, 0, 9, '4712', 0, 0.25, 'B', '2020-05-07', 'solenoid');
INSERT INTO InjectorTests VALUES (4711, 1, '2020-05-06'), (4712, 1, '2020-05-07');
INSERT INTO TestPlan1 VALUES (1, 'Prepare', 'Prepare', 1, 2), (2, 'HV', 'High voltage', 1, 1);
INSERT INTO TestPlansBoschNew VALUES (0, 7);
INSERT INTO TestStepsBoschNew (EventIndex, EventID, Application) VALUES (2, 1, 1), (1, 5, 0);
INSERT INTO Applications VALUES (1, 'cal.hex');
INSERT INTO IQResults VALUES (5, '12', '3');
INSERT INTO ProgSchritt (Programm, Optionen, Nr, Typ, VK, Sol, Sollwert, Steuerzeit) VALUES
 ('12', '3', 1, 'F_DURCHFL', '', 800, 10, 5), ('12', '3', 2, 'P', '1', 0, 0, 0), ('13', '3', 1, 'P', '', 0, 0, 0);
INSERT INTO TestPlanSettings VALUES ('');
INSERT INTO t_1_0_injector_master VALUES ('2018-01-02', 'ZX-1', 'M1', 17, 2);
INSERT INTO Serie (KMID, KMID_Manufacturer, Code) VALUES (21, 0, 'IA1'), (22, 5, 'IA2');
INSERT INTO CrInjectorBridelixOthers VALUES (5, 'Q5', 'R5', 'C4i');";
                command.ExecuteNonQuery();
            }
            gXDatabaseConnection.GetInstance().sqlitePath = path;
            return path;
        }

        [Fact]
        public async Task MakersListTheirFactoryInjectors()
        {
            MakeFactoryDatabase(folder);
            var siemens = await new CrManufacturerSiemens().GetInjectorsList();
            var fenberen = await new CrManufacturerFenberen().GetInjectorsList();

            // Deleted Siemens rows are left out; an empty code is shown as "-".
            Assert.Equal(new[] { "5WS40000", "5WS40156" }, siemens.Select(i => i.PartNumber));
            Assert.Equal("-", ((CrInjectorSiemens)siemens[1]).Code);
            Assert.Equal(new[] { 4711u, 4712u }, fenberen.Cast<CrInjectorFenberen>().Select(i => i.ProgrammingCheckSum));
        }

        [Fact]
        public async Task EachMakerListsTheRowsOfItsOwnTables()
        {
            MakeFactoryDatabase(folder);

            // Siemens rows in Injectors are not read as new-series Bosch injectors; a serial number
            // of 14 or more makes a HEUI injector, code type 39 an IntV one.
            var boschNew = (await new CrManufacturerBoschNew().GetInjectorsList()).Cast<CrInjectorBoschNew>().ToList();
            Assert.Equal(new[] { "BN-1", "BN-2" }, boschNew.Select(i => i.SerialNumber));
            Assert.Equal(InjectorType.IntVBoschNew, boschNew[0].TypeC);
            Assert.IsType<CrInjectorHEUIBoschNew>(boschNew[1]);
            // The Bosch tables carry the maker's Id; status 68 (the stand-in's value) is a piezo
            // injector, corrected by its own column.
            var bosch = (await new CrManufacturerBosch().GetInjectorsList()).Cast<CrInjector>().ToList();
            Assert.Equal(new[] { typeof(CrInjectorBosch), typeof(CrInjectorBoschSolenoid) }, bosch.Select(i => i.GetType()));
            Assert.Equal(new[] { 7, 9 }, bosch.Select(i => i.Parameters.Correction));
            // Type ID 4 is more than the test table's columns; the tests are still found.
            Assert.Single(await bosch[1].GetTestplansList());
            // iArt lists only the series of its own maker.
            Assert.Equal("IA1", Assert.IsType<CrInjectoriArt>(Assert.Single(await new CrManufactureriArt().GetInjectorsList())).Code);
            Assert.Equal("ZX-1", Assert.IsType<CrInjectorHEUI>(Assert.Single(await new CrManufacturerHEUI().GetInjectorsList())).ManufacturerPartNumber);
            Assert.Equal("Others", Assert.IsType<CrInjectorBridelix>(Assert.Single(await new CrManufacturerBridelix().GetInjectorsList())).Q_Category);
        }

        [Fact]
        public async Task PlanChosenInTheSelectionDialogReachesTheModuleWithItsSteps()
        {
            string database = MakeFactoryDatabase(folder);
            // The makers F8 lists, each with its plans listed first (the Bosch DCI2 maker's query is
            // string-table text, so it is left out).
            var makers = new System.Collections.Generic.List<CrManufacturer> { new CrManufacturerBosch(), new CrManufacturerBoschNew(), new CrManufacturerBridelix(), new CrManufacturerSiemens(), new CrManufacturerFenberen(), new CrManufacturerHEUI(), new CrManufactureriArt() };
            foreach (var maker in makers)
                await maker.GetInjectorsList();
            var dialog = new TestPlanSelectionDialogViewModel(new LastSearchObject(), makers);
            // As the dialog window does: a close request closes it and raises Closed, which the
            // module handles by applying the chosen maker (ApplyManufacturer).
            dialog.CloseRequested += (s, e) => dialog.DialogClosed();
            // ApplyManufacturer loads the injector the maker holds at that moment.
            var applied = new TaskCompletionSource<CrInjector>();
            dialog.Closed += (s, e) => applied.TrySetResult((((TestPlanSelectionBaseDialogViewModel)s).SelectedTestPlan as CrManufacturer)?.SelectedInjector);
            var factory = dialog.FactoryTestplansViewModel;
            Assert.Equal(7, factory.Manufacturers.Count);

            // Fenberen keeps its number as the maker's part number; no maker is chosen.
            factory.SearchString = "110101";
            factory.SelectedInjector = (CrInjector)Assert.Single(factory.FactoryInjectors.VisibleList);
            // The list's selection checks the injector, which enables Open.
            factory.CheckInjectorCommand.Execute(null);
            Assert.True(factory.LoadButtonEnabled);
            factory.OpenSelectedFactoryTestPlanCommand.Execute(null);

            var chosen = Assert.IsType<CrInjectorFenberen>(await applied.Task);
            Assert.Equal("SWEEP-A", chosen.Testplan.Name);
            Assert.Equal(TestplanRepository.GeneralSteps().Count + 3, chosen.Testplan.Steps.Count);
            Assert.Equal("110101", dialog.LastSearch.SearchString);

            // Each other maker's chosen plan opens as the dialog opens it, with the steps of its own
            // tables: Bosch's (in their column's order) and the new series' alone, Bridelix C2I's
            // and Siemens' after the steps every plan starts with. The C2I injector is made as its
            // maker lists it (a listing that also reads the program's Bridelix target folders).
            int common = (await new CrTestPlanSiemens().GetTestPlanSteps()).Count;
            var c2i = new CrInjectorBridelix { Q_IQA = 5, Q_Category = "Bridelix", Q_TestStand = "Bridelix" };
            var cases = new (CrManufacturer Maker, ICrInjector Injector, int Steps)[]
            {
                (makers[0], makers[0].TestPlans[0], 2), (makers[1], makers[1].TestPlans[0], 2), (makers[2], c2i, common + 2), (makers[3], makers[3].TestPlans[0], common)
            };
            foreach (var c in cases)
            {
                await c.Maker.OpenTestPlan((CrInjector)c.Injector);
                Assert.Equal(c.Steps, c.Maker.SelectedInjector.Testplan.Steps.Count);
            }
            Assert.Equal(new[] { "HV", "Prepare" }, makers[0].SelectedInjector.Testplan.Steps.Select(s => s.Name));
            Assert.Equal("cal.hex", makers[1].SelectedInjector.Testplan.Steps[1].Application.FileName);
            // A C2I program named in letters opens its steps too.
            using (var connection = new SQLiteConnection("Data Source=" + database + ";Version=3;").OpenAndReturn())
                new SQLiteCommand("INSERT INTO ProgSchritt (Programm, Optionen, Nr, Typ, VK) VALUES ('P12', '3', 1, 'P', '')", connection).ExecuteNonQuery();
            Assert.Equal(common + 1, (await new CrTestPlanBridelixC2I { TestName = "P12", TestOptions = "3" }.GetTestPlanSteps()).Count);
        }

        private static async Task<FactoryTestPlanSelectionDialogViewModel> MakeDialog()
        {
            var siemens = new CrManufacturerSiemens();
            var fenberen = new CrManufacturerFenberen();
            var bosch = new CrManufacturerBosch();
            await siemens.GetInjectorsList();
            await fenberen.GetInjectorsList();
            // A maker whose plans were never listed has none to show and is left out.
            return new FactoryTestPlanSelectionDialogViewModel(new System.Collections.Generic.List<CrManufacturer> { siemens, fenberen, bosch }, null);
        }

        [Fact]
        public async Task SelectionDialogFiltersMakersSearchesAndPagesPlans()
        {
            MakeFactoryDatabase(folder);
            var dialog = await MakeDialog();
            Assert.Equal(2, dialog.Manufacturers.Count);

            // Maker buttons show only that maker's group.
            dialog.setazpi(null);
            Assert.IsType<CrManufacturerFenberen>(Assert.Single(dialog.Codes));
            dialog.setdelphi(null);
            Assert.Empty(dialog.Codes);

            // Choosing a maker lists its plans; the search keeps those that match, any case.
            dialog.Manufacturer = dialog.Manufacturers[0];
            Assert.Equal(2, dialog.FactoryInjectors.TotalCount);
            dialog.SearchString = "5ws40156";
            Assert.Equal("5WS40156", Assert.Single(dialog.FactoryInjectors.VisibleList).PartNumber);

            // With no maker chosen the search runs over every maker.
            dialog.Manufacturer = null;
            dialog.SearchString = "";
            Assert.Equal(4, dialog.FactoryInjectors.TotalCount);
            dialog.nextpage(null);
            Assert.Equal(1, dialog.FactoryInjectors.VisiblePage);
        }

        [Fact]
        public async Task F8DialogOpensWithItsMakersPlansAndFindsRowsByTheirNumbers()
        {
            MakeFactoryDatabase(folder);
            var makers = new System.Collections.Generic.List<CrManufacturer> { new CrManufacturerBosch(), new CrManufacturerBoschNew(), new CrManufacturerBridelix(), new CrManufacturerSiemens() };
            foreach (var maker in makers)
                await maker.GetInjectorsList();
            // The last search holds the Bosch maker of the dialog F8 opened before.
            var dialog = new TestPlanSelectionDialogViewModel(new LastSearchObject { Manufacturer = new CrManufacturerBosch(), SearchString = "" }, makers);
            var factory = dialog.FactoryTestplansViewModel;

            Assert.Same(makers[0], factory.Manufacturer);
            Assert.Equal(makers[0].TestPlans, factory.FactoryInjectors.VisibleList);
            factory.SearchString = "4711";
            Assert.Equal(" 4711 ", Assert.IsType<CrInjectorBosch>(Assert.Single(factory.FactoryInjectors.VisibleList)).BarCode);
            factory.Manufacturer = null;
            factory.SearchString = "bn-2";
            Assert.Same(makers[1].TestPlans[1], Assert.Single(factory.FactoryInjectors.VisibleList));
            factory.SearchString = "99999";
            Assert.Empty(factory.FactoryInjectors.VisibleList);
            // A maker button picks from all makers, not from the last button's pick.
            factory.setbosch(null);
            factory.setboschnew(null);
            Assert.Same(makers[1], Assert.Single(factory.Codes));
        }

        [Fact]
        public async Task ReferenceInjectorSearchFiltersByBatchYearWeekAndLot()
        {
            MakeFactoryDatabase(folder);
            var dialog = await MakeDialog();
            var all = (await new CrManufacturerSiemens().GetInjectorsList()).Concat(await new CrManufacturerFenberen().GetInjectorsList()).ToList();
            all[0].Year = 2019; all[0].Week = 7; all[0].Lot = "L1"; all[0].ChipType = ChipFamily.B; all[0].Mc = McVersion.Mc2;
            all[1].Year = 2019; all[1].Week = 8; all[1].Lot = "L1"; all[1].ChipType = ChipFamily.B; all[1].Mc = McVersion.Mc1;
            all[2].Year = 2024; all[2].Week = 7; all[2].Lot = "L1";
            dialog.ReferenceInjectors = all;

            dialog.InjectorRelatedYear.Text = "9";
            dialog.MakeUserTarget(dialog);
            Assert.Equal(2, dialog.FilteredInjectors.Count);
            dialog.InjectorRelatedWeek.Text = "07";
            dialog.MakeUserTarget(dialog);
            Assert.Same(all[0], Assert.Single(dialog.FilteredInjectors));
            dialog.InjectorRelatedWeek.Text = "";
            dialog.InjectorRelatedBatch.Text = "B2";
            dialog.MakeUserTarget(dialog);
            Assert.Same(all[0], Assert.Single(dialog.FilteredInjectors));
            dialog.InjectorRelatedBatch.Text = "";
            dialog.InjectorRelatedObjectType.Text = "L2";
            dialog.MakeUserTarget(dialog);
            Assert.Empty(dialog.FilteredInjectors);
        }

        [Fact]
        public async Task CheckingAnInjectorLoadsItsPlansAndEnablesOpening()
        {
            MakeFactoryDatabase(folder);
            var dialog = await MakeDialog();
            dialog.Manufacturer = dialog.Manufacturers.Single(m => m is CrManufacturerFenberen);
            dialog.SelectedInjector = (CrInjector)dialog.FactoryInjectors.VisibleList.First();
            Assert.False(dialog.LoadButtonEnabled);

            // Reloading the plans keeps the selection, and the screen is told of it again.
            CrInjector shown = null;
            dialog.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(dialog.SelectedInjector)) shown = dialog.SelectedInjector; };
            await dialog.ReloadFactoryTestplans();
            Assert.Same(dialog.SelectedInjector, shown);

            dialog.CheckInjectorCommand.Execute(null);

            Assert.True(dialog.LoadButtonEnabled);
            Assert.Equal("SWEEP-A", dialog.SelectedInjector.Testplan.Name);

            // Another injector clears the coding options, and the screen is told of each.
            var notified = new System.Collections.Generic.List<string>();
            dialog.PropertyChanged += (s, e) => notified.Add(e.PropertyName);
            dialog.SelectedInjector = null;
            Assert.Empty(new[] { nameof(dialog.EnabledShortPlan), nameof(dialog.CodeWithUserTargetButtonEnabled),
                nameof(dialog.CodeWithFactoryTargetButtonEnabled), nameof(dialog.MakeUserTargetButtonEnabled) }.Except(notified));
        }

        [Fact]
        public async Task OpeningAPlanLoadsItsStepsAndPulseProfiles()
        {
            MakeFactoryDatabase(folder);
            var maker = new CrManufacturerFenberen();
            var injector = (CrInjectorFenberen)(await maker.GetInjectorsList()).First();
            injector.PulseProfile = new CrPulseProfileSiemensPiezo { Id = 3 };

            await maker.OpenTestPlan(injector);

            Assert.Same(injector, maker.SelectedInjector);
            Assert.Equal(148.5, ((CrPulseProfileSiemensPiezo)injector.PulseProfile).UPiezo);
            var sweep = injector.Testplan.Steps.Skip(TestplanRepository.GeneralSteps().Count).ToList();
            // Only the steps of the plan's own section; counts below 1 are raised to 1.
            Assert.Equal(new[] { 1, 2, 3 }, sweep.Select(s => s.Id));
            Assert.Equal(new[] { 1, 3, 1 }, sweep.Select(s => s.RepetitionCount));
            Assert.Equal(new[] { 2, 1, 1 }, sweep.Select(s => s.InjectorCount));
            Assert.IsType<CrTestPlanStepFenberen>(sweep[1]);
            Assert.IsNotType<CrTestPlanStepFenberen>(sweep[0]);
            // The step with a C4 time drives its own piezo profile with that activation time.
            Assert.Equal(180, Assert.IsType<CrPulseProfileSiemensPiezo>(sweep[2].PulseProfile).ActivationTime);
        }

        [Fact]
        public async Task APlanWithAMissingProfileIsReportedNotLoaded()
        {
            MakeFactoryDatabase(folder);
            var maker = new CrManufacturerFenberen();
            var injector = (CrInjectorFenberen)(await maker.GetInjectorsList()).First();
            injector.PulseProfile = new CrPulseProfileSiemensPiezo { Id = 8 };

            var error = await Assert.ThrowsAsync<InvalidDataException>(() => maker.OpenTestPlan(injector));
            Assert.Contains("8", error.Message);
            Assert.Null(maker.SelectedInjector);
            Assert.Null(injector.Testplan);
        }

        [Fact]
        public async Task CorrectionEnteredInTheDialogIsSavedAndReadBack()
        {
            // A fresh install: the corrections database under the user's profile folder does not
            // exist yet, and the first use makes it from the shipped schema.
            Environment.SetEnvironmentVariable("USERPROFILE", folder);

            var step = new CrTestPlanStepMeasure();
            uint linked = 0;
            step.UpdateCorrectionReference += (s, e) => linked = ((CorrectionArgs)e).Correction_id;
            step.CreateCorrectionObject(null);
            var dialog = new CorrectionDialogViewModel { CorrectionsTarget = step, CorrectionsObject = step.CorrectionsObject };
            Assert.Equal(2, dialog.AvailableCorrections.Count);
            dialog.AddCommand.Execute(null);
            dialog.CorrectionsList[0].Value = 1.25;
            // Entering a value keeps the row; only its delete command removes it.
            Assert.Single(dialog.CorrectionsList);
            var saved = new TaskCompletionSource<bool>();
            dialog.CloseRequested += (s, e) => saved.TrySetResult(true);
            dialog.SaveCommand.Execute(null);
            await saved.Task;
            Assert.NotEqual(0u, linked);

            var loaded = new CrTestPlanStepMeasure();
            await loaded.LoadCorrectionObject(linked);
            var correction = Assert.Single(loaded.CorrectionsObject.Corrections);
            Assert.IsType<CorrectionQuantityFactor>(correction);
            Assert.Equal(1.25, correction.Value);

            // A set saved again replaces its rows instead of adding to them.
            loaded.CorrectionsObject.Corrections[0].Value = 2.5;
            await loaded.CorrectionsObject.SaveCorrectionsToDB(loaded);
            var again = new CrTestPlanStepMeasure();
            await again.LoadCorrectionObject(linked);
            Assert.Equal(2.5, Assert.Single(again.CorrectionsObject.Corrections).Value);
        }
    }
}
