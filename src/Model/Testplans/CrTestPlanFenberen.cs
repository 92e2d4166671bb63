/*
 * Builds a test plan's step list from the steps the base class supplies plus one step for each
 * rSweepStep row in the plan's sections, then keeps the list in Steps so later calls skip the
 * database. A row becomes a CrTestPlanStepFenberen when any of its C1, C3, C5 or C7 times is
 * positive and its signal type is not "BMEU"; otherwise it becomes a plain CrTestPlanStep. A
 * positive C4 time attaches a CrPulseProfileSiemensPiezo holding that activation time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model.Coding;
using Cascade.ViewModel;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanFenberen : CrTestPlan
    {
        private string _origin;

        public string Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }
        public CrTestPlanFenberen()
        { TestplanFilename = "070100.mst2"; }

        private List<string> _injectorsList;

        public string InjectorDataBundle { get; set; }

        public List<string> InjectorsList
        {
            get { return _injectorsList; }
            set { _injectorsList = value; }
        }

        public override Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            async Task<List<CrTestPlanStep>> CrTestPlanFenberenSteps()
            {
                // Once Steps is set it is returned as is, so changing Name or Id after the first
                // call does not reload the rows.
                if (Steps != null)
                    return Steps;
                var result = new List<CrTestPlanStep>();
                // The empty list made above is replaced by the base class's steps, and the rows
                // below are appended after them.
                result = await base.GetTestPlanSteps();
                // Each single quote in the name is doubled so that the name stays inside the
                // quoted string in the SQL text.
                var planName = Name?.Replace("'", "''");
                var dt = await GetSQLSelectResult(
                    $@"select * from rSweepStep where SectionId IN (select id from rTestSection where TestplanName = '{planName}' and TestplanId = '{Id}')");

                foreach (DataRow dr in dt.Rows)
                {
                    double C1 = Convert.ToDouble(dr["C1InMicroSeconds"]);
                    double C3 = Convert.ToDouble(dr["C3InMicroSeconds"]);
                    double C5 = Convert.ToDouble(dr["C5InMicroSeconds"]);
                    double C7 = Convert.ToDouble(dr["C7InMicroSeconds"]);
                    string d = Convert.ToString(dr["SignalType"]);
                    // For example, C5=12 with the others 0 and SignalType "X" gives a sum of 12,
                    // so the row becomes a Fenberen step; the same row with "BMEU" becomes a plain
                    // step.
                    bool Cs_exist = C1 + C3 + C5 + C7 > 0 && d != "BMEU"; // Always do this exclude BMEU

                    CrTestPlanStep step;
                    if (Cs_exist)
                        step = new CrTestPlanStepFenberen();
                    else
                        step = new CrTestPlanStep();

                    step.C1InMicroSeconds = C1;
                    step.C3InMicroSeconds = C3;
                    step.C5InMicroSeconds = C5;
                    // The C7 column is stored as the delta C2 time.
                    step.DeltaC2InMicroSeconds = C7;
                    // C2 is ignored when the first pair (C1, C3) has a positive time, and C4 when
                    // the second pair (C5, C7) does.
                    step.IgnoreC2 = C1 > 0 || C3 > 0;
                    step.IgnoreC4 = C5 > 0 || C7 > 0;
                    step.Id = Convert.ToInt32(dr["SweepStepIndex"]);
                    step.NozzleId = Convert.ToInt32(dr["NozzleId"]);
                    step.RepetitionCount = Convert.ToInt32(dr["RepetitionCount"]);
                    step.InjectorCount = Convert.ToInt32(dr["InjectorCount"]);
                    // A count of zero or below is raised to 1, so every step runs at least once on
                    // at least one injector.
                    if (step.RepetitionCount < 1) step.RepetitionCount = 1;
                    if (step.InjectorCount < 1) step.InjectorCount = 1;
                    step.SprayCode = d;
                    step.BaseSprayCode = d;

                    // The C4 column holds the activation time, and only a value above zero adds a
                    // pulse profile to the step.
                    double activationTime = Convert.ToDouble(dr["C4InMicroSeconds"]);
                    if (activationTime > 0)
                    {
                        var pulseProfile = new CrPulseProfileSiemensPiezo();
                        pulseProfile.ActivationTime = activationTime;
                        step.AddContainerItem(pulseProfile);
                    }

                    result.Add(step);
                }
                Steps = result;

                return result;
            }

            return CrTestPlanFenberenSteps();
        }
    }
}
