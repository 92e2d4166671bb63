/*
 * Represents an iArt injector that loads its test plans from a database table on first request and
 * then returns the cached list. Each table row whose series key matches this injector's KMID
 * becomes a check-type test plan carrying the injector's Manufacturer and a file path built from
 * the row's folder and filename.
 */
using Cascade.Model.DeviceCommunication;
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrInjectoriArt : CrInjector
    {
        public string Manufacturer { get; set; }

        /// <summary>
        /// Sets the default table name, which GetTestplansList puts into its query.
        /// </summary>
        public CrInjectoriArt()
        {
            TestplanTable = "Testplan";
        }

        public async override Task<List<CrTestPlan>> GetTestplansList()
        {
            List<CrTestPlan> testplans = TestplansList;
            // A null cache starts the load. Once any list is stored, even an empty one, later
            // calls return it without querying again.
            if (TestplansList is null)
            {
                // The series key is put into the query text inside double quotes.
                DataTable testplansTable = await GetSQLSelectResult("SELECT Filename, Filepath, KMID from " + TestplanTable + " WHERE KMID_Serie=\"" + this.KMID.ToString() + "\"");

                testplans = new();
                foreach (DataRow row in testplansTable.Rows)
                {
                    CrTestPlaniArt crTestPlanBoschUIS = new();
                    crTestPlanBoschUIS.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                    // The key is read as Int32 and then cast to the unsigned type of TestplanKMID.
                    crTestPlanBoschUIS.TestplanKMID = (UInt32)System.Convert.ToInt32(row["KMID"]);
                    crTestPlanBoschUIS.Manufacturer = this.Manufacturer;
                    // For example, Filepath "plans" and Filename "a.xml" give "plans" joined to
                    // "a.xml" with the platform's separator.
                    crTestPlanBoschUIS.TestplanFilename = System.IO.Path.Combine(System.Convert.ToString(row["Filepath"]), System.Convert.ToString(row["Filename"]));

                    testplans.Add(crTestPlanBoschUIS);
                }
                // Storing the list here makes the null check above skip the query on the next
                // call.
                TestplansList = testplans;
            }

            return testplans;
        }

        public string TestplanTable { get; set; }
        public CrCamTimings CamTimings { get; set; }
        public bool IsSensingAIS { get; set; }
        public uint KMID { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// The cam timing offsets an iArt injector row gives.
    /// </summary>
    public class CrCamTimings
    {
        public int OffsetLow { get; set; }
    }
}
