/*
 * Builds the flowmeter test plan from the table returned by ShowSRData. Every row after the first
 * becomes one step holding its min-mass and max-mass readings with their counts. Each step is then
 * doubled into a ".1" copy and a ".2" original that run in sequence. UpdateCorrectionReference
 * raises a display notification and then forwards the event to OnInjectorSampleAChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans;

public class CrTestPlanBoschUIS : CrTestPlan
{
	public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
	{
		List<CrTestPlanStep> testPlanSteps = new List<CrTestPlanStep>();
		string name = "";
		DataTable dt = await base.Correction.Injector.Communication.ShowSRData();
		int fCount = 0;
		double minmass = default(double);
		double maxmass = default(double);
		// Row 0 gives no step, so n rows give 2*(n-1) steps, and an empty or single-row table
		// gives an empty list.
		for (int i = 0; i < dt.Rows.Count; i++)
		{
			DataRow r;
			double measurementWarmupMass2 = default(double);
			double measurementMass2 = default(double);
			double qtpsMass = default(double);
			r = dt.Rows[i];
			CrTestPlanStep step = new CrTestPlanStep(name, BIPType.NONE, r, 0.0, 0.0, 1.0, 1.0);
			if (i != 0)
			{
				// fCount equals i here, so row 1 is named "1-2" and row 3 is named "3-4"; the name
				// passed to the constructor is always overwritten.
				name = $"{fCount}-{fCount + 1}";
				step.Name = name;
				// After an interrupted roll, the step's FlowmeterReferenceMass is taken off the
				// row's mass, so a MinMass of 12.5 with a reference of 2.5 gives 10.
				if (base.RollInterrupted)
				{
					minmass = Convert.ToDouble(r["MinMass"]) - step.FlowmeterReferenceMass;
				}
				else
				{
					minmass = Convert.ToDouble(r["MinMass"]);
				}
				// The min mass is used for both the warm-up point and the Qmax point; only their
				// counts come from different columns.
				measurementWarmupMass2 = minmass;
				step.FlowmeterMeasurementWarmupMass = measurementWarmupMass2;
				step.FlowmeterMeasurementWarmupCounts = Convert.ToDouble(r["CountsValue_W"]);
				measurementMass2 = minmass;
				step.FlowmeterMeasurementQmax = measurementMass2;
				step.FlowmeterMeasurementCounts = Convert.ToDouble(r["CountsValue_Q"]);
				if (base.RollInterrupted)
				{
					maxmass = Convert.ToDouble(r["MaxMass"]) - step.FlowmeterReferenceMass;
				}
				else
				{
					maxmass = Convert.ToDouble(r["MaxMass"]);
				}
				qtpsMass = maxmass;
				step.FlowmeterMeasurementQtpsMaxMass = qtpsMass;
				step.FlowmeterMeasurementQtpsMaxCounts = Convert.ToDouble(r["CountsValue_Qtps"]);
				step.AddDequeueEndStep(base.Correction.CorrectionReference);
				testPlanSteps.Add(step);
			}
			fCount++;
		}
		List<CrTestPlanStep> testPlanStepsCopy = new List<CrTestPlanStep>();
		foreach (CrTestPlanStep tps in testPlanSteps)
		{
			// Raised once for each step kept, before that step is doubled.
			base.Correction.OnPropertyChanged("DisplayTestPlanStep");
			// The copy is added first, so "1-2.1" always comes before "1-2.2" in the result.
			CrTestPlanStep tpsCopy = (CrTestPlanStep)tps.Copy();
			tpsCopy.Name += ".1";
			tps.Name += ".2";
			tpsCopy.MinScheduledDuration = 6.37;
			tps.MinScheduledDuration = 6.37;
			tpsCopy.TestPlanHint = TestPlanStepHintType.SEQUENCE;
			tps.TestPlanHint = TestPlanStepHintType.SEQUENCE;
			testPlanStepsCopy.Add(tpsCopy);
			testPlanStepsCopy.Add(tps);
			tpsCopy = null;
		}
		return testPlanStepsCopy;
	}

	protected override void UpdateCorrectionReference(object sender, EventArgs e)
	{
		// The display is notified before the event is passed on.
		Correction.OnPropertyChanged("DisplayCorrectionReference");
		OnInjectorSampleAChanged(sender, e);
	}
}
