/*
 * Builds the step list for a test plan by adding measurement steps read from the database after
 * the steps the base plan returns, and caches the result in Steps. Each row's lower limit pairs
 * are filled in when left negative. The row's method name picks the step class, and a positive
 * Pulse2 value adds a second pulse profile.
 */
using Cascade.Model.Testplans.Valderia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
	[Serializable]
	public class CrTestPlanValderiaOther : CrTestPlan
	{
		/// <summary>
		/// The plan of a plan ID (@TestPlanID).
		/// </summary>
		public const string SQLselect = "SELECT TestPlanID FROM TestPlans WHERE TestPlanID = @TestPlanID";

		List<string> _injectorList;

		public CrTestPlanValderiaOther() : base()
		{
			Name = "Valderia Other";
		}

		public List<string> InjectorsList
		{
			get { return _injectorList; }
			set { _injectorList = value; }
		}

		/// <summary>
		/// Returns the cached list when Steps is already set. Otherwise the base steps come first,
		/// and one step per returned row is appended in row order.
		/// </summary>
		public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
		{
			if (Steps != null) 
				return Steps; 

			var steps = await base.GetTestPlanSteps();

			// The query joins the five tables on their ID columns. It keeps only rows whose plan
			// ID equals this plan's Id, which is written directly into the SQL text.
			DataTable tablePlanSteps = await GetSQLSelectResult($@"
				SELECT 
					TestSteps.{nameof(TestSteps.MeasureLower)}
					,TestSteps.{nameof(TestSteps.MeasureLowerStat)}
					,TestSteps.{nameof(TestSteps.MeasureUpper)}
					,TestSteps.{nameof(TestSteps.MeasureUpperStat)}
					,TestSteps.{nameof(TestSteps.Description)}
					,TestCodes.{nameof(TestCodes.Code)}
					,TestCodes.{nameof(TestCodes.Units)}
					,Methods.{nameof(Methods.MethodID)}
					,Methods.{nameof(Methods.MethodName)}
					,TestSteps.{nameof(TestSteps.Repeat)}
					,TestSteps.{nameof(TestSteps.Duration).F()}
					,TestSteps.{nameof(TestSteps.DurationStat).F()}
					,TestSteps.{nameof(TestSteps.InjectionDwell).F()}
					,TestSteps.{nameof(TestSteps.InjectionDwellStat).F()}
					,TestSteps.{nameof(TestSteps.SOI)}
					,TestSteps.{nameof(TestSteps.SOIStat)}
					,TestSteps.{nameof(TestSteps.Pulse2)}
					,TestSteps.{nameof(TestSteps.TestStepID)}	
				FROM	
					TestSteps
					,Tests
					,TestCodes
					,Methods
					,TestPlans
				WHERE
					TestSteps.{nameof(TestSteps.TestID)} = Tests.{nameof(Tests.TestID)}
					AND Tests.{nameof(Tests.TestCodeID)} = TestCodes.{nameof(TestCodes.TestCodeID)}
					AND Tests.{nameof(Tests.MethodID)} = Methods.{nameof(Methods.MethodID)}
					AND Tests.{nameof(Tests.TestPlanID)} = TestPlans.{nameof(TestPlans.TestPlanID)}
					AND TestPlans.{nameof(TestPlans.TestPlanID)} = {Id};
			");

			foreach(DataRow rowPlanSteps in tablePlanSteps.Rows)
			{
				// Stat columns go into the Fow variables and plain columns into the Rate
				// variables. The upper pair is read only to derive the lower values.
				var lowerFow   = rowPlanSteps["MeasureLowerStat"].ToDouble();
				var lowerRate  = rowPlanSteps["MeasureLower"].ToDouble();				
				var upperFow   = rowPlanSteps["MeasureUpperStat"].ToDouble();
				var upperRate  = rowPlanSteps["MeasureUpper"].ToDouble();
				
				// A negative rate with a positive stat is derived from the stat, so 2 becomes 120.
				// When both are negative, the stat becomes the midpoint of the upper pair and the
				// rate becomes its distance from upperFow, so upper values 10 and 20 give 15 and
				// 5.
				if (lowerFow > 0 && lowerRate < 0)
				{
					lowerRate = lowerFow * 60;
				}
				else if (lowerFow < 0 && lowerRate < 0)
				{
					lowerFow  = upperFow + (upperRate - upperFow) / 2;
					lowerRate = lowerFow - upperFow;
				}

				var lowerMDP  = rowPlanSteps["InjectionDwell"].ToDouble();
				var lowerMQ   = rowPlanSteps["InjectionDwellStat"].ToDouble();				
				var upperMDP  = rowPlanSteps["SOI"].ToDouble();
				var upperMQ   = rowPlanSteps["SOIStat"].ToDouble();

				// The dwell pair follows the same fill rule, with the SOI pair taking the upper
				// role.
				if (lowerMDP > 0 && lowerMQ < 0)
				{
					lowerMQ = lowerMDP * 60;
				}
				else if (lowerMDP < 0 && lowerMQ < 0)
				{
					lowerMDP  = upperMDP + (upperMQ - upperMDP) / 2;
					lowerMQ   = lowerMDP - upperMDP;
				}

				string sDesc       = rowPlanSteps[nameof(TestSteps.Description)].String();
				string sMethodName = rowPlanSteps[nameof(Methods.MethodName)].String();
				// Contains is case-sensitive, so only method names with "Modulation" in exactly
				// that case get the MDP step class.
				bool   b           = sMethodName.Contains("Modulation");

				// The casts below require both step classes to derive from CrTestPlanStepMeasure,
				// or they throw and abort the load. A pair counts as checked when either value is
				// positive. Repeat is truncated, so 2.7 becomes 2, and DelayOff always copies
				// DelayOn.
				CrTestPlanStep step;
				if(b)
				{
					step = new CrTestPlanStepValderiaMeasurePiezoMDP();
				}
				else
				{
					step = new CrTestPlanStepValderiaMeasureWidth();
				}

				((CrTestPlanStepMeasure)step).Lower = lowerRate;
				((CrTestPlanStepMeasure)step).Upper = lowerFow;
				((CrTestPlanStepMeasure)step).Left  = lowerMDP;
				((CrTestPlanStepMeasure)step).Right = lowerMQ;

				((CrTestPlanStepMeasure)step).LowerUpperChecked = lowerRate > 0? true : lowerFow > 0;
				((CrTestPlanStepMeasure)step).LeftRightChecked  = lowerMDP > 0? true : lowerMQ  > 0;

				((CrTestPlanStepMeasure)step).Mode              = rowPlanSteps["MethodID"].ToInt();
				((CrTestPlanStepMeasure)step).Repetitions       = (int)rowPlanSteps["Repeat"].ToDouble();
				((CrTestPlanStepMeasure)step).DelayOn           = rowPlanSteps["Duration"].ToInt();
				((CrTestPlanStepMeasure)step).DelayOff          = ((CrTestPlanStepMeasure)step).DelayOn;
				((CrTestPlanStepMeasure)step).Remark            = sDesc;
				((CrTestPlanStepMeasure)step).Description       = sDesc;

				// Only a positive Pulse2 value creates and parses a second pulse profile. Zero or
				// a negative value leaves the step's Pulse2 untouched.
				var iParam2 = rowPlanSteps["Pulse2"].ToInt();
				if(iParam2 > 0)
				{
					var pulse2 = new CrPulseProfileValderiaPiezo();
					pulse2.ParseParam(iParam2);
					step.Pulse2 = pulse2;
				}

				steps.Add(step);
			}

			// Later calls return this same list without running the query again.
			Steps = steps;
			return steps;
		}
	}
}
