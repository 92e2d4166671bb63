/*
 * Builds three pressure curves for one channel from the injector's test plan and cleans them in
 * place. The constructor fills the 400 bar, 800 bar and pmax curves from test-plan results curves
 * 9, 27 and 28, then runs one cleanup pass. That pass drops a first point whose HasValues(true)
 * check fails, trims negative-X points from the tail, and finally sorts each curve by ascending X.
 */
using System;
using System.Collections.Generic;
using Cascade.Model.Testplans;
using System.Windows;


namespace Cascade.Model.Coding.Bridelix
{
    public class PressureCurves
    {
        public PressureCurveDetails curve_400bar;
        public PressureCurveDetails curve_800bar;
        public PressureCurveDetails curve_pmax;
        /// <summary>
        /// Kept so the curves stay tied to the injector whose test plan produced them.
        /// </summary>
        public CrInjectorBridelixC3i Injector;

        public PressureCurves() { }

        /// <summary>
        /// Throws if the injector's test plan is not a CrTestPlanBridelixC3I, since the cast gives
        /// null.
        /// </summary>
        public PressureCurves(CrInjectorBridelixC3i injector, int channel)
        {
            Injector = injector;
            CrTestPlanBridelixC3I testplan = injector.Testplan as CrTestPlanBridelixC3I;
            curve_400bar = new PressureCurveDetails();
            curve_800bar = new PressureCurveDetails();
            curve_pmax = new PressureCurveDetails();
            curve_400bar.curve_points = testplan.GetTestplanResultsCurve(channel,9);
            curve_800bar.curve_points = testplan.GetTestplanResultsCurve(channel, 27);
            curve_pmax.curve_points = testplan.GetTestplanResultsCurve(channel, 28);

            // Runs only after all three lists are filled, because the cleanup reads and changes
            // every curve.
            CheckPressureCurveIntegrity();
        }


        /// <summary>
        /// The order of the steps matters. The backward negative-X scan works on the order the test
        /// plan returned, so it must run before the sort. Running it after the sort would place
        /// every negative point before any zero, and those points would survive.
        /// </summary>
        private void CheckPressureCurveIntegrity()
        {

            #region Remove Empty First Point
            // Only index 0 is checked, so an empty-valued point later in a list stays.
            if (!curve_400bar.curve_points[0].HasValues(true))
                curve_400bar.curve_points.Remove(curve_400bar.curve_points[0]);

            if (!curve_800bar.curve_points[0].HasValues(true))
                curve_800bar.curve_points.Remove(curve_800bar.curve_points[0]);

            if (!curve_pmax.curve_points[0].HasValues(true))
                curve_pmax.curve_points.Remove(curve_pmax.curve_points[0]);


            #endregion

            #region Remove Below Zero Values
            // The list is scanned from the end, removing X < 0 and stopping at the last point with
            // X == 0. For example, X values [0, 5, -1, 3, -2] become [0, 5, 3]. Negatives before
            // that zero stay, and with no zero point every negative is removed.
            for (int i = curve_400bar.curve_points.Count - 1; i >= 0; i--)
            {
                if (curve_400bar.curve_points[i].X < 0)
                {
                    curve_400bar.curve_points.RemoveAt(i);
                    continue;
                }
                if (curve_400bar.curve_points[i].X == 0)
                    break;
            }

            // Same tail-trimming rule as the 400 bar curve.
            for (int i = curve_800bar.curve_points.Count - 1; i >= 0; i--)
            {
                if (curve_800bar.curve_points[i].X < 0)
                {
                    curve_800bar.curve_points.RemoveAt(i);
                    continue;
                }
                if (curve_800bar.curve_points[i].X == 0)
                    break;
            }

            // Same tail-trimming rule as the 400 bar curve.
            for (int i = curve_pmax.curve_points.Count - 1; i >= 0; i--)
            {
                if (curve_pmax.curve_points[i].X < 0)
                {
                    curve_pmax.curve_points.RemoveAt(i);
                    continue;
                }
                if (curve_pmax.curve_points[i].X == 0)
                    break;
            }
            #endregion

            #region sort X
            // List.Sort is not stable, so points with equal X may end up in a different relative
            // order.
            Comparison<Point> compare_x = (e, o) => e.X.CompareTo(o.X);
            curve_400bar.curve_points.Sort(compare_x);
            curve_800bar.curve_points.Sort(compare_x);
            curve_pmax.curve_points.Sort(compare_x);

            #endregion

        }

        #region not used right now
        private bool Less1(Point x)
        {
            return x.X < 1;
        }

        private bool Less6(Point x)
        {
            return x.X < 6;
        }

        private bool Less20(Point x)
        {
            return x.X < 20;
        }

        private bool Less40(Point x)
        {
            return x.X < 40;
        }

        private bool LessEq40(Point x)
        {
            return x.X <= 40;
        }

        private bool Less30(Point x)
        {
            return x.X < 30;
        }

        private bool LessEq30(Point x)
        {
            return x.X <= 30;
        }
        #endregion

    }
}
