using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using Cascade;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Реализация CrInjector для инжекторов Siemens
    /// </summary>
    public class CrInjectorSiemens: CrInjector
    {
        public CrInjectorSiemens() : base()
        {
            // Sets the default CommandsClass; the public setter lets callers replace it after
            // construction.
            CommandsClass = "ExpressBooster";
        }
        /// <summary>
        /// Признак наличия плана кодировки
        /// </summary>
        public bool CodingPlanPresent { get; set; }
        public string CommandsClass { get; set; }
        public string ReportTestPlan { get; set; }
        public string InjectorName { get; set; }
        public double TBody { get; set; }
        public CrInjectorBinding Binding { get; set; }
        /// <summary>
        /// Возвращает ссылку на план кодировки
        /// </summary>
        public string PlanReference
        {
            get
            {
                // For a ReportTestPlan of "A1" this yields "PlanA1.Settings"; a null
                // ReportTestPlan concatenates as empty, giving "Plan.Settings".
                return "Plan" + ReportTestPlan + ".Settings";
            }
        }
        /// <summary>
        /// Запрашивает список планов и формирует список объектов CrTestPlan
        /// </summary>
        /// <returns>Список объектов CrTestPlan</returns>
        public async override Task<List<CrTestPlan>> GetTestplansList()
        {
            CrInjectorSiemens injector = this;
            // Once a list has been stored, later calls return it without querying the database
            // again, so changes to ReportTestPlan or CodingPlanPresent after the first call do not
            // alter the result.
            if (injector.TestplansList != null)
                return injector.TestplansList;

            List<CrTestPlan> resultList = new List<CrTestPlan>();

            // Any row in TestPlanSettings with this plan reference yields a check plan, plus a
            // coding plan when CodingPlanPresent is set; zero rows add nothing.
            DataTable dt = await GetSQLSelectResult("select * from TestPlanSettings where PlanReference='" +
                    QuoteSql(injector.ReportTestPlan) + "'");
            resultList = new List<CrTestPlan>();
            if (dt.Rows.Count > 0)
            {
                CrTestPlanSiemens plan = new CrTestPlanSiemens();
                plan.SetTestPlanType(TestPlanType.TESTPLAN_TYPE_CHECK);
                plan.SetInjector(injector.Name);
                plan.SetInjectorName(injector.InjectorName);
                plan.SetReportTestPlan(injector.ReportTestPlan);
                resultList.Add(plan);

                if (injector.CodingPlanPresent)
                {
                    plan = new CrTestPlanSiemens();
                    plan.SetTestPlanType(TestPlanType.TESTPLAN_TYPE_CODING);
                    plan.SetInjector(injector.Name);
                    plan.SetInjectorName(injector.InjectorName);
                    plan.SetReportTestPlan(injector.ReportTestPlan);
                    resultList.Add(plan);
                }
            }
            // The list is stored before the second query so that the CodingData results below are
            // appended to this same cached instance.
            injector.TestplansList = resultList;

            // The same rule is applied to CodingData rows, so when both tables match and
            // CodingPlanPresent is set, the returned list holds four plans in the order check,
            // coding, check, coding.
            DataTable dt1 = await GetSQLSelectResult("select * from CodingData where PlanReference='" +
                    QuoteSql(injector.ReportTestPlan) + "'");
            resultList = new List<CrTestPlan>();
            if (dt1.Rows.Count > 0)
            {
                CrTestPlanSiemens plan1 = new CrTestPlanSiemens();
                plan1.SetTestPlanType(TestPlanType.TESTPLAN_TYPE_CHECK);
                plan1.SetInjector(injector.Name);
                plan1.SetInjectorName(injector.InjectorName);
                plan1.SetReportTestPlan(injector.ReportTestPlan);
                resultList.Add(plan1);

                if (injector.CodingPlanPresent)
                {
                    plan1 = new CrTestPlanSiemens();
                    plan1.SetTestPlanType(TestPlanType.TESTPLAN_TYPE_CODING);
                    plan1.SetInjector(injector.Name);
                    plan1.SetInjectorName(injector.InjectorName);
                    plan1.SetReportTestPlan(injector.ReportTestPlan);
                    resultList.Add(plan1);
                }
            }
            injector.TestplansList.AddRange(resultList);
            return injector.TestplansList;
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL literal by doubling each apostrophe,
        /// so O'Brien becomes O''Brien; null is returned as is and concatenates as an empty string.
        /// </summary>
        private static string QuoteSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

    /// <summary>
    /// The binding value of a Siemens injector of types 1 and 2.
    /// </summary>
    public class CrInjectorBinding
    {
        public int Value { get; set; }
    }
}
