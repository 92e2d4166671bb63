/*
 * Turns each ShowSRData row after the first into a flowmeter step, then splits every step into a
 * ".1" copy and a ".2" original that run as a sequence. UpdateCorrectionReference raises a display
 * notification and then passes the event on to OnInjectorSampleAChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans;

public class CrTestPlanBoschUISDLN : CrTestPlan
{
	public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
	{
		List<CrTestPlanStep> list = new List<CrTestPlanStep>();
		string str = "";
		DataTable dt = await base.Correction.Injector.Communication.ShowSRData();
		int fCount = 0;
		double num3 = 0.0;
		double num4 = 0.0;
		// The header row at index 0 is skipped, so the method returns twice as many steps as the
		// rows after it.
		for (int i = 0; i < dt.Rows.Count; i++)
		{
			DataRow dataRow = dt.Rows[i];
			CrTestPlanStep item = new CrTestPlanStep(str, BIPType.NONE, dataRow, 0.0, 0.0, 1.0, 1.0);
			if (i != 0)
			{
				// Because fCount runs in step with i, row 2 is named "2-3".
				str = $"{fCount}-{fCount + 1}";
				item.Name = str;
				// When RollInterrupted is set, the step's reference mass is subtracted; otherwise
				// the raw MinMass is used, and it serves as both the warm-up and the Qmax mass.
				num3 = base.RollInterrupted ? (Convert.ToDouble(dataRow["MinMass"]) - item.FlowmeterReferenceMass) : Convert.ToDouble(dataRow["MinMass"]);
				item.FlowmeterMeasurementWarmupMass = num3;
				item.FlowmeterMeasurementWarmupCounts = Convert.ToDouble(dataRow["CountsValue_W"]);
				item.FlowmeterMeasurementQmax = num3;
				item.FlowmeterMeasurementCounts = Convert.ToDouble(dataRow["CountsValue_Q"]);
				// MaxMass follows the same rule and feeds only the Qtps max point.
				num4 = base.RollInterrupted ? (Convert.ToDouble(dataRow["MaxMass"]) - item.FlowmeterReferenceMass) : Convert.ToDouble(dataRow["MaxMass"]);
				item.FlowmeterMeasurementQtpsMaxMass = num4;
				item.FlowmeterMeasurementQtpsMaxCounts = Convert.ToDouble(dataRow["CountsValue_Qtps"]);
				item.AddDequeueEndStep(base.Correction.CorrectionReference);
				list.Add(item);
			}
			fCount++;
		}
		List<CrTestPlanStep> list2 = new List<CrTestPlanStep>();
		foreach (CrTestPlanStep item2 in list)
		{
			base.Correction.OnPropertyChanged("DisplayTestPlanStep");
			// Each pair gets the same 6.37 minimum duration and the SEQUENCE hint, with the copy
			// placed ahead of the original.
			CrTestPlanStep crTestPlanStep2 = item2.Copy<CrTestPlanStep>();
			crTestPlanStep2.Name += ".1";
			item2.Name += ".2";
			crTestPlanStep2.MinScheduledDuration = 6.37;
			item2.MinScheduledDuration = 6.37;
			crTestPlanStep2.TestPlanHint = TestPlanStepHintType.SEQUENCE;
			item2.TestPlanHint = TestPlanStepHintType.SEQUENCE;
			list2.Add(crTestPlanStep2);
			list2.Add(item2);
			crTestPlanStep2 = null;
		}
		return list2;
	}

	protected override void UpdateCorrectionReference(object sender, EventArgs e)
	{
		Correction.OnPropertyChanged("DisplayCorrectionReference");
		OnInjectorSampleAChanged(sender, e);
	}
}
