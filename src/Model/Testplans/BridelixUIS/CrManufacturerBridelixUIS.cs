/*
 * Builds the Bridelix UIS injector list for the current project and caches it on InjectorsList.
 * GetInjectorsList returns the cached list as soon as it is set. Otherwise it looks up the
 * project's test plans and turns each serialschange row of ProjectID into a CrInjectorBridelixUIS.
 * It then appends one more per row of serialschangebx and stores the list. A conversion that
 * throws on any row leaves the method before that store, so InjectorsList stays null and the next
 * call reads the tables again.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.ViewModel;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans.BridelixUIS
{
    /// <summary>
    /// Manufacturer entry for Bridelix UIS injectors, built from the project's serialschange rows
    /// followed by every row of serialschangebx.
    /// </summary>
    public class CrManufacturerBridelixUIS : CrManufacturer
    {
        public CrManufacturerBridelixUIS()
        {
            this.Name = EngStrings.Manufacturer_BridelixUIS;
            this.Label = EngStrings.Manufacturer_BridelixUIS_Label;
            this.ManufacturerType = ManufacturerType.MANUFACTURER_BRIDELIX_UIS;
        }

        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            if (this.InjectorsList != null) return this.InjectorsList;

            // Fetches the project's test plans, with ProjectID written straight into the SQL text;
            // the result feeds only the comparison below.
            DataTable testplanReference = await this.GetSQLSelectResult($"SELECT TestPlan.TestPlanId, TestPlan.TestPlanName FROM Project, TestPlan WHERE Project.ProjectId = TestPlan.ProjectId AND Project.ProjectId = {this.ProjectID}");

            // Compares the TestplanID of the first cached injector with the TestPlanId of the
            // first test plan row; the as cast yields null for any other injector class, and null
            // never equals a double, so such a list is not returned here.
            if (this.InjectorsList != null && testplanReference.Rows.Count > 0 && this.InjectorsList.Count > 0 && (this.InjectorsList[0] as CrInjectorBridelixUIS)?.TestplanID == Convert.ToDouble(testplanReference.Rows[0][EngStrings.TestPlanColumnName__TestPlanId])) return this.InjectorsList;

            DataTable serialschange = await this.GetSQLSelectResult($"SELECT * FROM serialschange WHERE ProjectId = {this.ProjectID}");

            List<ICrInjector> injectors = new List<ICrInjector>();

            // Declared once as CrInjector and reused by both loops, so InjectorType and Parameters
            // are set through the base type.
            CrInjector injector;

            foreach (DataRow row in serialschange.Rows)
            {
                injector = new CrInjectorBridelixUIS
                {
                    Customer = row[EngStrings.SQLQueryTable_serialschange_FieldName_customer].ToString(),
                    Id = (uint)Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschange_FieldName_id]),
                    SerialNumber = row[EngStrings.SQLQueryTable_serialschange_FieldName_serialno].ToString(),
                    CreationDate = Convert.ToDateTime(row[EngStrings.SQLQueryTable_serialschange_FieldName_date]),
                    TestplanID = (uint)Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschange_FieldName_testplanno])
                };

                string PartNumber = row[EngStrings.SQLQueryTable_serialschange_FieldName_partNo].ToString();

                // Only a leading "B" gives BridelixUISB; every other part number, including an empty
                // one, gives BridelixUISS.
                if (PartNumber.StartsWith("B"))
                {
                    injector.InjectorType = InjectorType.BridelixUISB;
                    // Both branches read gradeCode the same way; the part number only chooses the
                    // type.
                    injector.Parameters.GradeCode = Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschange_FieldName_gradeCode]);
                }
                else
                {
                    injector.InjectorType = InjectorType.BridelixUISS;
                    injector.Parameters.GradeCode = Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschange_FieldName_gradeCode]);
                }

                injectors.Add(injector);
            }

            // With no WHERE clause, rows of every project are added here, after all the
            // serialschange rows.
            DataTable serialschangebx = await this.GetSQLSelectResult("SELECT * FROM serialschangebx");

            foreach (DataRow row in serialschangebx.Rows)
            {
                string serialSuffix = row[EngStrings.SQLQueryTable_serialschangebx_FieldName_serialSuffix].ToString();

                // A non-empty suffix is joined with SerialNumberSeparator, so serialno 1234 with
                // suffix A becomes 1234, then the separator, then A, while an empty suffix leaves
                // 1234; CreationDate comes from parsing DefaultInjectorDate with the current
                // culture.
                injector = new CrInjectorBridelixUIS
                {
                    Customer = EngStrings.NA, // Column doesn't exist in table "serialschangebx"
                    Id = (uint)Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschange_FieldName_id]),
                    SerialNumber = row[EngStrings.SQLQueryTable_serialschangebx_FieldName_serialno].ToString() + (serialSuffix.Length > 0 ? EngStrings.SerialNumberSeparator + serialSuffix : ""),
                    CreationDate = Convert.ToDateTime(EngStrings.DefaultInjectorDate),
                    TestplanID = (uint)Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschangebx_FieldName_testplanno])
                };
                string partNo = row[EngStrings.SQLQueryTable_serialschange_FieldName_partNo].ToString();

                // Rows from serialschangebx are always BridelixUISS with grade code 0, whatever
                // their part number.
                injector.InjectorType = InjectorType.BridelixUISS;
                injector.Parameters.GradeCode = 0;

                injectors.Add(injector);
            }

            this.InjectorsList = injectors;

            return this.InjectorsList;
        }
    }
}
