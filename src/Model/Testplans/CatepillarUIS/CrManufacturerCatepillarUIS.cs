/*
 * Reads injector records from a database table, turns each row into an injector object and caches
 * the resulting list. The constructor fixes the manufacturer type, display name and source table.
 * GetInjectorsList then queries that table through the inherited SQL helper and stores the result
 * in InjectorsList, so later calls return the cached list without querying again.
 */
using Cascade.Model.Coding;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans.CatepillarUIS
{
    public class CrManufacturerCatepillarUIS : CrManufacturer
    {
        public CrManufacturerCatepillarUIS()
        {
            ManufacturerType = ManufacturerType.MANUFACTURER_CATEPILLAR_UIS;
            Name = "Catepillar";
            InjectorsTableName = "Testplan_Header";
        }

        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // Once a list is cached it is returned unchanged, so rows added to the table
            // afterwards are not seen while InjectorsList stays set.
            if (InjectorsList != null)
            {
                return InjectorsList;
            }

            DataTable l_dt = await GetSQLSelectResult("SELECT COUNT(*) AS Count FROM " + InjectorsTableName);

            if (InjectorsList != null && l_dt.Rows.Count > 0 && InjectorsList.Count == Convert.ToInt32(l_dt.Rows[0]["Count"]))
            {
                return InjectorsList;
            }

            l_dt = await GetSQLSelectResult("SELECT * FROM " + InjectorsTableName);

            List<ICrInjector> l_listInjector = new List<ICrInjector>();

            foreach (DataRow dr in l_dt.Rows)
            {
                CrInjector l_injector = new CrInjectorCatepillarUIS();
                l_injector.SerialNumber = dr["Serial_Number"].ToString();
                // ImportDate is the moment of loading, not a value read from the table.
                l_injector.ImportDate = DateTime.Now;
                l_injector.Testplan.Version = Convert.ToInt32(dr["Version"]);
                // Core_ID is converted to int and then cast to uint, so a stored -1 becomes
                // 4294967295.
                l_injector.Id = (uint)Convert.ToInt32(dr["Core_ID"]);
                l_injector.Name = dr["Draft_Name"].ToString();
                l_injector.TestDate = Convert.ToDateTime(dr["Date"]);
                (l_injector as CrInjectorCatepillarUIS).TestplanID = (uint)Convert.ToInt32(dr["ID"]);
                l_listInjector.Add(l_injector);
            }

            InjectorsList = l_listInjector;

            return InjectorsList;
        }

    }
}
