/*
 * Builds this manufacturer's injector list from tables read through DLL and caches it in
 * CustomInjectors. GetInjectorsList first loads FKName/TestPlanRef pairs into ReferencedInjectors.
 * It then makes one injector per row of the Instruments table, with notes taken from the newest
 * revision row and the related names that GetReferencedTestPlans finds through shared test plans.
 * Next it appends injectors for each TPi_Overview row and its related names. Once the cache is
 * set, later calls return it without reading the tables again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Manufacturer definition for UIS injectors.
    /// </summary>
    public class CrManufacturerBoschUIS : CrManufacturer
    {
        /// <summary>
        /// Each pair holds (FKName, TestPlanRef). The list stays null until LoadInjectorSelection
        /// runs, and both lookup paths check for that null. XmlIgnore keeps it out of XML
        /// serialization.
        /// </summary>
        [XmlIgnore] 
        public System.Collections.Generic.List<System.Tuple<string, string>> ReferencedInjectors;

        public CrManufacturerBoschUIS()
        {
            this.ManufacturerName = "";
            this.ManufacturerLabel = "";
            // Name and label start empty; only the manufacturer type is fixed here.
            this.ManufacturerType = ManufacturerType.Bosch_UIS;
        }

        private async Task LoadInjectorSelection()
        {
            DataTable dt = await this.DLL.ReadFileAsync("SELECT FKName, TestPlanRef FROM TestPlanReferences");

            // The list is rebuilt on every load, not merged. A DBNull cell becomes an empty string
            // through Convert.ToString.
            ReferencedInjectors = new System.Collections.Generic.List<System.Tuple<string, string>>();

            foreach (DataRow dr in dt.Rows)
            {
                ReferencedInjectors.Add(Tuple.Create(Convert.ToString(dr["FKName"]), Convert.ToString(dr["TestPlanRef"])));
            }
        }

        private System.Collections.Generic.List<string> GetReferencedTestPlans(string injectorId)
        {
            // LoadInjectorSelection is not awaited here, so ReferencedInjectors can still be null
            // right after this call. GetInjectorsList awaits the load before any lookup.
            if (this.ReferencedInjectors == null)
            {
                LoadInjectorSelection();
            }

            System.Collections.Generic.List<string> res = new System.Collections.Generic.List<string>();

            // Example with pairs (A,P), (B,P), (C,A): for "A" the first branch finds (A,P) and
            // returns B; for "P" no FKName matches, so every pair with TestPlanRef "P" gives A and
            // B; for "X" the result is empty.
            if (this.ReferencedInjectors != null)
            {
                // First search for the injector itself
                var foundInjector = this.ReferencedInjectors.Find(t => t.Item1 == injectorId);
                if (foundInjector != null)
                {
                    // Other injectors that share the test plan of the found injector
                    var matchingInjectors = this.ReferencedInjectors.FindAll(t => t.Item2 == foundInjector.Item2 && t.Item1 != injectorId);

                    foreach (var injector in matchingInjectors)
                    {
                        res.Add(injector.Item1);
                    }
                }
                else
                {
                    // Injectors that reference the given name as their test plan
                    var matchingInjectors = this.ReferencedInjectors.FindAll(t => t.Item2 == injectorId);

                    if (matchingInjectors.Count > 0)
                    {
                        foreach (var injector in matchingInjectors)
                        {
                            res.Add(injector.Item1);
                        }
                    }
                }
            }

            return res;
        }

        public override async Task<System.Collections.Generic.List<ICrInjector>> GetInjectorsList()
        {
            // A cached list is returned as is, so every later call gets the same list instance.
            if (CustomInjectors != null)
            {
                return CustomInjectors;
            }

            System.Data.DataTable dt = await DLL.ReadFileAsync("SELECT COUNT(*) AS Count FROM " + Instruments);

            if (CustomInjectors != null && dt.Rows.Count > 0 && CustomInjectors.Count == Convert.ToInt32(dt.Rows[0]["Count"]))
            {
                return CustomInjectors;
            }

            // This load is awaited, so the lookups in both loops below see the filled pairs.
            if (this.ReferencedInjectors == null)
            {
                await LoadInjectorSelection();
            }

            dt = await DLL.ReadFileAsync("SELECT * FROM " + Instruments);

            System.Collections.Generic.List<ICrInjector> injectors = new System.Collections.Generic.List<ICrInjector>();

            foreach (DataRow dr in dt.Rows)
            {
                CrInjectorBoschUIS i = new CrInjectorBoschUIS();

                i.SetInjectorCode("");
                i.SetInjectorInfo(new InjectorInfo());
                i.InjectorInfo.TI_Code = Convert.ToInt32(dr["TI_Code"]);
                i.setInjectorID((uint) Convert.ToInt32(dr["TI_Code"]));
                i.setInjectorName(Convert.ToString(dr["Bezeichnung"]));
                i.setCharacteristicCurve(Convert.ToString(dr["KennlinienTyp"]));
                i.setRadioFrequency(Convert.ToDouble(dr["Freq_min"]));
                i.SetInjectorFactory(Convert.ToString(dr["Werk"]));
                i.SetBipType((BIPType) ((Convert.ToInt32(dr["Freq_min"]) == 126) ? 1 : 0));

                var testplan = Convert.ToString(dr["Bezeichnung"]);
                // Example: "*AB 12/X" is split at '/' to "*AB 12", loses the leading and trailing
                // asterisks to "AB 12", and becomes "AB_12".
                string Bezeichnung = testplan.Split(new char[] {'/'})[0].Trim(new char[] {'*'}).Replace(' ', '_');

                // Single quotes are doubled to stay inside the SQL literal. Rows are sorted newest
                // first, and only the first row feeds the note.
                DataTable dtRevision = await DLL.ReadFileAsync("SELECT * FROM TestpläneRevis WHERE TestplanBez = '" + Bezeichnung.Replace("'", "''") + "' ORDER BY RevisionsDatum DESC");

                i.SetTestPlanInfo(new TestPlanInfo
                {
                    Notes = new List<string>
                    {
                        $"Implausible: {Convert.ToString(dr["Implausible"])}\r\n",
                        "Anmerkung: " + (dtRevision.Rows.Count > 0 ? Convert.ToString(dtRevision.Rows[0]["ToPrintF"]) : ""),
                        "Achtung: Bitte ggf. ein Grundservice mit IMA an der UIS durchführen.",
                    },
                    Warnings = new List<string>
                    {
                        "",
                    },
                });

                i.SetTestPlanRevision(Convert.ToString(dr["Ursprüngliches_Angebot"]));
                // An empty Ursprüngliches_Angebot, or a DBNull one, which converts to "", falls
                // back to the injector name.
                if (i.TestPlanRevision.Length < 1)
                {
                    i.SetTestPlanRevision(i.InjectorName);
                }

                i.SetReferencedTestPlans(GetReferencedTestPlans(i.InjectorName));

                injectors.Add(i);
            }

            // The parameter-table injectors are kept before the second query. The overview
            // entries are later appended to this same list, which is cached only at the end.
            System.Collections.Generic.List<ICrInjector> result = injectors;

            // Injectors defined outside of the parameter table
            System.Data.DataTable dt2 = await DLL.ReadFileAsync("SELECT * FROM TPi_Overview");

            injectors = new System.Collections.Generic.List<ICrInjector>();

            foreach (DataRow dr in dt2.Rows)
            {
                string injectorName = Convert.ToString(dr["InjectorName"]);
                // The overview name is added after its related names, so each overview row gives
                // at least one injector. All of them share that row's TI_Code and have frequency
                // 0.
                System.Collections.Generic.List<string> names = GetReferencedTestPlans(injectorName);
                names.Add(injectorName);

                foreach (string name in names)
                {
                    CrInjectorBoschUIS i = new CrInjectorBoschUIS();

                    i.SetInjectorCode("");
                    i.SetInjectorInfo(new InjectorInfo());
                    i.InjectorInfo.TI_Code = Convert.ToInt32(dr["TI_Code"]);
                    i.setInjectorID((uint) Convert.ToInt32(dr["TI_Code"]));
                    i.setRadioFrequency(Convert.ToDouble("0"));
                    i.setInjectorName(name);

                    i.SetTestPlanRevision(i.InjectorName);

                    // Each generated name gets its own lookup, so its related names can differ
                    // from those of the overview entry.
                    i.SetReferencedTestPlans(GetReferencedTestPlans(name));

                    injectors.Add(i);
                }
            }

            // The overview injectors are appended after the parameter-table ones. Only now is the
            // cache set, so a failing query leaves CustomInjectors unchanged.
            result.AddRange(injectors);
            this.CustomInjectors = result;

            return this.CustomInjectors;
        }
    }
}
