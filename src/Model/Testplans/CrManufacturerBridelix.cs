/*
 * Builds and caches the Bridelix manufacturer's injector catalogue by reading four database tables
 * in turn and turning each row into an injector object. GetInjectorsList runs its queries through
 * the inherited GetSQLSelectResult and fills one list in table order: base Bridelix, C3i, C4i,
 * then Others. It stores the list in the inherited InjectorsList, and later calls return it
 * without touching the database. The first three tables give fully populated injectors that are
 * initialised with InitAsync and tagged with a test stand, while Others rows only get identity
 * fields and the "Others" category.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Manufacturer entry for Bridelix; beyond the base class, its only behaviour is the
    /// table-driven injector loading below.
    /// </summary>
    public class CrManufacturerBridelix : CrManufacturer
    {
        /// <summary>
        /// Sets the identity fields the base class exposes; Name and Label hold the same text.
        /// </summary>
        public CrManufacturerBridelix()
        {
            this.ManufacturerType = ManufacturerType.MANUFACTURER_BRIDELIX;
            this.Name = "Bridelix";
            this.Label = "Bridelix";
        }

        /// <summary>
        /// Returns the cached list when one exists, otherwise loads all four tables first, so the
        /// first call costs four queries and later calls none.
        /// </summary>
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // Only null triggers a load, so an empty list (every table empty) is still cached and
            // never reloaded. If any query or conversion throws, the field stays null and the next
            // call starts over.
            if (this.InjectorsList == null)
            {
                // Rows are collected locally and assigned to the field only at the end, so a
                // failed load never leaves a half-filled cached list.
                List<ICrInjector> InjectorList = new List<ICrInjector>();

                System.Data.DataTable Table = await this.GetSQLSelectResult("SELECT * FROM CrInjectorBridelix");
                foreach (System.Data.DataRow Row in Table.Rows)
                {
                    CrInjectorBridelix Injector;
                    // The uint cast of a negative IQA runs unchecked by default and wraps, so -1
                    // becomes 4294967295.
                    Injector = new CrInjectorBridelix()
                    {
                        Settings = new CrInjectorSettings() { Binding = 2 },
                        Q_IQA = (uint)Convert.ToInt32(Row["IQA"]),
                        Q_IqCode = Convert.ToString(Row["IQCode"]),
                        Q_REF = Row["REF"].ToString(),
                        Q_Category = "Bridelix"
                    };

                    Injector.Q_O = Convert.ToInt32(Row["O"]);
                    Injector.Q_E_Min = Convert.ToInt32(Row["E_Min"]);
                    Injector.Q_E_Max = Convert.ToInt32(Row["E_Max"]);
                    Injector.Q_I_Min = Convert.ToInt32(Row["I_Min"]);
                    Injector.Q_D = Convert.ToString(Row["D"]);

                    // InitAsync is awaited before Q_TestStand is set, so each row's stand name is
                    // assigned only after its initialisation finishes.
                    await Injector.InitAsync();
                    Injector.Q_TestStand = "Bridelix";

                    InjectorList.Add(Injector);
                }

                Table = await this.GetSQLSelectResult("SELECT * FROM CrInjectorBridelixC3i");
                foreach (System.Data.DataRow Row in Table.Rows)
                {
                    CrInjectorBridelixC3i Injector;
                    // C3i rows read fewer limit columns than base rows (no E_Max or I_Min). They
                    // add the P2 and P4 limits and the P3 and P4 flow values, including Q0_P4.
                    Injector = new CrInjectorBridelixC3i()
                    {
                        Settings = new CrInjectorSettings() { Binding = 2 },
                        Q_IQA = (uint)Convert.ToInt32(Row["IQA"]),
                        Q_IqCode = Convert.ToString(Row["IQCode"]),
                        Q_REF = Row["REF"].ToString(),
                        Q_Category = "Bridelix"
                    };

                    Injector.Q_O = Convert.ToInt32(Row["O"]);
                    Injector.Q_E_Min = Convert.ToInt32(Row["E_Min"]);
                    Injector.Q_D = Convert.ToString(Row["D"]);

                    await Injector.InitAsync();
                    Injector.Q_TestStand = "C3i";

                    // These values are assigned after InitAsync, so InitAsync runs without them.
                    Injector.Q_Origine = Convert.ToDouble(Row["Origine"]);
                    Injector.Q_P2_CMin = Convert.ToDouble(Row["P2_CMin"]);
                    Injector.Q_P2_CMax = Convert.ToDouble(Row["P2_CMax"]);
                    Injector.Q_P4_CMin = Convert.ToDouble(Row["P4_CMin"]);
                    Injector.Q_P4_CMax = Convert.ToDouble(Row["P4_CMax"]);

                    Injector.Q1_P3 = Convert.ToDouble(Row["Q1_P3"]);
                    Injector.Q2_P3 = Convert.ToDouble(Row["Q2_P3"]);
                    Injector.Q3_P3 = Convert.ToDouble(Row["Q3_P3"]);
                    Injector.Q4_P3 = Convert.ToDouble(Row["Q4_P3"]);
                    Injector.Q0_P4 = Convert.ToDouble(Row["Q0_P4"]);
                    Injector.Q1_P4 = Convert.ToDouble(Row["Q1_P4"]);
                    Injector.Q2_P4 = Convert.ToDouble(Row["Q2_P4"]);
                    Injector.Q3_P4 = Convert.ToDouble(Row["Q3_P4"]);
                    Injector.Q4_P4 = Convert.ToDouble(Row["Q4_P4"]);

                    InjectorList.Add(Injector);
                }

                Table = await this.GetSQLSelectResult("SELECT * FROM CrInjectorBridelixC4i");
                foreach (System.Data.DataRow Row in Table.Rows)
                {
                    CrInjectorBridelixC4i Injector;
                    // C4i rows read the same columns as C3i except Q0_P4, and add the P5 limits
                    // and the Q1 to Q4 P5 values.
                    Injector = new CrInjectorBridelixC4i()
                    {
                        Settings = new CrInjectorSettings() { Binding = 2 },
                        Q_IQA = (uint)Convert.ToInt32(Row["IQA"]),
                        Q_IqCode = Convert.ToString(Row["IQCode"]),
                        Q_REF = Row["REF"].ToString(),
                        Q_Category = "Bridelix"
                    };

                    Injector.Q_O = Convert.ToInt32(Row["O"]);
                    Injector.Q_E_Min = Convert.ToInt32(Row["E_Min"]);
                    Injector.Q_D = Convert.ToString(Row["D"]);

                    await Injector.InitAsync();
                    Injector.Q_TestStand = "C4i";

                    Injector.Q_Origine = Convert.ToDouble(Row["Origine"]);
                    Injector.Q_P2_CMin = Convert.ToDouble(Row["P2_CMin"]);
                    Injector.Q_P2_CMax = Convert.ToDouble(Row["P2_CMax"]);
                    Injector.Q_P4_CMin = Convert.ToDouble(Row["P4_CMin"]);
                    Injector.Q_P4_CMax = Convert.ToDouble(Row["P4_CMax"]);
                    Injector.Q_P5_CMin = Convert.ToDouble(Row["P5_CMin"]);
                    Injector.Q_P5_CMax = Convert.ToDouble(Row["P5_CMax"]);

                    Injector.Q1_P3 = Convert.ToDouble(Row["Q1_P3"]);
                    Injector.Q2_P3 = Convert.ToDouble(Row["Q2_P3"]);
                    Injector.Q3_P3 = Convert.ToDouble(Row["Q3_P3"]);
                    Injector.Q4_P3 = Convert.ToDouble(Row["Q4_P3"]);
                    Injector.Q1_P4 = Convert.ToDouble(Row["Q1_P4"]);
                    Injector.Q2_P4 = Convert.ToDouble(Row["Q2_P4"]);
                    Injector.Q3_P4 = Convert.ToDouble(Row["Q3_P4"]);
                    Injector.Q4_P4 = Convert.ToDouble(Row["Q4_P4"]);
                    Injector.Q1_P5 = Convert.ToDouble(Row["Q1_P5"]);
                    Injector.Q2_P5 = Convert.ToDouble(Row["Q2_P5"]);
                    Injector.Q3_P5 = Convert.ToDouble(Row["Q3_P5"]);
                    Injector.Q4_P5 = Convert.ToDouble(Row["Q4_P5"]);

                    InjectorList.Add(Injector);
                }


                Table = await this.GetSQLSelectResult("SELECT * FROM CrInjectorBridelixOthers");
                foreach (System.Data.DataRow Row in Table.Rows)
                {
                    // Others rows get no InitAsync call, no Q_TestStand and none of the limit or
                    // flow fields.
                    CrInjectorBridelix Injector = new CrInjectorBridelix();

                    // For rows from the Others table, Settings is set only when TestStand is
                    // exactly "C4i" (case-sensitive); every other row keeps whatever Settings the
                    // CrInjectorBridelix constructor gives it.
                    if (Convert.ToString(Row["TestStand"]) == "C4i")
                    {
                        Injector.Settings = new CrInjectorSettings() { Binding = 2 };
                    }

                    Injector.Q_IQA = (uint)Convert.ToInt32(Row["IQA"]);
                    Injector.Q_IqCode = Convert.ToString(Row["IQCode"]);
                    Injector.Q_REF = Row["REF"].ToString();
                    Injector.Q_Category = "Others";

                    InjectorList.Add(Injector);
                }

                // Publishes the complete list; from here on the method returns this same list
                // instance.
                this.InjectorsList = InjectorList;
            }

            return this.InjectorsList;
        }
    }
}
