using System.Globalization;
using System.Resources;

namespace Cascade.Resources
{
    /// <summary>
    /// Accessor for EngStrings.resx, the English texts and database names the maker families use:
    /// each property reads the string of its own name.
    /// </summary>
    public static class EngStrings
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("Cascade.Resources.EngStrings", typeof(EngStrings).Assembly)); }
        }

        public static CultureInfo Culture { get; set; }

        public static string SiemensVdoInfo => ResourceManager.GetString("SiemensVdoInfo", Culture);
        public static string DefaultInjectorDate => ResourceManager.GetString("DefaultInjectorDate", Culture);
        public static string Manufacturer_BridelixUIS => ResourceManager.GetString("Manufacturer_BridelixUIS", Culture);
        public static string Manufacturer_BridelixUIS_Label => ResourceManager.GetString("Manufacturer_BridelixUIS_Label", Culture);
        public static string Manufacturer_VDOUIS => ResourceManager.GetString("Manufacturer_VDOUIS", Culture);
        public static string Manufacturer_VDOUIS_Label => ResourceManager.GetString("Manufacturer_VDOUIS_Label", Culture);
        public static string NA => ResourceManager.GetString("NA", Culture);
        public static string SQLQueryTable_serialschange_FieldName_customer => ResourceManager.GetString("SQLQueryTable_serialschange_FieldName_customer", Culture);
        public static string SQLQueryTable_serialschange_FieldName_date => ResourceManager.GetString("SQLQueryTable_serialschange_FieldName_date", Culture);
        public static string SQLQueryTable_serialschange_FieldName_gradeCode => ResourceManager.GetString("SQLQueryTable_serialschange_FieldName_gradeCode", Culture);
        public static string SQLQueryTable_serialschange_FieldName_id => ResourceManager.GetString("SQLQueryTable_serialschange_FieldName_id", Culture);
        public static string SQLQueryTable_serialschange_FieldName_partNo => ResourceManager.GetString("SQLQueryTable_serialschange_FieldName_partNo", Culture);
        public static string SQLQueryTable_serialschange_FieldName_serialno => ResourceManager.GetString("SQLQueryTable_serialschange_FieldName_serialno", Culture);
        public static string SQLQueryTable_serialschange_FieldName_testplanno => ResourceManager.GetString("SQLQueryTable_serialschange_FieldName_testplanno", Culture);
        public static string SQLQueryTable_serialschangebx_FieldName_serialSuffix => ResourceManager.GetString("SQLQueryTable_serialschangebx_FieldName_serialSuffix", Culture);
        public static string SQLQueryTable_serialschangebx_FieldName_serialno => ResourceManager.GetString("SQLQueryTable_serialschangebx_FieldName_serialno", Culture);
        public static string SQLQueryTable_serialschangebx_FieldName_testplanno => ResourceManager.GetString("SQLQueryTable_serialschangebx_FieldName_testplanno", Culture);
        public static string SerialNumberSeparator => ResourceManager.GetString("SerialNumberSeparator", Culture);
        public static string TestPlanColumnName__TestPlanId => ResourceManager.GetString("TestPlanColumnName__TestPlanId", Culture);
        public static string CrTestPlanImportBosch_Cr_4 => ResourceManager.GetString("CrTestPlanImportBosch_Cr_4", Culture);
    }
}
