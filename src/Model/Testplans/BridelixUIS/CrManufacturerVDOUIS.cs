/*
 * Builds and caches the VDO UIS injector list from the current project's serialschange rows.
 * GetInjectorsList returns InjectorsList when it is already set. Otherwise it reads the project's
 * test plans and maps each row to a CrInjectorVDOUIS with customer, id, serial number, date, test
 * plan and grade code. It stores the list only once every row has converted, and reads no second
 * table.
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
    public class CrManufacturerVDOUIS : CrManufacturer
    {
        public CrManufacturerVDOUIS()
        {
            this.Name = EngStrings.Manufacturer_VDOUIS;
            this.Label = EngStrings.Manufacturer_VDOUIS_Label;
            this.ManufacturerType = ManufacturerType.MANUFACTURER_VDO_UIS;
        }
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            if (this.InjectorsList != null) return this.InjectorsList;

            DataTable t = await this.GetSQLSelectResult($"SELECT TestPlan.TestPlanId, TestPlan.TestPlanName FROM Project, TestPlan WHERE Project.ProjectId = TestPlan.ProjectId AND Project.ProjectId = {this.ProjectID}");

            if (this.InjectorsList != null && t.Rows.Count > 0 && this.InjectorsList.Count > 0 && (this.InjectorsList[0] as CrInjectorVDOUIS)?.TestplanID == Convert.ToDouble(t.Rows[0][EngStrings.TestPlanColumnName__TestPlanId])) return this.InjectorsList;

            DataTable serialschange = await this.GetSQLSelectResult($"SELECT * FROM serialschange WHERE ProjectId = {this.ProjectID}");

            List<ICrInjector> injectors = new List<ICrInjector>();

            foreach (DataRow row in serialschange.Rows)
            {
                CrInjector injector = new CrInjectorVDOUIS
                {
                    Customer = row[EngStrings.SQLQueryTable_serialschange_FieldName_customer].ToString(),
                    Id = (uint)Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschange_FieldName_id]),
                    SerialNumber = row[EngStrings.SQLQueryTable_serialschange_FieldName_serialno].ToString(),
                    CreationDate = Convert.ToDateTime(row[EngStrings.SQLQueryTable_serialschange_FieldName_date]),
                    TestplanID = (uint)Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschange_FieldName_testplanno])
                };

                // The part number is read through the literal column name "Part No." rather than a
                // resource key.
                string partNumber = row["Part No."].ToString();

                // A leading B gives VDOUISB and a leading S gives VDOUISS; any other part number,
                // empty included, leaves InjectorType as the new CrInjectorVDOUIS had it.
                if (partNumber.StartsWith("B"))
                    injector.InjectorType = InjectorType.VDOUISB;
                else if (partNumber.StartsWith("S"))
                    injector.InjectorType = InjectorType.VDOUISS;

                // The grade code is read for every row whatever the type, so a null or missing
                // value throws here for any part number.
                injector.Parameters.GradeCode = Convert.ToDouble(row[EngStrings.SQLQueryTable_serialschange_FieldName_gradeCode]);

                injectors.Add(injector);
            }

            // Cached only after the loop completes; a conversion failure on any row leaves
            // InjectorsList null, so the next call rebuilds it.
            this.InjectorsList = injectors;

            return this.InjectorsList;
        }
    }
}
