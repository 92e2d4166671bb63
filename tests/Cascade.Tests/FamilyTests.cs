using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Coding.Valderia;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.BridelixUIS;
using Cascade.Model.Testplans.Valderia;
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

        internal static void MakeFactoryDatabase(string folder, string rows)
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
            MakeFactoryDatabase(folder, @"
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
            MakeFactoryDatabase(folder, @"
INSERT INTO Project VALUES (0), (1);
INSERT INTO TestPlan (TestPlanId, TestPlanName, ProjectId) VALUES (31, 'UIS-A', 0);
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

        [Fact]
        public async Task CatepillarUISMakerListsItsInjectorsAndTheirPlanLoadsItsSteps()
        {
            MakeFactoryDatabase(folder, @"
INSERT INTO Testplan_Header VALUES (7, 70, 'CAT-1', 'Draft A', 3, '2022-01-02');
INSERT INTO Testplan_Info (TESTPLAN_ID, DESC_TESTPLAN) VALUES (7, 'Plan A');
INSERT INTO Testplan_Step (TESTPLAN_ID, TESTPLAN_STEP_ID, DATA_TYPE, DESCRIPTION, MIN_ANALOG, MAX_ANALOG, MIN_COMPENSATION, MAX_COMPENSATION) VALUES
 (7, 1, 2, 'FuelC prime', 0, 0, 0, 0), (7, 2, 3, 'Flow', 4, 6, 1, 2), (8, 1, 1, 'other plan', 1, 1, 1, 1);");
            var maker = new Cascade.Model.Testplans.CatepillarUIS.CrManufacturerCatepillarUIS();
            var injector = Assert.IsType<CrInjectorCatepillarUIS>(Assert.Single(await maker.GetInjectorsList()));
            Assert.Equal("CAT-1", injector.SerialNumber);

            // The plan keeps the version of the injector's header row.
            var plan = Assert.Single(await injector.GetTestplansList());
            Assert.Equal(3, plan.Version);
            var steps = await plan.GetTestPlanSteps();
            // A step with limits measures; the FuelC preparation before it takes its limits.
            Assert.Equal(new[] { 1, 2 }, steps.Select(s => s.Id));
            Assert.IsType<CrTestPlanStepMeasureUIS>(steps[1]);
            var prepare = Assert.IsType<CrTestPlanStepPrepareUIS>(steps[0]);
            Assert.Equal(new[] { 4.0, 6, 1, 2 }, new[] { prepare.MeasurementMin, prepare.MeasurementMax, prepare.CompensationMin, prepare.CompensationMax });
        }

        [Fact]
        public async Task ValderiaOtherPlanLoadsItsMeasuringStepsAndSecondPulse()
        {
            MakeFactoryDatabase(folder, @"
INSERT INTO TestPlans (TestPlanID) VALUES (12), (13);
INSERT INTO Methods VALUES (1, 'Flow'), (2, 'Modulation MDP');
INSERT INTO TestCodes VALUES (1, 'Q1', 'mm3');
INSERT INTO Tests VALUES (1, 1, 1, 12), (2, 1, 2, 12), (3, 1, 1, 13);
INSERT INTO TestSteps (TestStepID, TestID, Description, MeasureLowerStat, MeasureLower, MeasureUpperStat, MeasureUpper, Duration, Pulse2) VALUES
 (1, 1, 'Full load', 2.5, -1, 3.5, 4, 30, 0), (2, 2, 'Pilot', -1, -1, 2, 6, 20, 7), (3, 3, 'other plan', 1, 1, 1, 1, 1, 0);");
            var plan = new CrTestPlanValderiaOther { Id = 12 };

            var steps = (await plan.GetTestPlanSteps()).Skip(TestplanRepository.GeneralSteps().Count).Cast<CrTestPlanStepMeasure>().ToList();

            Assert.Equal(new[] { "Full load", "Pilot" }, steps.Select(s => s.Description));
            Assert.IsType<CrTestPlanStepValderiaMeasureWidth>(steps[0]);
            Assert.IsType<CrTestPlanStepValderiaMeasurePiezoMDP>(steps[1]);
            // A missing lower rate with a lower flow is the flow times 60; with neither, the
            // lower flow lies half way to the upper rate.
            Assert.Equal(150, steps[0].Lower);
            Assert.Equal(4, steps[1].Upper);
            Assert.Equal(30, steps[0].DelayOff);
            Assert.Null(steps[0].Pulse2);
            Assert.Equal(7, Assert.IsType<CrPulseProfileValderiaPiezo>(steps[1].Pulse2).Id);

            // The DLW form turns the measuring steps into width steps and ends on the MDP step.
            var dlwPlan = new CrTestPlanValderiaOtherDLW { Id = 12 };
            var dlw = (await dlwPlan.GetTestPlanSteps()).Skip(TestplanRepository.GeneralSteps().Count).ToList();
            Assert.Equal(new[] { typeof(CrTestPlanStepValderiaMeasureWidth), typeof(CrTestPlanStepValderiaMeasureWidth), typeof(CrTestPlanStepValderiaMeasureMDP) }, dlw.Select(s => s.GetType()));
            Assert.Equal(7, Assert.IsType<CrPulseProfileValderiaPiezo>(dlw[1].Pulse2).Id);
            // Loaded again, the plan keeps its steps.
            Assert.Same(dlwPlan.Steps, await dlwPlan.GetTestPlanSteps());
        }

        [Fact]
        public async Task ValderiaMakerListsItsInjectorsAndOpensTheirRSOrOtherPlan()
        {
            MakeFactoryDatabase(folder, @"
INSERT INTO ValderiaIntroductionList VALUES ('V-1', 5);
INSERT INTO ValderiaMasterCIDList VALUES ('V-1', 5, 'CR', '2016', 7, '4', '4', '2020-03-04'), ('V-2', 6, 'DI', '2029', 12, 'NA', '6', '2021-05-06');
INSERT INTO ValderiaRISList VALUES ('R-1', 8, 'DI', 3, 12, '4', '2019-01-02', 2);
INSERT INTO ValderiaRISCidAtXQueryList VALUES ('X-1', 9, 'CR', 'INT', 7, '', '3', '2022-01-01');
INSERT INTO ValderiaRISAssoList VALUES ('A-1', 10);
INSERT INTO rTestSection VALUES (1, 'RS-1', '7');
INSERT INTO TestPlans (TestPlanID) VALUES (12);");
            var maker = new CrManufacturerValderia();

            var injectors = (await maker.GetInjectorsList()).Cast<CrInjectorValderia>().ToList();

            // Each master CID and RIS row gives a CID entry and its RIS copy.
            Assert.Equal(new[] { "V-1", "V-1", "V-2", "V-2", "R-1", "R-1", "X-1", "A-1" }, injectors.Select(i => i.Name));
            Assert.Equal(new[] { "CID", "RIS", "CID", "RIS", "CID", "RIS", "CID at X", "RIS Asso" }, injectors.Select(i => i.Catalog));
            Assert.Equal(new[] { 5, 5, 6, 6, 8, 8, 9, 10 }, injectors.Select(i => i.ReferenceId));
            Assert.Equal(new DateTime(2000, 1, 1), injectors[1].CreationDate);
            Assert.Equal(ValderiaCodeType.VALDERIA_TYPE4_16, injectors[0].CodeType);
            // The cam drive code gives the pulse profile; a CR injector of the CID at X list with
            // cam drive "INT" gets profile 1.
            Assert.IsType<CrHardwareCR>(injectors[0].Hardware);
            Assert.Equal((int)ValderiaPulseProfileType.DI_BRAKE_1, injectors[0].Hardware.PulseProfileID);
            Assert.IsType<CrHardwareValderia>(injectors[2].Hardware);
            Assert.Equal(3, injectors[4].Hardware.PulseProfileID);
            Assert.Equal(1, injectors[6].Hardware.PulseProfileID);

            // A plan ID with RS sections opens the RS plan, another the Other plan, none no plan.
            await maker.OpenTestPlan(injectors[0]);
            Assert.Equal("RS-1", Assert.IsType<CrTestPlanValderiaRS>(injectors[0].Testplan).Name);
            await maker.OpenTestPlan(injectors[2]);
            Assert.Equal(12u, Assert.IsType<CrTestPlanValderiaOther>(injectors[2].Testplan).Id);
            Assert.Same(injectors[2], maker.SelectedInjector);
            // The RIS copy of a RIS list row, whose plan is held by the row alone, opens with it.
            await maker.OpenTestPlan(injectors[5]);
            Assert.Equal(12u, Assert.IsType<CrTestPlanValderiaOther>(injectors[5].Testplan).Id);
            Assert.Empty(await injectors[7].GetTestplansList());
        }

        [Fact]
        public async Task VDOUISInjectorLoadsItsPlanStepsAndPiezoProfile()
        {
            MakeFactoryDatabase(folder, @"
INSERT INTO serialschange VALUES (5, 0, 'ACME', 'V-5', '2021-02-03', 41, 'S123', 1.25), (6, 0, 'ACME', 'V-6', '2021-02-04', 42, 'B9', 2);
INSERT INTO VDOUISTestplans VALUES (41);
INSERT INTO VDOUISAssemblyGroups VALUES (1, 'Nozzle');
INSERT INTO VDOUISBenches VALUES (2, 'Bench A');
INSERT INTO VDOUISTestplanSteps (TestplanType, TestplanID, StepNumber, FlowQBaseline, Measure, ForwardFlow, MinimalFlow, ControlGasPressure, VTram, InjectorsRButtons, AssemblyGroupType, PreparationStand) VALUES
 ('TESTPLAN_TYPE_UIS', 41, 2, 0, 0, 3, 4, 0, 0, 'No', 1, 2), ('TESTPLAN_TYPE_UIS', 41, 3, 12, 0, 5, 6, 1.5, 7, 'Yes', 1, 2),
 ('TESTPLAN_TYPE_UIS', 42, 1, 9, 9, 9, 9, 9, 9, 'Yes', 1, 2);
INSERT INTO CrProfilePulses VALUES ('VDO UIS Piezo', 3, 110, 140.5, 19);");
            var injectors = (await new CrManufacturerVDOUIS().GetInjectorsList()).Cast<CrInjectorVDOUIS>().ToList();
            Assert.Equal(new[] { InjectorType.VDOUISS, InjectorType.VDOUISB }, injectors.Select(i => i.InjectorType));
            Assert.Equal(1.25, injectors[0].Parameters.GradeCode);

            var plans = await injectors[0].GetTestplansList();
            // Injector 6's plan has no entry in the plan table.
            Assert.Empty(await injectors[1].GetTestplansList());
            var steps = await Assert.Single(plans).GetTestPlanSteps();

            Assert.Equal(new[] { 2, 3 }, steps.Select(s => s.Number));
            var measure = Assert.IsType<CrTestPlanStepMeasureUIS>(steps[1]);
            Assert.Equal(5, measure.Measure1);
            // The preparation step marked "No" takes the flow settings of the step after it.
            var prepare = Assert.IsType<CrTestPlanStepPrepareUIS>(steps[0]);
            Assert.Equal(new[] { 12, 1.5, 7 }, new[] { prepare.Flow, prepare.ControlGasPressure, prepare.VTram });
            Assert.True(prepare.StepFlowName);
            Assert.Equal(3, prepare.Low1);

            var profile = new CrPulseProfileVDOUISPiezo { Id = 3 };
            await profile.LoadPulseProfileData();
            Assert.Equal(110, profile.TChargePiezo);
            Assert.Equal(140.5, profile.UPiezo);
        }

        [Fact]
        public async Task ValderiaSolenoidProfileLoadsItsValuesAndFlowAdjustments()
        {
            MakeFactoryDatabase(folder, @"
INSERT INTO CrPulseProfileValderiaSolenoid (ID, Archived, UNormal, UNegative, UBoost, IBoost, IBeginning, IHold, TBeginningMax, TMinHold,
 FuelFlowTemperature, FuelFlowTemperatureCalculated, HighPressureFuelPumpOffsetBase, EnergyOffsetQC, DampingForceInverseBase) VALUES
 (1, 0, 12, -5, 48, 18, 14, 9, 300, 150, 1, 1, 1, 1, 1), (2, 1, 13, -6, 50, 20, 15, 10, 310, 160, 40, 42, 3, 7, 0.5);
INSERT INTO CrPulseProfileUsageMap VALUES (10, 2), (11, 1);
INSERT INTO FlowCorrectionValderiaRS (CrPulseProfileUsageMapID, MinFlow, MaxFlow, RSMinFlow, RSMaxFlow, MinPressure, MaxPressure) VALUES
 (10, 2, 40, 1, 38, 300, 1600), (11, 9, 9, 9, 9, 1, 2);");
            var profile = new CrPulseProfileValderiaSolenoid { Id = 2 };

            await profile.LoadPulseProfileData();

            Assert.True(profile.IsDeactivated);
            Assert.Equal(new[] { 13.0, 50, 20, 10 }, new[] { profile.UNorm, profile.UBoost, profile.IBoost, profile.IHold });
            Assert.Equal(160, profile.TMinHold);
            // Only the adjustments of the profile's own use.
            var adjustment = Assert.IsType<CorrectionValderiaRS>(Assert.Single(profile.Corrections));
            Assert.Equal(new[] { 300, 1600 }, new[] { adjustment.MinPressure, adjustment.MaxPressure });
            // Copied as a user profile, it keeps its five base values.
            var user = await profile.CloneAsUserProfile();
            Assert.Equal(new[] { 40, 42, 3, 7, 0.5 }, new[] { user.FuelFlowTemperature, user.FuelFlowTemperatureCalculated,
                user.HighPressureFuelPumpOffsetBase, user.EnergyOffsetQC, user.DampingForceInverseBase });
        }
    }
}
