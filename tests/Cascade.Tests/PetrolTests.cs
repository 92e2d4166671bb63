using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Testplans;
using Xunit;

namespace Cascade.Tests
{
    /// <summary>
    /// Petrol plans read from a factory database made from the shipped schema. The factory
    /// database path is process-wide.
    /// </summary>
    [Collection("User folders")]
    public class PetrolTests
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "cascade-petrol-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public async Task Petrol6barInjectorListsItsPlanAndThePlanLoadsItsLoopSteps()
        {
            FamilyTests.MakeFactoryDatabase(folder, @"
INSERT INTO TestPlans (TP_ID, TP_Name, Injector_Code, Regulator, Injector_Type, Injector_ID) VALUES
 (11, 'P6-A', 'X1', 'PRI', 'Undefined', 3), (12, 'P6-B', 'X2', 'SEC', 'Undefined', 3), (13, 'P6-C', 'X3', 'PRI', 'Undefined', 4);
INSERT INTO TestSteps (TS_ID, Step_Name, LS, LW, LR, B_energised, B_ontime, B_deontime, Info, Testplan, Testplan_UniqueID) VALUES
 (1, 'Leak', 2.5, 1, 3, 1, 0.02, 0.08, 'loop', 'P6-A', 11), (2, 'DUMMY', 1, 0, 1, 0, 0, 0, NULL, 'P6-A', 11),
 (3, 'Wait', 0, 0, 0, 0, 0, 0, NULL, 'P6-A', 11), (4, 'Other', 1, 1, 1, 1, 1, 1, NULL, 'P6-B', 12);");
            var injector = new PrInjectorPetrol6bar { Id = 3, InjectorType = InjectorType.Undefined };

            var plan = Assert.Single(await injector.GetTestplansList());
            var steps = await plan.GetTestPlanSteps();

            Assert.Equal(TestPlanType.Petrol6Bar, plan.TestPlanType);
            Assert.Equal(new[] { 1, 2, 3 }, steps.Select(s => s.Id));
            // Only a timed step not named "dummy" is a loop step; the others are plain commands.
            Assert.IsType<PrTestPlanStepPetrol6bar>(steps[0]);
            Assert.IsType<CrTestPlanStepCommand>(steps[1]);
            Assert.IsType<CrTestPlanStepCommand>(steps[2]);
            Assert.Equal(2.5, steps[0].LoopSeconds);
            Assert.Equal(3, steps[0].LoopCount);
            Assert.True(steps[0].EnergizeState);
            Assert.Equal(0.08, steps[0].DeenergizedDurationTime);
            Assert.Equal("loop", steps[0].StepInfo);
            Assert.Null(steps[1].StepInfo);
            Assert.Equal(TestPlanType.Petrol6Bar, steps[0].TestPlanType);
        }

        [Fact]
        public async Task PetrolProfileLoadsTheRowOfItsCharacteristicAndBipWindow()
        {
            FamilyTests.MakeFactoryDatabase(folder, @"
INSERT INTO PulseProfilePetrol VALUES ('7', 1, 'A', 12, 65, 11, 2.5, 1.2, 300), ('7', 2, 'B', 13, 66, 12, 3, 1.5, 310),
 ('8', 1, 'C', 14, 67, 13, 3.5, 1.8, 320);
INSERT INTO tblPulseProfiles0 VALUES (4, 8, 'user');
INSERT INTO user_pulse_profiles VALUES (4, 8, 'user', 1, 2, 3, 4, 5, 1.5, 6);");
            var profile = new PrPulseProfilePetrol { Char_Profile = "7", BIP_PROF = 2 };

            await profile.LoadAsync();

            Assert.Equal("B", profile.BpCheck);
            Assert.Equal(66, profile.UBoost);
            Assert.Equal(1.5, profile.IHold);
            Assert.Equal(310, profile.TBeginningMax);
            // Copied as a user plan, the profile becomes a Petrol user profile with the same values.
            var copy = Assert.IsType<PrPulseProfileUser>(await profile.CloneAsUserProfile());
            Assert.Equal("B", copy.BpCheck);
            Assert.Equal(66, copy.UBoost);
            // The plan editor's Petrol user profiles keep their stored values.
            var user = Assert.IsType<PrPulseProfileUser>(Assert.Single(await new PrInjectorUser().GetProfilesList()));
            Assert.Equal(new[] { 5, 1.5, 6 }, new[] { user.second_first_current, user.second_hold_current, user.second_beginning_time });
            // A characteristic the database does not hold is reported, not loaded half.
            await Assert.ThrowsAsync<InvalidDataException>(() => new PrPulseProfilePetrol { Char_Profile = "9", BIP_PROF = 1 }.LoadAsync());
        }
    }
}
