/*
 * Loads the steps of one petrol testplan from the steps table, filtered by the plan's
 * Configuration. Each row becomes a CrTestPlanStep with four timing values, the measure point
 * name, and its duration, limit and decimals. The finished list is cached in TestPlanSteps, so
 * only the first call runs the query.
 */
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class PrTestplanPetrol :CrTestPlan
    {
        public PrTestplanPetrol()
        {
            TableName = TableNames.TestplanStepsPetrol;
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // Once steps are loaded, the same list is returned without querying again.
            if (TestPlanSteps != null)
            {
                return TestPlanSteps;
            }
            List<CrTestPlanStep> testplansteps = new List<CrTestPlanStep>();
            // The query text is the steps prefix, then the table, then the filter with this plan's
            // configuration number, then the suffix.
            string sql = Queries.GetTestplanSteps + TableName + Queries.GetTestplanStepsFilter + Configuration.ToString() + Queries.GetTestplanStepsSuffix;
            DataTable dataTable = await GetDataTableAsyncUsingTransactionScope(sql);
            foreach (DataRow row in dataTable.Rows)
            {
                double zeit = Convert.ToDouble(row[DatabaseColumnsNames.Inittime]);
                double prdrucksteuerungzeit = Convert.ToDouble(row[DatabaseColumnsNames.Pradjusttime]);
                double pmdrucksteuerungzeit = Convert.ToDouble(row[DatabaseColumnsNames.Pmadjusttime]);
                double egrsteuerungzeit = Convert.ToDouble(row[DatabaseColumnsNames.Egradjusttime]);
                string messstellenname = row[DatabaseColumnsNames.Measurepointname].ToString();
                // For example, times of 0, 0, 1.5 and 0 with a named measure point give true.
                // All-zero times give false whatever the name.
                bool nurinit = (zeit + prdrucksteuerungzeit + pmdrucksteuerungzeit + egrsteuerungzeit > 0)&&messstellenname != Tracingconstants.NA.ToString() ;
                CrTestPlanStep step;
                if (!nurinit)
                {
                    step=new CrTestPlanStep();
                }
                else
                {
                    step = new CrTestPlanStep();
                }
                step.Zeit = zeit;
                step.PrDrucksteuerungZeit = prdrucksteuerungzeit;
                step.EgrSteuerungZeit = egrsteuerungzeit;
                step.PmDrucksteuerungZeit = pmdrucksteuerungzeit;
                // PrintZeiten depends only on the init and pr adjust times. For example, a step
                // with only a pm adjust time of 2 gets false.
                step.PrintZeiten = zeit > 0 || prdrucksteuerungzeit > 0;
                step.MeasureType = MeasureType.Measure;
                step.Messstellenname = messstellenname;
                // The same name is stored in both name properties.
                step.MeasurepointName = messstellenname;
                step.Duration = Convert.ToInt32(row[DatabaseColumnsNames.Duration]);
                step.Limit = Convert.ToInt32(row[DatabaseColumnsNames.Limit]);
                step.Decimals = Convert.ToInt32(row[DatabaseColumnsNames.Decimals]);
                step.MeasureFlag = false;
                testplansteps.Add(step);
            }
            // The list is cached here so the early return above takes effect on later calls.
            TestPlanSteps = testplansteps;
            return testplansteps;
        }
    }
}
