/*
 * Describes the VDO petrol manufacturer and lazily loads its injector list. The first
 * GetInjectorsList call queries rows matching this manufacturer's Id and maps each row to a VDO
 * injector. Later calls return the cached list.
 */
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans.PetrolBase
{
    public class PrManufacturerPetrolVDO : CrManufacturer
    {

        public PrManufacturerPetrolVDO()
        {
            ManufacturerType = ManufacturerType.VDO;
            ManufacturerName = StringTable.Get(9973);
            ManufacturerLabel = StringTable.Get(9953);
        }

        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // Once set, the cached list is returned as is, and nothing in this class clears it to
            // force a reload.
            if (InjectorsList != null)
                return InjectorsList;

            var allInfo = await InjectorsDBAccess.GetConfiguration(this, $"WHERE MixtureID = {Id}");

            var list = new List<ICrInjector>();

            foreach (DataRow row in allInfo.Rows)
            {
                var i = new PrInjectorPetrolVDO();

                // Settings must exist before the row is read, because TestplanID is written into
                // it below.
                i.Settings = new InjectorSettings();
                i.InjectorName = row[nameof(i.InjectorName)].ToString();
                i.InjectorCompNumber = row[nameof(i.InjectorCompNumber)].ToString();
                i.LastModified = Convert.ToDateTime(row[nameof(i.LastModified)]);
                i.Settings.TestplanID = Convert.ToInt32(row[nameof(i.Settings.TestplanID)]);
                i.QAGroup = (uint)Convert.ToInt32(row[nameof(i.QAGroup)], CultureInfo.InvariantCulture);


                list.Add(i);

            }

            InjectorsList = list; //classes property
            return InjectorsList;
        }
    }
}
