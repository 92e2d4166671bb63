/*
 * Loads Bridelix UIS injector records from table T_051_BSt into CrInjector4pinUIS objects and
 * caches them in the inherited InjectorsList. The first call queries the database, and later calls
 * return the cached list without querying again. A change to QueryFilter after the first load
 * therefore has no effect until InjectorsList is set back to null.
 */
using Cascade.Model.Coding;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans.BridelixUIS
{
    public class CrManufacturer4pinUIS : CrManufacturer
    {
        public CrManufacturer4pinUIS()
        {
            this.Name = "BridelixUIS";
            this.Label = "Bridelix UIS";
            this.ManufacturerType = ManufacturerType.MANUFACTURER_4PIN_UIS;
        }

        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            if (InjectorsList != null)
            {
                return InjectorsList;
            }

            DataTable InjectorsDataTable = await GetSQLSelectResult("SELECT COUNT(*) AS InjectorCount FROM T_051_BSt" + QueryFilter);
            if (InjectorsList != null && InjectorsDataTable.Rows.Count > 0 && InjectorsList.Count == Convert.ToInt32(InjectorsDataTable.Rows[0]["InjectorCount"]))
            {
                return InjectorsList;
            }

            // Every column of each matching row is read. The rows are mapped in the order the
            // query returns them.
            InjectorsDataTable = await GetSQLSelectResult("SELECT * FROM T_051_BSt" + QueryFilter);
            List<ICrInjector> _InjectorsList = new List<ICrInjector>();
            foreach (DataRow injector in InjectorsDataTable.Rows)
            {
                CrInjector4pinUIS _injector = new CrInjector4pinUIS();
                _injector.BarcodeString = Convert.ToString(injector["XEUniqueIDMeas"]);
                _injector.Coding = new InjectorCoding();
                _injector.CodingType = Convert.ToInt32(injector["YALSUType"]);
                // The value is read as a signed int and then cast to uint, so a stored -1 becomes
                // 4294967295.
                _injector.SequenceNumber = (uint)Convert.ToInt32(injector["YAJProdSeqNr"]);
                _injector.ArtNr = Convert.ToString(injector["XHPPartIDMeas"]);
                _injector.MeasurementDate = Convert.ToDateTime(injector["MeasDate"]);
                _injector.TestplanID = (uint)Convert.ToInt32(injector["TestPlanID"]);
                TestPlanInfo _testplaninfo = new TestPlanInfo();
                // The stored value is split on periods, so "A.B.C" becomes the list ["A", "B",
                // "C"].
                _testplaninfo.Testplan_Lastused = Convert.ToString(injector["YBVTPLastUsedMeas"]).Split(Convert.ToChar(".")).ToList();
                _injector.InjectorTestplanInfo = _testplaninfo;
                _injector.Coding = new InjectorCoding();
                _injector.CodingType = Convert.ToInt32(injector["YALSUType"]);
                _InjectorsList.Add(_injector);
            }
            // The cache is assigned only after every row has converted. If a Convert call throws,
            // InjectorsList stays null and the next call queries again.
            InjectorsList = _InjectorsList;
            return InjectorsList;
        }

        /// <summary>
        /// The filter is appended verbatim right after the table name. It must therefore start with
        /// its own leading space, as in " WHERE ...". A null filter concatenates as nothing.
        /// </summary>
        public string QueryFilter { get; set; }
    }
}
