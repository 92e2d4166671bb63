/*
 * Loads the Bosch DCI2 injector rows for one manufacturer from the database, turns each into a
 * CrInjectorBoschDCI2 and caches the list on the manufacturer. The constructor fixes the
 * manufacturer type and display text, and GetInjectorsList then queries by this manufacturer's Id;
 * each injector it yields can later load its own plans through GetTestplansList.
 */
using Cascade.Model.Coding.Bosch;
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrManufacturerBoschDCI2 : CrManufacturer
    {
        public CrManufacturerBoschDCI2():
            base()
        {
            this.ManufacturerType = ManufacturerType.MANUFACTURER_BOSCH_DCI2;
            this.Name = StringTable.Get(57698);
            this.Label = StringTable.Get(58041);
        }
        /// <summary>
        /// The first successful call stores the list in InjectorsList, and later calls return that
        /// same list, even an empty one, without querying.
        /// </summary>
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            if (this.InjectorsList != null)
            {
                return this.InjectorsList;
            }

            string cmdText = StringTable.Get(62357) + this.Id + StringTable.Get(62437);
            System.Data.DataTable dt = await this.GetSQLSelectResult(cmdText);

            List<ICrInjector> testPlanInjectors = new List<ICrInjector>();

            foreach (DataRow dr in dt.Rows)
            {
                CrInjectorBoschDCI2 injector_bosch = new CrInjectorBoschDCI2();
                injector_bosch.BoschInjectorType = Convert.ToString(dr[StringTable.Get(62326)]);
                // The design column is read as Int16 and compared with an embedded value: a match
                // gives the primary DCI2 design, any other value the alternate one.
                bool primaryDesign = Convert.ToInt16(dr[StringTable.Get(62236)]) == EmbeddedData.GetInt(39);
                injector_bosch.Design = primaryDesign
                    ? TestDetailDesign.CrInjectorBoschDCI2Design
                    : TestDetailDesign.CrInjectorBoschDCI2AltDesign;
                // The offset goes through Convert.ToInt16, so a value outside the Int16 range
                // throws and aborts the load. Rows read before the failing one are dropped
                // because the list is only stored at the end.
                injector_bosch.Coding.Offset = Convert.ToInt16(dr[StringTable.Get(62308)]);
                injector_bosch.Code = Convert.ToString(dr[StringTable.Get(62637)]);
                injector_bosch.Id = Convert.ToUInt32(dr[StringTable.Get(62597)]);
                injector_bosch.Name = Convert.ToString(dr[StringTable.Get(62521)]);
                // Any nonzero flag marks the injector as checked, which its TestingPlanPresent
                // then reports.
                if (Convert.ToInt16(dr[StringTable.Get(62583)]) != 0)
                {
                    injector_bosch.Checked = true;
                }
                else
                {
                    injector_bosch.Checked = false;
                }
                injector_bosch.LastModified = Convert.ToDateTime(dr[StringTable.Get(62561)]);
                testPlanInjectors.Add(injector_bosch);
            }
            // If a row fails to convert, InjectorsList stays null, so the next call runs the query
            // again.
            this.InjectorsList = testPlanInjectors;

            return testPlanInjectors;
        }
    }
}
