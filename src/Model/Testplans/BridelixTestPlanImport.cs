using System;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Reading the Bridelix C2I program tables (ProgSchritt) of the factory database.
    /// </summary>
    public static class BridelixTestPlanImport
    {
        public static Task<DataTable> GetBridelixOpenTestPlan(FactoryDatabaseMember plan, string sql)
        {
            return plan.GetSQLSelectResult(sql);
        }

        /// <summary>
        /// A numeric cell as a whole number; an empty cell is 0.
        /// </summary>
        public static int GetNumber(object value)
        {
            return value == null || value is DBNull || Convert.ToString(value).Trim().Length == 0 ? 0 : FactoryDatabaseMember.GetIntFromNull(value);
        }

        public static string GetBoschString(object value)
        {
            return value == null || value is DBNull ? "" : Convert.ToString(value).Trim();
        }

        /// <summary>
        /// A marked flag cell: anything but empty or "0".
        /// </summary>
        public static bool GetBosch(string value)
        {
            return !string.IsNullOrEmpty(value) && value != "0";
        }
    }
}
