/*
 * Describes the 6-bar petrol manufacturer. Its GetInjectorsList turns each row of one query into
 * an injector and caches the list in InjectorsList.
 */
using System;
using Cascade.Model.DeviceCommunication;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans.PetrolBase
{
    public class PrManufacturerPetrol6bar : CrManufacturer
    {
        public PrManufacturerPetrol6bar()
        {
            this.Name = StringTable.GetString(13414);
            this.Label = StringTable.GetString(13434);
            this.ManufacturerType = ManufacturerType.MANUFACTURER_PETROL_6BAR;
        }

        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // An empty list from an earlier call still counts as loaded and is returned without a
            // new query.
            if (this.InjectorsList != null)
                return this.InjectorsList;

            // The query text comes from the string table and runs on the factory database.
            DataTable dt = await this.GetSQLSelectResult(StringTable.GetString(13744));

            List<ICrInjector> injectors = new List<ICrInjector>();

            foreach (DataRow row in dt.Rows)
            {
                PrInjectorPetrol6bar injector = new PrInjectorPetrol6bar();

                injector.ManufacturerPartNumber = Convert.ToString(row[StringTable.GetString(13820)]);
                // A negative value would wrap when it is cast to uint.
                injector.Id = (uint)Convert.ToInt32(row[StringTable.GetString(13712)]);
                injector.SerialNumber = Convert.ToString(row[StringTable.GetString(13717)]);
                // Convert.ToDateTime throws on DBNull, which ends the whole load before anything
                // is cached.
                injector.CreationDate = Convert.ToDateTime(row[StringTable.GetString(13726)]);

                injectors.Add(injector);
            }

            this.InjectorsList = injectors;
            return injectors;
        }
    }
}
