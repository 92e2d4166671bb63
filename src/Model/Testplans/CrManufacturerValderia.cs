/*
 * Builds and caches the Valderia injector catalog by reading five database tables in turn through
 * GetSQLSelectResult and turning their rows into CrInjectorValderia objects. GetInjectorsList
 * returns the cached InjectorsList when it is set. Otherwise it loads the introduction rows into
 * _valderiaReferences, then reads the master, RIS, CID-at-X and association rows into one list,
 * which it stores and returns. Pulse profiles come from GetValderiaPulseProfileID for tables that
 * hold a cam drive code, or straight from a numeric column in the RIS list. The master and RIS
 * tables each add a cloned second entry under another Catalog value.
 */
using Cascade.Model.Coding;
using Cascade.Model.Coding.Valderia;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans.Valderia;
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;


namespace Cascade.Model.Testplans
{
    public class CrManufacturerValderia : CrManufacturer
    {
        public CrManufacturerValderia()
        {
            Label = "VALDERIA";
            ManufacturerType = ManufacturerType.MANUFACTURER_VALDERIA;
        }

        /// <summary>
        /// Recreated on every uncached load of GetInjectorsList, so entries from an earlier load
        /// are dropped, then filled from ValderiaIntroductionList.
        /// </summary>
        List<CrValderiaReference> _valderiaReferences;

        /// <summary>
        /// Maps a cam drive code string to a ValderiaPulseProfileType value cast to int. Any code
        /// not listed, including an empty string or "INT", falls back to INT, the same result as
        /// "2006"; for example "2041" gives DI_ORION_HM.
        /// </summary>
        int GetValderiaPulseProfileID(string reference)
        {
            int type;

            switch (reference)
            {
                case "2006":
                    type = (int)ValderiaPulseProfileType.INT;
                    break;
                case "2016":
                    type = (int)ValderiaPulseProfileType.DI_BRAKE_1;
                    break;
                case "2020":
                    type = (int)ValderiaPulseProfileType.DI_ORION_2;
                    break;
                case "2025":
                    type = (int)ValderiaPulseProfileType.DI_BRAKE_2;
                    break;
                case "2029":
                    type = (int)ValderiaPulseProfileType.DI_ORION;
                    break;
                case "2041":
                    type = (int)ValderiaPulseProfileType.DI_ORION_HM;
                    break;
                case "2042":
                    type = (int)ValderiaPulseProfileType.DI_ORION_JM;
                    break;
                case "2043":
                    type = (int)ValderiaPulseProfileType.DI_ORION_GCI;
                    break;
                default:
                    type = (int)ValderiaPulseProfileType.INT;
                    break;
            }

            return type;
        }


        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // After the first full load, later calls return the same list instance without
            // querying again.
            if (InjectorsList != null) return InjectorsList;

            List<ICrInjector> injectors = new List<ICrInjector>();
            // Each query below replaces this table with its own result, so rows are read before
            // the next query runs.
            DataTable table = new DataTable();

            _valderiaReferences = new List<CrValderiaReference>();

            //Valderia CID
            table = await GetSQLSelectResult("SELECT * FROM ValderiaIntroductionList");// Valderia CID Select
            // ReferenceID goes through Convert.ToInt32 on its text, so a non-numeric value throws
            // and ends the whole load before anything is cached.
            foreach (DataRow row in table.Rows)
            {
                _valderiaReferences.Add(new CrValderiaReference
                {
                    InjectorName = row["Label on injector"].ToString(),
                    ReferenceID = Convert.ToInt32(row["ReferenceID"].ToString())
                });
            }

            table = await GetSQLSelectResult("SELECT * FROM ValderiaMasterCIDList");// Valderia CID Select
            foreach (DataRow row in table.Rows)
            {
                CrInjectorValderia injector = new CrInjectorValderia();

                // Only the exact text "CR" gives CR hardware; any other value, including an empty
                // one, gives Valderia hardware.
                if (row["Hardware"].ToString() == "CR")
                    injector.Hardware = new CrHardwareCR();
                else
                    injector.Hardware = new CrHardwareValderia();

                // This table stores a cam drive code, which goes through GetValderiaPulseProfileID,
                // whereas the RIS list stores the numeric profile ID directly.
                injector.Hardware.PulseProfileID = GetValderiaPulseProfileID(row["Cam drive injection"].ToString());
                injector.TestPlan = (uint)Convert.ToInt32(row["TPID"].ToString());
                injector.Name = row["Label on injector"].ToString();
                injector.ReferenceId = Convert.ToInt32(row["ReferenceID"].ToString());

                string codeType = row["Code type"].ToString();
                injector.CylindersCount = Convert.ToString(row["Number of cylinder"]);
                // A code type of "NA" or empty leaves CodeType as the injector was created; any
                // other text must parse as an integer or the conversion throws.
                if (codeType != "NA" && codeType.Length >= 1)
                {
                    injector.CodeType = (ValderiaCodeType)Convert.ToInt32(codeType);
                }

                injector.CreationDate = Convert.ToDateTime(row["Introduction date"]);
                injector.Catalog = "CID";
                injector.CatalogType = "CID at X";
                injectors.Add(injector);

                // Each master row yields two entries: the original under catalog "CID" and a clone
                // moved to catalog "RIS" with a fixed creation date.
                CrInjectorValderia copy = injector.Clone() as CrInjectorValderia;
                copy.CreationDate = Convert.ToDateTime("2000-01-01");
                copy.Catalog = "RIS";
                injectors.Add(copy);
            }

