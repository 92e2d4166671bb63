using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrManufacturerSiemens : CrManufacturer
    {
        public CrManufacturerSiemens()
        {
            Name = "Siemens";
            Label = "Siemens";
            ManufacturerType = ManufacturerType.MANUFACTURER_SIEMENS;
        }

        /// <summary>
        /// Loads the non-deleted Siemens injectors ordered by ID, adds clones with an "R"-suffixed
        /// part number, and caches the combined list in InjectorsList.
        /// </summary>
        public async override Task<List<ICrInjector>> GetInjectorsList()
        {
            List<ICrInjector> _injectors;
            List<ICrInjector> _missingInjectors;
            List<ICrInjector> _variantInjectors;
            // A cached list is returned as is, so later database changes are not seen through this
            // instance.
            if (InjectorsList != null)
                return InjectorsList;

            _injectors = new List<ICrInjector>();
            var dt = await GetSQLSelectResult($"SELECT * FROM Injectors WHERE Branch = 'Siemens' AND Deleted = '0' ORDER BY ID");
            foreach (DataRow dr in dt.Rows)
            {
                CrInjectorSiemens _injector = new CrInjectorSiemens
                {
                    CreationDate = Convert.ToDateTime(dr["Date"]),
                    Id = (uint)Convert.ToInt32(dr["ID"]),
                    Name = dr["Name"].ToString(),
                    TBody = Convert.ToDouble(dr["TBody"]),
                    PartNumber = dr["PartNumber"].ToString(),
                    Code = dr["Code"].ToString(),
                };
                // Empty codes become "-", so Code is never left blank.
                if (_injector.Code.Length < 1)
                    _injector.Code = "-";

                // Only rows with Type 1 or 2 get a binding, read from BindingValue; other types
                // leave Binding unset.
                if (Convert.ToInt32(dr["Type"]) == 1 || Convert.ToInt32(dr["Type"]) == 2)
                {
                    _injector.Binding = new CrInjectorBinding();
                    _injector.Binding.Value = Convert.ToInt32(dr["BindingValue"]);
                }

                _injectors.Add(_injector);
            }

            //Aggiungo le mancanti
            _missingInjectors = new List<ICrInjector>();
            // A part number ending in "R" marks a variant; for example "A123R" is the variant of
            // "A123".
            _variantInjectors = _injectors.Where(x => x.PartNumber.EndsWith("R")).ToList();
            foreach (CrInjector _injector in _injectors)
            {
                // Any injector sharing its Correction value with a variant is skipped, and this
                // includes every variant itself.
                if (_variantInjectors.Exists(x => x.Correction == _injector.Correction)) continue;
                try
                {
                    // First throws when no part number equal to this one plus "R" exists, and the
                    // empty catch turns that into skipping the injector.
                    ICrInjector _variant = _variantInjectors.First(x => x.PartNumber == _injector.PartNumber + "R");
                    if (_variant != null)
                    {
                        // The clone gets a fixed creation date, the "R" part number and the code
                        // "-".
                        CrInjectorSiemens _missingBlock = _injector.Clone() as CrInjectorSiemens;
                        _missingBlock.CreationDate = Convert.ToDateTime("2000-01-01");
                        _missingBlock.PartNumber = _missingBlock.PartNumber + "R";
                        _missingBlock.Code = "-";
                        _missingInjectors.Add(_missingBlock);
                    }
                }
                catch (Exception)
                {
                }
            }
            // Clones are appended only after the loop, because adding to _injectors while
            // enumerating it would throw.
            _injectors.AddRange(_missingInjectors);
            // Cached only once filled, so a load that throws is read again by the next call.
            InjectorsList = _injectors;
            return _injectors;
        }
    }
}
