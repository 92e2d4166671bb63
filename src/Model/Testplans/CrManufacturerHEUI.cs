/*
 * Loads the HEUI injector catalogue from the t_1_0_injector_master table on the first request and
 * returns that same cached list on later calls, building one CrInjectorHEUI per row with its
 * configuration's major version filled in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrManufacturerHEUI : CrManufacturer
    {
        public CrManufacturerHEUI()
        {
            ManufacturerType = ManufacturerType.MANUFACTURER_HEUI;
            Name = "Hitachi";
            Label = "HEUI";
        }
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // A non-null list short-circuits here, so rows added to the table after the first
            // successful load are not seen.
            if (InjectorsList != null)
            {
                return InjectorsList;
            }
            DataTable dataTable = await this.GetSQLSelectResult("SELECT * FROM t_1_0_injector_master");
            List<ICrInjector> injectorsList = new List<ICrInjector>();
            foreach (DataRow row in dataTable.Rows)
            {
                CrInjectorHEUI crInjector = new CrInjectorHEUI
                {
                    Configuration = new CrInjectorHEUIConfiguration(),
                    CreationDate = Convert.ToDateTime(row["WRITING_DATE"]),
                    ManufacturerPartNumber = row["SUPPLIER_ZEXEL_NUMBER"].ToString(),
                    ManufacturerAssemblyCode = row["MANUFACTURING_ID_ZEXEL"].ToString(),
                    ProgrammingCheckSum = (uint)Convert.ToInt32(row["KEY_CODE_OBSOLETE"])
                };
                crInjector.Configuration.ManufacturerMajorVersion = Convert.ToInt32(row["MAJOR_VERSION"]);
                injectorsList.Add(crInjector);
            }
            // Assigned only once every row has converted; an exception from any Convert call
            // leaves InjectorsList null so the next call queries again.
            InjectorsList = injectorsList;
            return injectorsList;
        }
    }
}
