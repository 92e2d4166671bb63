/*
 * Builds this plan's step list from the base class's steps plus one appended step per StepCA row
 * matching the plan's name and id, in nr order. Rows marked original become measure steps whose
 * limits and flags come from the value and Tagging columns, and other rows become job steps. The
 * finished list is cached in Steps, so later calls return the same list.
 */
using Cascade.Model.Coding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanBridelixC4I : CrTestPlanBridelix
    {
        #region Constructor

        public CrTestPlanBridelixC4I()
        {

        }
        #endregion
        #region Methods
        ///<inheritdoc cref="ICrTestPlan.GetTestPlanSteps"/>
        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // A cached list skips both database reads.
            if (this.Steps != null)
                return this.Steps;

            var testplanSteps = new List<CrTestPlanStep>();
            testplanSteps = await this.GetTestPlanStepsFromBridelixDB();

            // Doubling single quotes keeps the name inside one SQL string literal.
            var datatable = await this.GetSQLSelectResult("SELECT * FROM StepCA WHERE plan_name = '" + (this.Name ?? string.Empty).Replace("'", "''") + "' AND plan_id = " + this.Id.ToString() + " ORDER BY nr");

            foreach (System.Data.DataRow row in datatable.Rows)
            {
                CrTestPlanStep step;
                bool original = row["original"].GetValue<string>().ToBool();
                string tagging = row["Tagging"].GetValue<string>();

                if (original)
                {
                    double value = row["value"].GetValue<double>();
                    // Both limits are value divided by 1000, so a value of 2500 gives 2.5 for
                    // each.
                    step = new CrTestPlanStepMeasure()
                    {
                        SettlingTime = 0.0,
                        MeasureSeconds = 0.0,
                        LowerLimit = value / 1000.0,
                        UpperLimit = value / 1000.0
                    };
                    // Tagging starting with BF or BS disables evaluation; anything else enables
                    // it.
                    step.EvaluationEnabled = tagging.StartsWith("BF") ? false : !tagging.StartsWith("BS");
                    step.LimitEnabled = value > 0.0;
                    (step as CrTestPlanStepMeasure).ResultVisible = tagging != "BCJC1";
                    step.StepSkippingEnabled = tagging == "BCJC1";
                    (step as CrTestPlanStepMeasure).AutoConfirm = tagging == "BCJC1";
                }
                else
                {
                    step = new CrTestPlanStepJob();
                    step.StepSkippingEnabled = false;
                }

                step.Number = row["nr"].GetValue<int>();

                // Skipping stays as set only if an already collected step, from the base list or
                // an earlier row, has the same number.
                if (!testplanSteps.Any(t => t.Number == step.Number))
                    step.StepSkippingEnabled = false;

                // The cast truncates a fractional limit toward zero, so 3.7 becomes 3.
                step.Limit = (int)row["limit"].GetValue<double>();
                step.Name = tagging;
                step.Decimals = row["decimals"].GetValue<int>();
                step.Channel = row["channel"].GetValue<int>();

                testplanSteps.Add(step);
            }

            this.Steps = testplanSteps;
            return testplanSteps;
        }


        private Task<List<CrTestPlanStep>> GetTestPlanStepsFromBridelixDB() => base.GetTestPlanSteps();
        #endregion
    }
}
