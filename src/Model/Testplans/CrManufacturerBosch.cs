/*
 * Builds the maker's injector list from two database tables and caches it on the manufacturer.
 * GetInjectorsList first reads the plan table and returns the cached InjectorsList unchanged when
 * its count equals the number stored in that table's first row. Otherwise it reads the injector
 * table and builds one injector per row. The status column picks the injector and pulse-profile
 * types and which column supplies the correction. The new list then replaces the cache. Both reads
 * go through ReadDataTableAsync, which appends the maker's Id to the table name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// 博世喷油器制造商，从数据库读取喷油器列表。
    /// </summary>
    public class CrManufacturerBosch : CrManufacturer
    {
        public CrManufacturerBosch()
        {
            Name = "ManufacturerName";
            Label = "ManufacturerLabel";
        }

        /// <inheritdoc/>
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            DataTable testPlanDataTable = await ReadDataTableAsync(string.Concat("TestPlanInjector", Id));
            // The cache is reused only if it exists, the plan table has at least one row, and its
            // TestPlanInjName_S value equals the cached count. For example, 12 cached injectors
            // and a stored 12 skip the injector query; an empty plan table always forces a
            // rebuild.
            if(InjectorsList != null && testPlanDataTable.Rows.Count > 0 && InjectorsList.Count == Convert.ToInt32(testPlanDataTable.Rows[0]["TestPlanInjName_S"]))
            {
                return InjectorsList;
            }

            DataTable uisInjectorTable = await ReadDataTableAsync(string.Concat("ISAInjector", Id));
            var injectors = new List<ICrInjector>();

            foreach(DataRow injectRow in uisInjectorTable.Rows)
            {
                CrInjector newInjector;
                // Convert.ToInt32 throws on a DBNull status. Rows matching the embedded status
                // value become CrInjectorBosch with the piezo profile, corrected from
                // ISA_Correction; every other row becomes a solenoid injector corrected from
                // ISA_ClassCode.
                if(Convert.ToInt32(injectRow["ISA_IStatus"]) == EmbeddedData.GetInt(68))
                {
                    newInjector = new CrInjectorBosch();
                    newInjector.PulseProfile = new CrPulseProfileBoschPiezo();
                    newInjector.Parameters.Correction = Convert.ToInt32(injectRow["ISA_Correction"]);
                }
                else
                {
                    newInjector = new CrInjectorBoschSolenoid();
                    newInjector.PulseProfile = new CrPulseProfileBoschSolenoid();
                    newInjector.Parameters.Correction = Convert.ToInt32(injectRow["ISA_ClassCode"]);
                }

                newInjector.SortId = (uint)Convert.ToInt32(injectRow["ISA_ITypeID"]);
                (newInjector as CrInjectorBosch).BarCode = Convert.ToString(injectRow["ISA_CODE"]);
                (newInjector as CrInjectorBosch).CodeType = (uint)Convert.ToInt32(injectRow["ISA_IMA"]);
                (newInjector as CrInjectorBosch).ISAMinLeakageCurrent = Convert.ToDouble(injectRow["ISA_CQMin"]);
                (newInjector as CrInjectorBosch).ISARankVariationMinFlow = Convert.ToString(injectRow["ISA_RankMinFlow"]);
                newInjector.CreationDate = Convert.ToDateTime(injectRow["ISA_RankMaxFlow"]);
                newInjector.CrInjCode2 = Convert.ToString(injectRow["ISA_DESC"]);

                // Injectors whose type equals the embedded value are still built but are left out
                // of the returned list.
                bool isListed = (int)newInjector.InjectorType != EmbeddedData.GetInt(129);
                if(isListed)
                {
                    injectors.Add(newInjector);
                }

                // This runs after the injector has been added, but the list holds the same object,
                // so a listed PSAU injector also ends up with the UIS profile.
                if(newInjector.Name == "PSAU")
                {
                    newInjector.PulseProfile = new CrPulseProfileBoschUIS();
                }
            }

            InjectorsList = injectors;
            return InjectorsList;
        }

        /// <summary>
        /// Reads the whole of one of the maker's tables (its plan count and its injectors, each
        /// named with the maker's Id).
        /// </summary>
        private Task<DataTable> ReadDataTableAsync(string tableName) => GetSQLSelectResult("SELECT * FROM " + tableName);
    }
}
