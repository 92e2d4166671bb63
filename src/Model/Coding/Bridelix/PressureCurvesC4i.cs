/*
 * Builds four pressure curve records for one injector result, each pairing interpolated curve
 * points from the injector's C4i test plan with parameters computed from those points. The
 * parameterized constructor creates all four records, reads the test plan from the injector, then
 * fills each record points first, then parameters, passing both calls the same curve number.
 */
using System.Windows;
using System.Linq;
using Cascade.Model.Testplans;

namespace Cascade.Model.Coding.Bridelix
{
	//
	// Contains the interpolated curve diagram specifically for C4i. The points are carved out from the overall dataset
	//
	public class PressureCurvesC4i : BridelixC3i.PressureCurves
	{
		public PressureCurveDetails curve_400bar;
		public PressureCurveDetails curve_800bar;
		public PressureCurveDetails curve_1600bar;
		public PressureCurveDetails curve_2000bar;
		public CrInjectorBridelixC4i Injector;

		#region Ctor

		public PressureCurvesC4i()
		{
		}

		public PressureCurvesC4i(CrInjectorBridelixC4i injector, int channel, int resultno, int high_pressure)
		{
			curve_400bar = new PressureCurveDetails();
			curve_800bar = new PressureCurveDetails();
			curve_1600bar = new PressureCurveDetails();
			curve_2000bar = new PressureCurveDetails();

			this.Injector = injector;
			// The injector's Pruefplan must be a CrTestPlanBridelixC4I; otherwise the cast yields
			// null and the first lookup below throws.
			CrTestPlanBridelixC4I testplan = injector.Pruefplan as CrTestPlanBridelixC4I;

			curve_400bar.curvePoints = testplan.GetInterpolatedPressureCurveValues(resultno, channel, 29);
			curve_400bar.curveParams = new PressureCurveParameters(curve_400bar.curvePoints, 29, injector);

			curve_800bar.curvePoints = testplan.GetInterpolatedPressureCurveValues(resultno, channel, 34);
			curve_800bar.curveParams = new PressureCurveParameters(curve_800bar.curvePoints, 34, injector);

			// Unlike the other three fixed curve numbers, this one comes from the caller's
			// high_pressure argument.
			curve_1600bar.curvePoints = testplan.GetInterpolatedPressureCurveValues(resultno, channel, high_pressure);
			curve_1600bar.curveParams = new PressureCurveParameters(curve_1600bar.curvePoints, high_pressure, injector);

			curve_2000bar.curvePoints = testplan.GetInterpolatedPressureCurveValues(resultno, channel, 105);
			curve_2000bar.curveParams = new PressureCurveParameters(curve_2000bar.curvePoints, 105, injector);
		}

		#endregion

	}
}