            //Valderia OES/Corp
            table = await GetSQLSelectResult("SELECT * FROM ValderiaRISList");// Valderia OES Corp Select
            foreach (DataRow row in table.Rows)
            {
                CrInjectorValderia injector = new CrInjectorValderia();

                string hardware = row["Injector type"].ToString();
                // Every row starts with Valderia hardware, and only an injector type of exactly "CR"
                // replaces it with CR hardware.
                injector.Hardware = new CrHardwareValderia();
                if (hardware == "CR")
                {
                    injector.Hardware = new CrHardwareCR();
                }
                // This list holds the numeric profile ID itself, so no mapping through
                // GetValderiaPulseProfileID is applied.
                injector.Hardware.PulseProfileID = Convert.ToInt32(row["PulseProfileManufacturerID"]);

                injector.Name = row["Label on injector"].ToString();
                injector.ReferenceId = Convert.ToInt32(row["ReferenceID"].ToString());

                // The test plan here is set as an object on Testplan, while the master and
                // CID-at-X rows set the numeric TestPlan.
                CrTestPlanValderiaOther testPlan = new CrTestPlanValderiaOther();
                testPlan.Id = (uint)Convert.ToInt32(row["Test plan"]);
                injector.Testplan = testPlan;

                injector.CylindersCount = Convert.ToString(row["CylindersCount"]);
                injector.CreationDate = Convert.ToDateTime(row["Date"]);
                injector.CodeType = (ValderiaCodeType)Convert.ToInt32(row["Code"]);
                injector.Catalog = "CID";
                injector.CatalogType = "RIS Asso";
                injectors.Add(injector);

                // The RIS copy keeps this row's own creation date; only its catalog changes.
                CrInjectorValderia copy = injector.Clone() as CrInjectorValderia;
                copy.Catalog = "RIS";
                injectors.Add(copy);
            }

            //Valderia CID at X
            table = await GetSQLSelectResult("SELECT * FROM ValderiaRISCidAtXQueryList");// Valderia OES Corp Select
            foreach (DataRow row in table.Rows)
            {
                CrInjectorValderia injector = new CrInjectorValderia();

                // Hardware is set only when the column is exactly "ALL" or "CR". Any other value
                // leaves injector.Hardware as CrInjectorValderia creates it.
                if (row["Hardware"].ToString() == "ALL")
                {
                    injector.Hardware = new CrHardwareValderia();
                    injector.Hardware.PulseProfileID = GetValderiaPulseProfileID(row["Cam drive injection"].ToString());
                }
                if (row["Hardware"].ToString() == "CR")
                {
                    injector.Hardware = new CrHardwareCR();
                    string camDrive = row["Cam drive injection"].ToString();
                    // For CR hardware only a cam drive value of "INT" sets a profile ID, here 1;
                    // other values keep whatever CrHardwareCR starts with.
                    if (camDrive == "INT")
                        injector.Hardware.PulseProfileID = 1;
                }

                injector.TestPlan = (uint)Convert.ToInt32(row["TPID"].ToString());
                injector.Name = row["Injector name"].ToString();
                injector.ReferenceId = Convert.ToInt32(row["ReferenceID"]);

                string codeType = row["Code type"].ToString();
                injector.CylindersCount = Convert.ToString(row["Number of cylinder"]);
                if (codeType != "NA" && codeType.Length >= 1)
                {
                    injector.CodeType = (ValderiaCodeType)Convert.ToInt32(codeType);
                }

                injector.CreationDate = Convert.ToDateTime(row["Introduction date"]);
                // Rows from this table get a single entry, no clone, and no CatalogType.
                injector.Catalog = "CID at X";

                injectors.Add(injector);
            }

            //Valderia OES/Corp Asso
            table = await GetSQLSelectResult("SELECT * FROM ValderiaRISAssoList");// Valderia OES/Corp Asso Select
            foreach (DataRow row in table.Rows)
            {
                // Association rows set only name, reference and catalog; hardware, test plan,
                // dates and code type stay as the constructor leaves them.
                CrInjectorValderia injector = new CrInjectorValderia();

                injector.Name = row["Label on injector"].ToString();
                injector.ReferenceId = Convert.ToInt32(row["ReferenceID"]);
                injector.Catalog = "RIS Asso";

                injectors.Add(injector);
            }
            // The cache is set only after all five queries and conversions succeed, so a failed
            // load leaves it null and the next call queries again.
            InjectorsList = injectors;

            return injectors;
        }
    }
}
