/*
 * Supplies the test plans for the 4-pin UIS injector by querying its settings table for rows whose
 * TestplanFile matches TestplanID, and yields at most one check-type plan. The first result is
 * cached in TestplansList.
 */
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
	public class CrInjector4pinUIS : CrInjector
	{
		internal InjectorCoding Coding { get; set; }

		/// <summary>The coding kind (SU type) the factory row gives.</summary>
		public int CodingType { get; set; }

		public string IdentificatorExtender { get; set; }
		public uint TestplanID;

		public CrInjector4pinUIS()
		{
			TestplansTableName = "TestplanFileSettingsCRUIS";
			TestplansTableName = "TestplanFileSettingsCRUIS";
		}

		public override async Task<List<CrTestPlan>> GetTestplansList()
		{
			// Once the cache is filled, later calls return it even if TestplanID has changed
			// since.
			if (TestplansList != null)
				return TestplansList;

			string command = "SELECT * FROM " + TestplansTableName + " WHERE TestplanFile='" + TestplanID + "'";
			DataTable data = await GetSQLSelectResult(command);
			List<CrTestPlan> list = new List<CrTestPlan>();

			// One matching row or many both give a single plan, and no rows gives an empty list
			// that is still cached.
			if (data.Rows.Count > 0)
			{
				CrTestPlan4pinUIS singleTestplan;

				singleTestplan = new CrTestPlan4pinUIS();
				singleTestplan.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
				singleTestplan.TestplanID = TestplanID;

				list.Add(singleTestplan);
			}

			TestplansList = list;
			return TestplansList;
		}
	}
}
