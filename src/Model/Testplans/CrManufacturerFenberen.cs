using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Catalogue of the Fenberen family, read from the t_universal_serie_170ky table and kept after the
    /// first load.
    /// </summary>
    public class CrManufacturerFenberen : CrManufacturer
    {
        public CrManufacturerFenberen()
        {
            ManufacturerType = ManufacturerType.MANUFACTURER_FENBEREN;
            Name = "Bridelix";
            Label = "Fenberen";
        }

        /// <summary>
        /// Later calls return the same list instance, so changes made by a caller are seen by every
        /// other caller.
        /// </summary>
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            if (InjectorsList != null)
            {
                return InjectorsList;
            }
            DataTable dataTable = await this.GetSQLSelectResult("SELECT * FROM t_universal_serie_170ky");
            List<ICrInjector> injectorsList = new List<ICrInjector>();
            foreach (DataRow row in dataTable.Rows)
            {
                CrInjectorFenberen crInjector = new CrInjectorFenberen
                {
                    Configuration = new CrInjectorFenberenConfiguration(),
                    Id = Convert.ToUInt32(row["id"]),
                    CreationDate = Convert.ToDateTime(row["db_creation_date"]),
                    ManufacturerAssemblyCode = (row["dl_voiture"].ToString()),
                    ManufacturerPartNumber = (row["dl_mec_name"].ToString()),
                    ProgrammingCheckSum = (uint)Convert.ToInt32(row["dl_db_code"])
                };
                crInjector.Configuration.ManufacturerMajorVersion = Convert.ToInt32(row["appversion"]);
                injectorsList.Add(crInjector);
            }
            // Cached only after every row converts; a failing row leaves InjectorsList null so the
            // next call queries again.
            InjectorsList = injectorsList;
            return injectorsList;
        }
    }
}
