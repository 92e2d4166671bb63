/*
 * Describes the Bosch piezo petrol manufacturer and loads its injectors from the database on
 * demand. GetInjectorsList fetches configuration rows whose MixtureID equals this manufacturer's
 * Id. It turns each row into an injector with new settings and stores the list in InjectorsList,
 * so later calls reuse it.
 */
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans.PetrolBase
{
    public class PrManufacturerPetrolBoschPiezo : CrManufacturer
    {
        public PrManufacturerPetrolBoschPiezo()
        {
            ManufacturerType = ManufacturerType.BOSCH_PIEZO;
            ManufacturerName = StringTable.Get(8273);
            ManufacturerLabel = StringTable.Get(15965);
        }

        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            if (InjectorsList != null)
                return InjectorsList;

            var allInfo = await InjectorsDBAccess.GetConfiguration(this, $"WHERE MixtureID = {Id}");

            var list = new List<ICrInjector>();

            foreach (DataRow row in allInfo.Rows)
            {
                var i = new PrInjectorPetrolBoschPiezo();

                i.Settings = new InjectorSettings();
                // Each column is looked up by the property's own name, so renaming a property
                // requires a matching column.
                i.InjectorName = row[nameof(i.InjectorName)].ToString();
                i.InjectorCompNumber = row[nameof(i.InjectorCompNumber)].ToString();
                i.LastModified = Convert.ToDateTime(row[nameof(i.LastModified)]);
                i.Settings.TestplanID = Convert.ToInt32(row[nameof(i.Settings.TestplanID)]);
                i.QAGroup = (uint)Convert.ToInt32(row[nameof(i.QAGroup)], CultureInfo.InvariantCulture);


                list.Add(i);

            }

            // An empty result still caches an empty list rather than null, so the query is not
            // repeated.
            InjectorsList = list; //classes property
            return InjectorsList;
        }
    }
}
