/*
 * Describes the iArt manufacturer, which loads its injector series from the Serie table once and
 * caches them. Each row whose manufacturer key equals CompleteKMID becomes a CrInjectoriArt, with
 * the cam timing offset, code, key, label and AIS flag copied from that row's columns.
 */
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrManufactureriArt : CrManufacturer
    {
        /// <summary>
        /// Name, label and type are fixed for every instance of this manufacturer.
        /// </summary>
        public CrManufactureriArt()
        {
            Name = "iArt";
            Label = "iArt";
            ManufacturerType = ManufacturerType.MANUFACTURER_IART;
        }

        public async override Task<List<ICrInjector>> GetInjectorsList()
        {
            List<ICrInjector> injectors = InjectorsList;
            // A null cache starts the load. A stored empty list still counts as loaded.
            if (InjectorsList is null)
            {
                // CompleteKMID is appended without quotes, so the filter compares it as a number.
                DataTable injectorsTable = await GetSQLSelectResult("SELECT * from Serie WHERE KMID_Manufacturer=" + CompleteKMID);
                injectors = new()
                {
                };

                foreach (DataRow row in injectorsTable.Rows)
                {
                    CrInjectoriArt crInjector = new();

                    // Each injector gets its own CrCamTimings, so offsets from different rows stay
                    // separate.
                    crInjector.CamTimings = new CrCamTimings();
                    crInjector.CamTimings.OffsetLow = System.Convert.ToInt32(row["cam_timings_offset_low"]);

                    crInjector.Code = System.Convert.ToString(row["Code"]);

                    crInjector.KMID = (UInt32)System.Convert.ToInt32(row["KMID"]);

                    crInjector.Label = System.Convert.ToString(row["Label"]);

                    // A numeric column value converts with zero giving false and any other number
                    // giving true.
                    crInjector.IsSensingAIS = System.Convert.ToBoolean(row["IsSensingAIS"]);

                    injectors.Add(crInjector);
                }
                // Later calls return this list instead of querying Serie again.
                InjectorsList = injectors;
            }

            return injectors;
        }

        /// <summary>
        /// The maker's key in the iArt series table: its Id.
        /// </summary>
        public string CompleteKMID => Id.ToString();
    }
}
