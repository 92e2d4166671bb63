/*
 * Builds the list of petrol injector testplans for the current software program by querying the
 * injector table and turning each row's configuration into a PrTestplanPetrol. The list is cached
 * in Testplans, and each created plan later uses its Configuration to load its own steps.
 */
using Cascade.Model.DeviceCommunication;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class PrInjectorPetrol :CrInjector
    {
        public PrInjectorPetrol()
        {
            TableName = TableNames.InjectorPetrol;
        }
		
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // A list loaded earlier is returned as is, without a new query.
            if (Testplans != null)
            {
                return Testplans;
            }
            // The query is filtered to rows whose software program column equals SoftwareProgram.
            string sql=Queries.GetAllTestplans+TableName+$" where {DatabaseColumnsNames.SoftwareProgram}="+SoftwareProgram.ToString()+Queries.GetAllTestplansSuffix;
            DataTable dataTable=await GetDataTableAsyncUsingTransactionScope(sql);
            List<CrTestPlan> testplans = new List<CrTestPlan>();
            foreach(DataRow row in dataTable.Rows)
            {
                PrTestplanPetrol testplan = new PrTestplanPetrol();
                // The configuration number is the key PrTestplanPetrol uses to select its steps.
                testplan.Configuration=(uint)Convert.ToInt32(row[DatabaseColumnsNames.Configuration]);
                testplan.TestplanType=TestPlanType.Save;
                testplans.Add(testplan);
            }
            // The list is stored before returning so later calls reuse it.
            Testplans = testplans;
            return testplans;
        }
	}
}
