/*
 * Describes the petrol manufacturer. The constructor sets its label, name and type from the string
 * table. GetInjectorsList builds the injectors from one query on the replay connection and keeps
 * them for later calls.
 */
using System;
using Cascade.Model.DeviceCommunication;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans.PetrolBase
{
    public class PrManufacturerPetrol : CrManufacturer
    {
        public PrManufacturerPetrol()
        {
            this.Label = StringTable.GetString(13729);
            this.Name = StringTable.GetString(13758);
            this.ManufacturerType = ManufacturerType.MANUFACTURER_PETROL;
        }

        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // Only null triggers the query, so a list from an earlier call is returned as it is,
            // even when it is empty.
            if (this.Injectors != null)
                return this.Injectors;

            var replaySqlConnectionViewModel = this.GetReplaySqlConnectionViewModel();
            // The query text is a string table template, filled with the installation configs id
            // of the replay connection.
            DataTable dt = await base.ExecuteSubCubeQuery(string.Format(StringTable.GetString(13813), replaySqlConnectionViewModel.CheckalibInstallationconfigsId));

            List<ICrInjector> injectors = new List<ICrInjector>();

            foreach (DataRow row in dt.Rows)
            {
                PrInjectorPetrol injector = new PrInjectorPetrol();

                injector.SetSqlConnectionViewModel(this.GetReplaySqlConnectionViewModel());

                injector.Settings.Settings_id = Convert.ToInt32(row[StringTable.GetString(15709)]);
                injector.ArtNr1272 = FileServices.GetStringFromObject(row[StringTable.GetString(16053)]);
                // The value is read as an int and then cast, so -1 would become 4294967295.
                injector.MasterList_id = (uint)Convert.ToInt32(row[StringTable.GetString(15691)]);
                injector.SerialNumber = FileServices.GetStringFromObject(row[StringTable.GetString(16041)]);
                injector.ProductionDate = Convert.ToDateTime(row[StringTable.GetString(15692)]);

                injectors.Add(injector);
            }

            // The list is cached only after every row converts. If a row fails, Injectors stays
            // null and the next call queries again.
            this.Injectors = injectors;
            return injectors;
        }
    }
}
