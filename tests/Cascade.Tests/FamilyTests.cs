using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model.Testplans;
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
    }
}
