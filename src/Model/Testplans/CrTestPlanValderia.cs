/*
 * Loads the steps of a test plan from a database query and caches them on the plan. Each result
 * row becomes one step, built by one of two factories and filled with its four measure values, the
 * derived flags, the duration, the limit and the description.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Cascade.Model.Testplans
{
	public class CrTestPlanValderia : CrTestPlan
	{
		private List<string> injectorsList;

		public CrTestPlanValderia()
		{
			ActionDispatcher.Set(this, StringTable.GetString(10890));
		}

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

		public async override Task<List<CrTestPlanStep>> GetTestPlanSteps()
		{
			// A non-null cached list is returned without running the query; the loader is called
			// twice on this path.
			if (PlanStepLoader.Get(this) != null)
			{
				return PlanStepLoader.Get(this);
			}
			List<CrTestPlanStep> lvc = new List<CrTestPlanStep>();
			// Array slots that are never assigned stay null, and string.Concat treats null as
			// empty, so they add nothing to the query.
			string[] obj = new string[EmbeddedData.GetInt(23)];
			obj[EmbeddedData.GetInt(0)] = StringTable.GetString(10831);
			// Apostrophes are doubled so the name can sit inside a quoted SQL literal; a null Name
			// leaves its slot empty.
			obj[EmbeddedData.GetInt(1)] = Name?.Replace("'", "''");
			obj[EmbeddedData.GetInt(4)] = StringTable.GetString(11362);
			uint testPlanId = TestPlanID;
			obj[EmbeddedData.GetInt(9)] = testPlanId.ToString();
			obj[EmbeddedData.GetInt(11)] = StringTable.GetString(11704);
			DataTable dataTable = await QueryBuilder.Run(this, string.Concat(obj));
			foreach (DataRow item in dataTable.Rows)
			{
				double num = Convert.ToDouble(item[StringTable.GetString(11662)]);
				double num2 = Convert.ToDouble(item[StringTable.GetString(11764)]);
				double num3 = Convert.ToDouble(item[StringTable.GetString(21205)]);
				double num4 = Convert.ToDouble(item[StringTable.GetString(20997)]);
				string description = Convert.ToString(item[StringTable.GetString(21043)]);
				// When the four values sum above the threshold, the description match decides the
				// step kind; otherwise a fixed embedded int decides it.
				bool isCountStep = (num + num2 + num3 + num4 > EmbeddedData.GetDouble(0)) ? (NameComparer.Matches(description, StringTable.GetString(21104)) ? 1 : 0) == EmbeddedData.GetInt(0) : EmbeddedData.GetInt(0) != 0;
				CrTestPlanStep step = isCountStep ? DefaultStepFactory2.Create() : StepFactory.Create();
				DoubleSetter.Set(step, num);
				MeasureSecondsSetter.Set(step, num2);
				MeasureLowerLimitSetter.Set(step, num3);
				FourthValueSetter.Set(step, num4);
				// A first value above the threshold sets the flag from an embedded int; otherwise
				// the second value being above the threshold sets it.
				MeasurePassSetter.Set(step, (num > EmbeddedData.GetDouble(0)) ? EmbeddedData.GetInt(1) != 0 : num2 > EmbeddedData.GetDouble(0));
				// Same rule as the line above, applied to the third and fourth values.
				MeasureFlagSetter.Set(step, (num3 > EmbeddedData.GetDouble(0)) ? EmbeddedData.GetInt(1) != 0 : num4 > EmbeddedData.GetDouble(0));
				StepDurationSetter.Set(step, InstanceHolder456.Read(item[StringTable.GetString(21334)]));
				StepLimitSetter.Set(step, InstanceHolder456.Read(item[StringTable.GetString(21657)]));
				StepDecimalSetter.Set(step, EmbeddedData.GetInt(58));
				StepCountSetter.Set(step, EmbeddedData.GetInt(58));
				StepUnitSetter.Set(step, description);
				StepDescriptionSetter.Set(step, description);
				lvc.Add(step);
			}
			// The list is cached even when the query returns no rows, so an empty result is not
			// queried again.
			PlanStepsAssigner.Set(this, lvc);
			return lvc;
		}
	}
}
