using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.BridelixUIS;
using Xunit;

namespace Cascade.Tests
{
    /// <summary>
    /// One plan of each maker family loads its steps (and profiles) from a factory database made
    /// from the shipped schema. The factory database path is process-wide.
    /// </summary>
    [Collection("User folders")]
    public class FamilyTests
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cascade-family-" + Guid.NewGuid().ToString("N"));

        private void MakeFactoryDatabase(string rows)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "factory.db");
            gXDatabaseConnection.CreateDatabase(path);
            using (var connection = new SQLiteConnection("Data Source=" + path + ";Version=3;").OpenAndReturn())
            using (var command = new SQLiteCommand(rows, connection))
                command.ExecuteNonQuery();
            gXDatabaseConnection.GetInstance().sqlitePath = path;
        }

        [Fact]
        public async Task ValderiaRSPlanLoadsItsSweepStepsInNozzleOrder()
        {
            MakeFactoryDatabase(@"
INSERT INTO rTestSection VALUES (1, 'RS-1', '7'), (2, 'RS-1', '8');
INSERT INTO rNozzle VALUES ('7', 2, 1), ('7', 1, 0);
INSERT INTO rCoding VALUES ('7', 1);
INSERT INTO rSweepStep (SectionId, SweepStepIndex, NozzleId, SprayCode, PulseSectionDescription, PulseWidthMicroSeconds,
 QuantityInMilliGrams, CalibratedPulseWidthMicroSeconds) VALUES
 (1, 2, 5, 'A1', 'Main', 400, 250, 0), (1, 1, 5, 'B2', 'Second', 300, 100, 320), (1, 3, 5, '###', 'Main', 1, 1, 0),
 (2, 4, 6, 'C3', 'Main', 0, 0, 0);");
            var plan = new CrTestPlanValderiaRS { Name = "RS-1", Id = 7 };

            var steps = (await plan.GetTestPlanSteps()).Skip(TestplanRepository.GeneralSteps().Count).ToList();

            // Rows of the plan's own section only, "###" rows dropped, in step index order.
            Assert.Equal(new[] { 1, 2 }, steps.Select(s => s.Id));
            Assert.All(steps, s => Assert.IsType<CrTestPlanStepFenberen>(s));
            // A "Second" section moves the (calibrated) pulse into the second slot.
            Assert.Equal(0, steps[0].C1InMicroSeconds);
            Assert.Equal(320, steps[0].C5InMicroSeconds);
            Assert.Equal(100, steps[1].C3InMicroSeconds);
            Assert.True(steps[1].IgnoreC2);
        }

        /// <summary>
        /// The Bridelix UIS plans are read by queries held in the string table, which the stand-in
        /// does not give; the maker's injector lists and the UIS pulse profile are plain SQL.
        /// </summary>
        [Fact]
        public async Task BridelixUISMakerListsItsProjectSerialsAndProfileLoads()
        {
            MakeFactoryDatabase(@"
INSERT INTO Project VALUES (0), (1);
INSERT INTO TestPlan VALUES (31, 'UIS-A', 0);
INSERT INTO serialschange VALUES (5, 0, 'ACME', 'S-5', '2021-02-03', 31, 'B123', 2.5), (6, 0, 'ACME', 'S-6', '2021-02-04', 31, 'X9', 1.5),
 (7, 1, 'other', 'S-7', '2021-02-05', 32, 'B1', 9);
INSERT INTO serialschangebx VALUES (8, 'BX-8', 'A', 33, 'B77'), (9, 'BX-9', '', 34, 'B78');
INSERT INTO PPSDATA VALUES ('E1', 4, 2.5, 12, 48, 0.5, 14, 9);");
            var maker = new CrManufacturerBridelixUIS();

            var injectors = (await maker.GetInjectorsList()).Cast<CrInjectorBridelixUIS>().ToList();

            // The project's own serials first, then every serialschangebx row.
            Assert.Equal(new[] { "S-5", "S-6", "BX-8-A", "BX-9" }, injectors.Select(i => i.SerialNumber));
            Assert.Equal(new[] { InjectorType.BridelixUISB, InjectorType.BridelixUISS, InjectorType.BridelixUISS, InjectorType.BridelixUISS }, injectors.Select(i => i.InjectorType));
            Assert.Equal(new[] { 2.5, 1.5, 0, 0 }, injectors.Select(i => i.Parameters.GradeCode));
            Assert.Equal(new[] { 31u, 31u, 33u, 34u }, injectors.Select(i => i.TestplanID));
            Assert.Same(injectors[0], (await maker.GetInjectorsList())[0]);

            var profile = new CrPulseProfileBridelixUIS { Name = "E1", Id = 4 };
            await profile.LoadPulseProfileData();
            // Below 3 V closing voltage the boost current takes the boost voltage; a boost current
            // of 1 A or more keeps the hold current.
            Assert.Equal(48, profile.IBoost);
            Assert.Equal(9, profile.IHold);
        }
    }
}
