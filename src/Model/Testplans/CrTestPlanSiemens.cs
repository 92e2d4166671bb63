/*
 * Holds a test plan's origin, report reference and injector names on top of the shared plan base.
 * The setter methods are one-line helpers over the base Name and TestPlanType and the local
 * properties, so callers can fill a plan step by step.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Coding.Siemens;

namespace Cascade.Model.Testplans
{
	public class CrTestPlanSiemens : CrTestPlan
	{
		private string origin;

		private string planReference;

		private List<string> injectorsList;

		public string Origin
		{
			get
			{
				return origin;
			}
			set
			{
				origin = value;
			}
		}

		public string PlanReference
		{
			get
			{
				return planReference;
			}
			set
			{
				planReference = value;
			}
		}

		public CrTestPlanSiemens()
		{
			// The default Name comes from the string table and stays until SetInjector overwrites
			// it.
			Name = StringTable.GetString(3774);
		}

		public void SetTestPlanType(TestPlanType type) => TestPlanType = type;

		/// <summary>
		/// Writes the plan's Name, not any injector field.
		/// </summary>
		public void SetInjector(string name) => Name = name;

		/// <summary>
		/// Replaces any existing list with a new one-item list, so earlier injector names are
		/// dropped.
		/// </summary>
		public void SetInjectorName(string injectorName) => InjectorsList = new List<string> { injectorName };

		public void SetReportTestPlan(string reportTestPlan) => PlanReference = reportTestPlan;

		public List<string> InjectorsList
		{
			get
			{
				return injectorsList;
			}
			set
			{
				injectorsList = value;
			}
		}
	}
}
