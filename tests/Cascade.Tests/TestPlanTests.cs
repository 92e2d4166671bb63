using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model.Testplans;
using Xunit;

namespace Cascade.Tests
{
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

        [Fact]
        public async Task CorrectionSavedIsReadBack()
        {
            // The corrections database is the factory schema under the user's profile folder.
            Environment.SetEnvironmentVariable("USERPROFILE", folder);
            string dbFolder = Path.Combine(folder, "Documents", "MATLAB", "Line_Proj");
            Directory.CreateDirectory(dbFolder);
            gXDatabaseConnection.CreateDatabase(Path.Combine(dbFolder, "factory.db"));

            var step = new CrTestPlanStepMeasure();
            uint linked = 0;
            step.UpdateCorrectionReference += (s, e) => linked = ((CorrectionArgs)e).Correction_id;
            step.CreateCorrectionObject(null);
            step.CorrectionsObject.AddCorrection(new CorrectionQuantityFactor { CorrectionType = CorrectionType.QuantityFactor, Value = 1.25 });
            await step.CorrectionsObject.SaveCorrectionsToDB(step);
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
