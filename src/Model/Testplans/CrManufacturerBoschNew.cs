/*
 * Defines the newer Bosch manufacturer entry, which names itself in its constructor and turns the
 * Bosch injector table into typed injector objects. GetInjectorsList reads every injector row
 * once, picks a concrete injector class and type from each row's serial-number length and code
 * type, and copies the calibration fields across. The finished list is stored in InjectorsList, so
 * later calls return that same instance without querying the database again.
 */
using Cascade.ViewModel;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model.Coding.Bosch;

namespace Cascade.Model.Testplans
{
    public class CrManufacturerBoschNew : CrManufacturerBosch
    {
        public CrManufacturerBoschNew()
        {
            // Name, Label and ManufacturerType are all set from the Bosch New resources so that
            // this entry can be told apart from the base Bosch manufacturer.
            base.Name = Strings.ManufacturerTypeBoschNew;
            base.Label = Strings.ManufacturerLabelBoschNew;
            base.ManufacturerType = ManufacturerType.MANUFACTURER_BOSCH_NEW;
        }

        public async override Task<List<ICrInjector>> GetInjectorsList()
        {
            // Any non-null list counts as already loaded, including an empty one, so a result is
            // never refreshed by this method once it has been stored.
            if (this.InjectorsList != null)
            {
                return this.InjectorsList;
            }
            // The query text is assembled from a resource prefix, the table names for this
            // manufacturer's CrDatabase and an order-by suffix, so the rows arrive already sorted.
            DataTable dataTable = await SQLiteDataBase.LoadDataTableAsync(Strings.SqlQInjectorBosch + SQLiteDataBase.DataBaseTableNames(base.CrDatabase) + Strings.SqlQOrderBy, null);
            List<ICrInjector> injectorsList = new List<ICrInjector>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                int num = Convert.ToInt32(dataRow.Field<object>(Strings.SerialNumberLength));
                CrInjectorBoschNew crInjectorBoschNew;
                // Serial-number length picks the class: a length of 14 or more gives a HEUI
                // injector, while 13 or less gives an Intbz injector. A null length converts to 0
                // and so goes down the Intbz path.
                if (num >= 14)
                {
                    crInjectorBoschNew = new CrInjectorHEUIBoschNew();
                    crInjectorBoschNew.TypeC = InjectorType.HeuiBosch;
                }
                else
                {
                    crInjectorBoschNew = new CrInjectorIntbzBoschNew();
                    // A CodeType of 0 leaves TypeC at whatever the new Intbz instance starts with.
                    // A value of 39 gives IntV, and any other non-zero value, such as 40, gives
                    // IntD.
                    if (Convert.ToInt32(dataRow.Field<object>(Strings.CodeType)) != 0)
                    {
                        if (Convert.ToInt32(dataRow.Field<object>(Strings.CodeType)) == 39)
                        {
                            crInjectorBoschNew.TypeC = InjectorType.IntVBoschNew;
                        }
                        else
                        {
                            crInjectorBoschNew.TypeC = InjectorType.IntDBoschNew;
                        }
                    }
                }
                crInjectorBoschNew.SerialNumber = Convert.ToString(dataRow.Field<object>(Strings.SerialNumber));
                // Only positive stored values count as checked, so both 0 and negative values give
                // false.
                crInjectorBoschNew.Checked = (((Convert.ToInt32(dataRow.Field<object>(Strings.Checked)) > 0) ? 1 : 0) != 0);
                crInjectorBoschNew.IMAInjectorCalibFile = dataRow.Field<object>(Strings.IMAInjectorCalibFile).ToString();
                crInjectorBoschNew.IMAInjectorCalibrationFlowValue = Convert.ToInt32(dataRow.Field<object>(Strings.IMAInjectorCalibFlow));
                crInjectorBoschNew.TempCompensationIntercept = Convert.ToDouble(dataRow.Field<object>(Strings.TempCompensationIntercept2));
                crInjectorBoschNew.TempCompensationSlope = Convert.ToDouble(dataRow.Field<object>(Strings.TempCompensationSlope2));
                crInjectorBoschNew.ModelName = dataRow.Field<object>(Strings.Model2).ToString();
                injectorsList.Add(crInjectorBoschNew);
            }
            // The list is stored before it is returned, which makes the caller and the cache share
            // one instance.
            this.InjectorsList = injectorsList;
            return injectorsList;
        }
    }
}
