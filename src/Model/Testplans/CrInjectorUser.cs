/*
 * Reads user pulse profiles from the table named by TableName and returns test plans for a user
 * injector. Each result row becomes a profile that is loaded before it is added, in row order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrInjectorUser : CrInjector
    {
        /// <summary>
        /// Because of new, code holding a CrInjector reference sees the base member, not this one.
        /// </summary>
        public new string IdentificatorExtender { get; set; }
        public string Comment { get; set; }
        public string Creator { get; set; }

        public string TableName { get; set; }

        public CrInjectorUser()
        {
            // The default table can be replaced by setting TableName before calling
            // GetProfilesList.
            TableName = CrPulseProfileUser.PulseProfilesTableName;
        }

        /// <summary>
        /// Also hides the base method, so calls through a CrInjector reference do not reach it.
        /// </summary>
        public new async Task<List<CrPulseProfile>> GetProfilesList()
        {
            List<CrPulseProfile> list = new List<CrPulseProfile>();
            DataTable dataTable = null;
            dataTable = await GetSQLSelectResult("Select * from " + TableName);
            DataTable dataTable2 = dataTable;
            foreach (DataRow item in dataTable2.Rows)
            {
                // profile_type is cast straight to CrPulseProfileType, so the stored number must
                // match an enum value; a null column makes Convert throw.
                int selectedIndex = Convert.ToInt32(item["profile_type"]);
                CrPulseProfileUser item2 = new CrPulseProfileUser
                {
                    Id = Convert.ToInt32(item["profile_id"]),
                    PulseProfileType = (CrPulseProfileType)selectedIndex
                };
                // Each load is awaited before the next row, so loads run one at a time.
                await item2.LoadAsync();
                list.Add(item2);
            }
            return list;
        }

        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            if (TestplansList == null)
            {
                // This fresh empty list is not stored, so adding to it leaves TestplansList null.
                return new List<CrTestPlan>();
            }
            return TestplansList;
        }
    }
}
