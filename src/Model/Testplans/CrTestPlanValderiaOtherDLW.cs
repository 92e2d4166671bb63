/*
 * Turns the inherited Valderia Other step list into a DLW variant. Each measurement step not
 * described as "Other" is rebuilt as a width step with a fixed off delay, and every other step
 * passes through unchanged. One MDP step is appended last, and the converted list replaces the one
 * the base method cached in Steps.
 */
using Cascade.Model.Coding;
using Cascade.Model.Coding.Valderia;
using Cascade.Model.Testplans.Valderia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
	[Serializable]
	public class CrTestPlanValderiaOtherDLW : CrTestPlanValderiaOther
	{
		public CrTestPlanValderiaOtherDLW() : base()
		{

		}

		public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
		{
			// The converted list is cached, so the conversion runs at most once per instance.
			if (Steps != null)
				return Steps;

			// The base call fills Steps with the unconverted list. The assignment at the end
			// overwrites it, so the cache check above only ever returns the converted list.
			var steps        = await base.GetTestPlanSteps();
			var stepsDLW     = new List<CrTestPlanStep>();

			foreach(var step in steps)
			{
				CrTestPlanStepValderiaMeasureWidth tStep = null;

				// Piezo MDP steps from the base are converted as well, because the test looks only
				// at the measure type and the description. The comparison with "Other" is exact
				// and case-sensitive.
				if (step is CrTestPlanStepMeasure && (step as CrTestPlanStepMeasure).Description != "Other")
				{
					var measure = step as CrTestPlanStepMeasure;

					tStep = new CrTestPlanStepValderiaMeasureWidth();
					tStep.Upper             = measure.Upper;
					tStep.Lower             = measure.Lower;
					tStep.Left              = measure.Left;
					tStep.Right             = measure.Right;
					tStep.LowerUpperChecked = measure.LowerUpperChecked;
					tStep.LeftRightChecked  = measure.LeftRightChecked;
					tStep.Mode              = measure.Mode;
					tStep.Repetitions       = measure.Repetitions;
					tStep.DelayOn           = measure.DelayOn;
					// Unlike the base, DelayOff here does not copy DelayOn but takes the embedded
					// value.
					tStep.DelayOff          = EmbeddedData.GetInt(123);
					tStep.Remark            = measure.Description;
					tStep.Description       = measure.Description;
					tStep.Pulse2            = measure.Pulse2;

					stepsDLW.Add(tStep);
				}
				else
				{
					stepsDLW.Add(step);
				}
			}

			// The appended MDP step leaves Lower, Left and Right unset and enables only the
			// lower/upper pair.
			var mdpStep = new CrTestPlanStepValderiaMeasureMDP();
			mdpStep.Upper             = EmbeddedData.GetDouble(5);
			mdpStep.LowerUpperChecked = true;
			mdpStep.LeftRightChecked  = false;
			mdpStep.Mode              = EmbeddedData.GetInt(103);
			mdpStep.Repetitions       = EmbeddedData.GetInt(131);
			mdpStep.DelayOn           = EmbeddedData.GetInt(96);
			mdpStep.DelayOff          = EmbeddedData.GetInt(96);
			mdpStep.Remark            = "MDP";
			mdpStep.Description       = "MDP";

			stepsDLW.Add(mdpStep);

			Steps = stepsDLW;
			return stepsDLW;
		}
	}
}
