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
            this.Type = ManufacturerType.PETROL_Bosch_6bar;
        }

        /// <summary>
        /// Loads the injectors once per instance and then returns the same cached list, so callers
        /// share one list object.
        /// </summary>
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // Any non-null list counts as loaded, including an empty one, so an empty result is
            // not queried again.
            if (this.Injectors != null)
                return this.Injectors;

            var replaySqlConnectionViewModel = this.GetReplaySqlConnectionViewModel();
            // The query text comes from the string table and is filled with the installation
            // config id; the format string must have a {0} placeholder.
            DataTable dt = await base.ExecuteSubCubeQuery(string.Format(StringTable.GetString(13744), replaySqlConnectionViewModel.CheckalibInstallationconfigsId));

            List<ICrInjector> injectors = new List<ICrInjector>();

            // An empty table yields an empty list, which is still cached.
            foreach (DataRow row in dt.Rows)
            {
                PrInjectorPetrol6bar injector = new PrInjectorPetrol6bar();

                injector.SetSqlConnectionViewModel(this.GetReplaySqlConnectionViewModel());

                injector.Settings.Settings_id = Convert.ToInt32(row[StringTable.GetString(13709)]);
                injector.ArtNr1272 = FileServices.GetStringFromObject(row[StringTable.GetString(13820)]);
                // A negative database value wraps to a large uint instead of failing.
                injector.MasterList_id = (uint)Convert.ToInt32(row[StringTable.GetString(13712)]);
                injector.SerialNumber = FileServices.GetStringFromObject(row[StringTable.GetString(13717)]);
                // Convert.ToDateTime throws on a DBNull production date, which aborts the whole
                // load and leaves nothing cached.
                injector.ProductionDate = Convert.ToDateTime(row[StringTable.GetString(13726)]);

                injectors.Add(injector);
            }

            this.Injectors = injectors;
            return injectors;
        }
    }
}
