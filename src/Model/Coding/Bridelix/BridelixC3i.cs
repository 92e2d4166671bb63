/*
 * Computes a correction code for one injector channel by comparing measured flow curves at
 * pressures 400, 800 and the highest test pressure with the curves of a coding target, and can
 * also turn a code back into a corrected target. GetCode screens for early flow, then
 * CalculateC3iOffsets fits lines to each measured and target curve with
 * CalculateLinearParametersForCurve, finds band boundary flows with FindQ2Q3 on the error graphs,
 * and stores width differences at chosen flows in a C3iOffsets whose parameter list
 * CalibrationData formats into the code. CalculateCorrectedTarget runs the other way: parsed
 * offsets are taken off the stored curves by estimateGapP4toPmax and the results become a new
 * target. The injector and the coding target are shared state; setting the injector links the
 * target back to this object, and most calculations need both set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Cascade.Model.Testplans;

namespace Cascade.Model.Coding.Bridelix
{
    public class BridelixC3i : CodingBase, ICoding
    {
        #region ICodingImplementation
        /// <summary>
        /// Backing field of the injector property; it is written through that property so that the
        /// coding target gets linked.
        /// </summary>
        private CrInjectorBridelixC3i c3i_injector;

        public override string CodeIdentifierString => "CODE_DC3I";

        public override ICrInjector InjectorForCoding
        {
            get => base.InjectorForCoding;

            // A value that is not a CrInjectorBridelixC3i casts to null, which the injector setter
            // ignores, so the previous C3i injector stays while the base property changes.
            set
            {
                injector = value as CrInjectorBridelixC3i;
                base.InjectorForCoding = value;
            }
        }

        public override CodeType CodeType => CodeType.BRIDELIX_C3I;

        public override string GetCode(int Channel, int resultNo)
        {
            var options = new CalibrationData();
            // Clamping is enabled when wider tolerances are allowed for the calculation.
            options.ClampEnabled = CalculationOptions.Contains(CodeCalulationOptions.ALLOW_WIDER_TOLERANCES);

            // The early flow check runs before the target check, so "UNDEFINED" takes precedence
            // over the all-zero code.
            if (IsEarlyFlowDetected(Channel))
                return "UNDEFINED";

            if (coding_target == null)
                return "0000000000000000";

            string s = "";
            // Any exception from the offset calculation or from formatting becomes "SYSTEM_ERROR"
            // instead of reaching the caller.
            try
            {
                var results = CalculateC3iParameters(resultNo, Channel);
                s = options.BuildResultMessage(results);
            }
            catch (Exception)
            {
                s = "SYSTEM_ERROR";
            }
            return s;
        }

        /// <summary>
        /// Walks pressures 400 to 2000 in steps of 400; at each pressure with measure steps it
        /// takes the first flow-active step and only its first result, so resultNo plays no part.
        /// Pressures with no steps or null results are skipped. It returns true at the first
        /// channel flow above 180, e.g. 185 at 800 stops the loop before 1200 is looked at.
        /// </summary>
        public bool IsEarlyFlowDetected(int channel_no)
        {
            var pressures = new List<int> { 400, 800, 1200, 1600, 2000 };

            foreach (int pressure in pressures)
            {
                var steps = injector.Testplan.Steps.OfType<CrTestPlanStepMeasure>().ToList().FindAll(y => y.Pressure == pressure);
                if (steps.Count > 0)
                {
                    if (steps.First(y => y.IsFlowMeasurementActive).Results == null)
                        continue;

                    if (steps.First(y => y.IsFlowMeasurementActive).Results.Count > 0)
                    {
                        var result = steps.First(y => y.IsFlowMeasurementActive).Results.First();
                        if (result.DoesChannelHaveResult(channel_no))
                        {
                            if (result.GetChannel(channel_no).FlowRate > 180)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Item1 counts the steps that have a reading for the channel, Item2 those readings below
        /// 58. resultno is 1-based: 1 reads Results[0], so every step with results must hold at
        /// least resultno entries.
        /// </summary>
        protected Tuple<int, int> GetMeasuredResultsNo(IEnumerable<CrTestPlanStepMeasure> steps, int channel, int resultno)
        {
            int C35R_count = 0;
            int C35L_count = 0;

            foreach (var step in steps)
            {
                if (step.Results != null)
                {
                    if (step.Results.Count > 0)
                    {
                        if (step.Results[resultno - 1].Channels.Find(x => x.ChannelNumber == channel) != null)
                        {
                            C35L_count++;
                            if (step.Results[resultno - 1].Channels.Find(x => x.ChannelNumber == channel).FlowRate < 58)
                                C35R_count++;
                        }
                    }
                }
            }
            return Tuple.Create(C35L_count, C35R_count);
        }

        /// <summary>
        /// Only the main stability steps, matched by exact name, are counted at 400, 800 and 1600.
        /// Each pressure needs more than 20 readings; the 1600 count is only taken once 800 and 400
        /// pass, so counts 21, 21, 20 give false.
        /// </summary>
        public override bool AreAllResultsMeasured(int resultno, int channel, CrTestPlan plan)
        {
            var MainSteps = plan.Steps.OfType<CrTestPlanStepMeasure>().Where(x => x.Name == "BOSCH_C3i_Main_Stabil");
            var PreSteps = MainSteps.Where(x => x.Pressure == 400);
            var PostSteps = MainSteps.Where(x => x.Pressure == 800);
            var CMaxSteps = MainSteps.Where(x => x.Pressure == 1600);

            var PostC35 = GetMeasuredResultsNo(PostSteps, channel, resultno);
            var PreC35 = GetMeasuredResultsNo(PreSteps, channel, resultno);

            if (PostC35.Item1 > 20 && PreC35.Item1 > 20)
            {
                var CMaxC35 = GetMeasuredResultsNo(CMaxSteps, channel, resultno);
                return CMaxC35.Item1 > 20;
            }
            return false;
        }

        /// <summary>
        /// Uses the same step selection, but only readings below 58 count, and all three pressures
        /// need more than 20 of them.
        /// </summary>
        public override bool AreResultsValid(int resultno, int channel, CrTestPlan plan)
        {
            var MainSteps = plan.Steps.OfType<CrTestPlanStepMeasure>().Where(x => x.Name == "BOSCH_C3i_Main_Stabil");
            var PreSteps = MainSteps.Where(x => x.Pressure == 400);
            var PostSteps = MainSteps.Where(x => x.Pressure == 800);
            var CMaxSteps = MainSteps.Where(x => x.Pressure == 1600);

            var PostC35 = GetMeasuredResultsNo(PostSteps, channel, resultno);
            var CMaxC35 = GetMeasuredResultsNo(CMaxSteps, channel, resultno);
            var PreC35 = GetMeasuredResultsNo(PreSteps, channel, resultno);

            return PostC35.Item2 > 20 && PreC35.Item2 > 20 && CMaxC35.Item2 > 20;
        }

        #endregion

        /// <summary>
        /// Null is ignored. A target already set is kept, so only the first injector carrying a
        /// BridelixC3iTarget supplies the target, and that target is pointed back at this object.
        /// </summary>
        public CrInjectorBridelixC3i injector
        {
            get => c3i_injector;

            set
            {
                if (value == null)
                    return;
                c3i_injector = value;
                if (coding_target != null)
                    return;
                coding_target = injector.CodingTarget as BridelixC3iTarget;
                if (coding_target != null)
                    coding_target.C3i = this;
            }
        }

        /// <summary>
        /// Backing field of coding_target; GetCode returns the zero code and
        /// GetErrorGraphForPressure returns null while it is unset.
        /// </summary>
        private BridelixC3iTarget current_coding_target;

        public BridelixC3iTarget coding_target
        {
            get => current_coding_target;
            set => current_coding_target = value;
        }

        /// <summary>
        /// Leaves injector and target unset; both must be assigned before GetCode or the offset
        /// calculations are used.
        /// </summary>
        public BridelixC3i()
        {
        }

        public BridelixC3i(CrInjectorBridelixC3i inj)
        {
            // Setting InjectorForCoding already assigns injector through its setter, so the second
            // assignment changes nothing when inj is a CrInjectorBridelixC3i.
            InjectorForCoding = inj;
            injector = inj;
        }

        /// <summary>
        /// Sum of squared residuals of the points against Slope * X + Offset; slope 2, offset 1 and
        /// point (1, 4) give (2 + 1 - 4)^2 = 1. An empty list gives 0.
        /// </summary>
        double estimate_q3q4_response(List<System.Windows.Point> a, LeastSquare line)
        {
            var q3_q4 = line;
            
            return a.Sum(p => Math.Pow(q3_q4.Slope * p.X + q3_q4.Offset - p.Y, 2));
        } 

        /// <summary>
        /// Returns two X values, both picked from the curve points with X in [q2, q3). From
        /// CalculateC3iOffsets the curve is an error graph, so X is flow and the results become
        /// band boundary flows.
        /// </summary>
        protected Tuple<double, double> FindQ2Q3(List<System.Windows.Point> curve, double q1, double q2, double q3, double q4)
        {
            double ql_res = 0;
            double q3_res = 0;
            double response_with_q3_fixed = 999999;

            var points_2 = curve.FindAll(p => p.X >= q2 && p.X < q3);

            // First search: the line is fitted on points in (q1, q2] and scored against the points
            // from q1 up to, not including, the candidate; the lowest score is kept, and the
            // strict comparison keeps the earlier candidate on a tie.
            foreach (var q2_ in points_2)
            {
                var q2_q1 = new LeastSquare(curve.FindAll(p => p.X > q1 && p.X <= q2));
                var response = estimate_q3q4_response(curve.FindAll(p => p.X >= q1 && p.X < q2_.X), q2_q1);

                if (response < response_with_q3_fixed)
                {
                    response_with_q3_fixed = response;
                    ql_res = q2_.X;
                }
            }

            // Reset so the second search is not compared against the first search's best score.
            response_with_q3_fixed = 999999;

            // Second search: the line is fitted on points in [q3, q4) and scored against the
            // points from the candidate up to q4.
            foreach (var q3_ in points_2)
            {
                var q4_q3 = new LeastSquare(curve.FindAll(p => p.X >= q3 && p.X < q4));
                var response = estimate_q3q4_response(curve.FindAll(p => p.X < q4 && p.X >= q3_.X), q4_q3);

                if (response < response_with_q3_fixed)
                {
                    response_with_q3_fixed = response;
                    q3_res = q3_.X;
                }
            }
            // With no points in [q2, q3) both values stay 0.
            var result = Tuple.Create(ql_res, q3_res);
            return result;
        }
           
        /// <summary>
        /// Holds one PressureCurveDetails per pressure plus the injector whose Q0_P4, Q4_P3 and
        /// Q4_P4 limits estimateGapP4toPmax reads.
        /// </summary>
        public class PressureCurves
        {
            public PressureCurveDetails curve_400bar;
            public PressureCurveDetails curve_800bar;
            public PressureCurveDetails curve_pmax;
            public PressureCurveDetails curve_1600bar;
            public PressureCurveDetails curve_2000bar;
            public CrInjectorBridelixC3i Injector;

            public PressureCurves() { }

            /// <summary>
            /// The test plan has to be a CrTestPlanBridelixC3I. Only the 400, 800 and 1600 bar curves
            /// are filled, and curve_1600bar and curve_2000bar stay null.
            /// </summary>
            public PressureCurves(CrInjectorBridelixC3i injector, int channel, int resultno)
            {
                this.Injector = injector;
                var planc3i = injector.Testplan as CrTestPlanBridelixC3I;
                this.curve_400bar = new PressureCurveDetails();
                this.curve_800bar = new PressureCurveDetails();
                this.curve_pmax = new PressureCurveDetails();
                this.curve_400bar.curvePoints = planc3i.GetTestplanResultsCurve(resultno, channel, 400);
                this.curve_800bar.curvePoints = planc3i.GetTestplanResultsCurve(resultno, channel, 800);
                this.curve_pmax.curvePoints = planc3i.GetTestplanResultsCurve(resultno, channel, 1600);
                this.curve_pmax.curveParams =
                    CalculateLinearParametersForCurve(curve_pmax.curvePoints, 1600, injector);
                this.curve_800bar.curveParams =
                    CalculateLinearParametersForCurve(curve_pmax.curvePoints, 800, injector);
                this.curve_400bar.curveParams =
                    CalculateLinearParametersForCurve(curve_pmax.curvePoints, 400, injector);
            }
        }

        /// <summary>
        /// Takes the decoded offsets off each stored curve: every output point keeps its flow Y,
        /// and its X is reduced by a line value picked by the flow band. The answer fills only the
        /// 400, 800 and pmax curves, with Injector and the fitted parameters unset.
        /// </summary>
        private PressureCurves estimateGapP4toPmax(PressureCurves curves, C3iOffsets offsets)
        {
            PressureCurves answer = new PressureCurves() { curve_400bar = new PressureCurveDetails() { curvePoints = new List<System.Windows.Point>() }, curve_800bar = new PressureCurveDetails() { curvePoints = new List<System.Windows.Point>() }, curve_pmax = new PressureCurveDetails() { curvePoints = new List<System.Windows.Point>() } };

            // Used only for points below Q0_P4, running from BaseOffset at zero flow to zero at
            // Q0_P4.
            var low_P4_pmax = new List<System.Windows.Point>
            {
                new System.Windows.Point(offsets.BaseOffset, 0), new System.Windows.Point(0, curves.Injector.Q0_P4)
            };
            var low_P4_pmax_lsq = new LeastSquare(low_P4_pmax);

            // The three pmax band lines share corner points, so neighbouring bands meet at
            // Qmin_pmax and Qmax_pmax.
            var pmax_C2_pmax = new List<System.Windows.Point>
            {
                new System.Windows.Point(offsets.O1_pmax, 0), new System.Windows.Point(offsets.O2_pmax, offsets.Qmin_pmax)
            };
            var pmax_C2_pmax_lsq = new LeastSquare(pmax_C2_pmax);

            var pmax_C3_pmax = new List<System.Windows.Point>
            {
                new System.Windows.Point(offsets.O2_pmax, offsets.Qmin_pmax), new System.Windows.Point(offsets.O3_pmax, offsets.Qmax_pmax)
            };
            var pmax_C3_pmax_lsq = new LeastSquare(pmax_C3_pmax);

            var pmax_C4_pmax = new List<System.Windows.Point>
            {
                new System.Windows.Point(offsets.O3_pmax, offsets.Qmax_pmax), new System.Windows.Point(offsets.O4_pmax, curves.Injector.Q4_P4)
            };
            var pmax_C4_pmax_lsq = new LeastSquare(pmax_C4_pmax);

            foreach (var p in curves.curve_pmax.curvePoints)
            {
                System.Windows.Point q = new System.Windows.Point();
                q.Y = p.Y;
                // Below Q0_P4 the C2 line is taken off and the low line added back: C2 offset 2
                // slope 0.5, low offset 1 slope 0.2 and point (300, 10) give 300 - 2 - 5 + 1 + 2 =
                // 296.
                if (q.Y < curves.Injector.Q0_P4)
                    q.X = p.X - pmax_C2_pmax_lsq.Offset - pmax_C2_pmax_lsq.Slope * p.Y + low_P4_pmax_lsq.Offset + low_P4_pmax_lsq.Slope * p.Y;
                else if (q.Y < offsets.Qmin_pmax)
                    q.X = p.X - pmax_C2_pmax_lsq.Offset - pmax_C2_pmax_lsq.Slope * p.Y;
                else if (q.Y < offsets.Qmax_pmax)
                    q.X = p.X - pmax_C3_pmax_lsq.Offset - pmax_C3_pmax_lsq.Slope * p.Y;
                else
                    q.X = p.X - pmax_C4_pmax_lsq.Offset - pmax_C4_pmax_lsq.Slope * p.Y;

                answer.curve_pmax.curvePoints.Add(q);
            }

            // The 800 curve has three bands split at MinFlowAt800 and MaxFlowAt800, the last
            // ending at Q4_P3.
            var low_C2_800 = new List<System.Windows.Point>
            {
                new System.Windows.Point(offsets.Offset1At800, 0), new System.Windows.Point(offsets.Offset2At800, offsets.MinFlowAt800)
            };
            var low_C2_800_bar_lsq = new LeastSquare(low_C2_800);

            var C2_C3_800 = new List<System.Windows.Point>
            {
                new System.Windows.Point(offsets.Offset2At800, offsets.MinFlowAt800), new System.Windows.Point(offsets.Offset3At800, offsets.MaxFlowAt800)
            };
            var C2_C3_800_bar_lsq = new LeastSquare(C2_C3_800);

            var C3_C4_800 = new List<System.Windows.Point>
            {
                new System.Windows.Point(offsets.Offset3At800, offsets.MaxFlowAt800), new System.Windows.Point(offsets.Offset4At800, curves.Injector.Q4_P3)
            };
            var C3_C4_800_bar_lsq = new LeastSquare(C3_C4_800);

            foreach (var q in curves.curve_800bar.curvePoints)
            {
                System.Windows.Point p = new System.Windows.Point();
                p.Y = q.Y;
                if (p.Y < offsets.MinFlowAt800)
                    p.X = q.X - low_C2_800_bar_lsq.Offset - low_C2_800_bar_lsq.Slope * q.Y;
                else if (p.Y < (offsets.MaxFlowAt800))
                    p.X = q.X - C2_C3_800_bar_lsq.Offset - C2_C3_800_bar_lsq.Slope * q.Y;
                else
                    p.X = q.X - C3_C4_800_bar_lsq.Offset - C3_C4_800_bar_lsq.Slope * q.Y;
                answer.curve_800bar.curvePoints.Add(p);
            }

            // A single line up to flow 19, the same flow at which CalculateC3iOffsets computes
            // Offset2At400.
            var low_C2_400 = new List<System.Windows.Point>
            {
                new System.Windows.Point(offsets.Offset1At400, 0), new System.Windows.Point(offsets.Offset2At400, 19)
            };
            var low_C2_400_bar_lsq = new LeastSquare(low_C2_400);

            foreach (var q in curves.curve_400bar.curvePoints)
            {
                System.Windows.Point p = new System.Windows.Point();
                p.Y = q.Y;

                // Offset 3 and slope 0.1 give P2 = 4 at flow 10, so (250, 10) becomes (246, 10).
                double P2 = low_C2_400_bar_lsq.Offset + low_C2_400_bar_lsq.Slope * q.Y;
                p.X = q.X - P2;

                answer.curve_400bar.curvePoints.Add(p);
            }

            return answer;
        }

        /// <summary>
        /// Needs the injector set and its test plan to be a CrTestPlanBridelixC3I, which the
        /// PressureCurves constructor reads.
        /// </summary>
        public BridelixC3iTarget CalculateCorrectedTarget(int resultno, int channel, string code)
        {
            var options = new CalibrationData();
            var offsets = options.ParseOffsets(code);
            var stored_curves = new PressureCurves(injector, channel, resultno);
            var calculated_curves = estimateGapP4toPmax(stored_curves, offsets);

            // The new target is built only from the corrected curves, with the pmax curve stored
            // under 1600.
            var corrected_target = new BridelixC3iTarget();
            corrected_target.SetTargetFromCurve(calculated_curves.curve_400bar.curvePoints, 400);
            corrected_target.SetTargetFromCurve(calculated_curves.curve_800bar.curvePoints, 800);
            corrected_target.SetTargetFromCurve(calculated_curves.curve_pmax.curvePoints, 1600);

            var c3i = InjectorForCoding as CrInjectorBridelixC3i;
            // Response times below 19 give a response of 0 instead of applying the decoded offset.
            // The offset is measured minus target, so it is taken off as the curve offsets are.
            if (c3i.ResponseTime < 19)
                corrected_target.ResponseTime = 0;
            else
                corrected_target.ResponseTime = Math.Round(c3i.ResponseTime - offsets.response);

            // Callers get null when the rebuilt target fails its check and must handle that.
            if (!corrected_target.CheckTargetValidity())
                corrected_target = null;

            return corrected_target;
        }

        /// <summary>
        /// Calculates C3i parameters
        /// </summary>
        /// <param name="channel">Channel Number</param>
        /// <returns></returns>

        public List<double> CalculateC3iParameters(int channel)
        {
            // Uses result number 1.
            return CalculateC3iParameters(1, channel);
        }

        public List<double> CalculateC3iParameters(int resultno, int channel)
        {
            // The offsets come back as the parameter list GetCode formats; exceptions pass through
            // to GetCode's catch.
            return CalculateC3iOffsets(resultno, channel, injector).GetCodeParameters();
        }

        /// <summary>
        /// Highest pressure over the measure steps of InjectorForCoding's plan; LINQ Max throws
        /// InvalidOperationException when there are none.
        /// </summary>
        public virtual int GetHighPressureValue()
        {
            return InjectorForCoding.Testplan.Steps.OfType<CrTestPlanStepMeasure>().Max(x => x.Pressure);
        }

        /// <summary>
        /// Needs coding_target set and a CrTestPlanBridelix plan; the high pressure must lie in
        /// (800, 2000] for the pmax fits to carry the low, high and pilot lines read below.
        /// </summary>
        protected virtual C3iOffsets CalculateC3iOffsets(int resultno, int channel, ICrInjector inj)
        {
            // Falls back to the passed injector only when none is set yet.
            if (injector == null)
                injector = inj as CrInjectorBridelixC3i;

            var points_400bar_C2C3 = (injector.Testplan as CrTestPlanBridelix).GetTestplanResultsCurve(resultno, channel, 400);
            var points_800bar_C2C3 = (injector.Testplan as CrTestPlanBridelix).GetTestplanResultsCurve(resultno, channel, 800);
            // The same high pressure selects the measured curve, the target curve and the error
            // graph, so all three refer to one pressure.
            var hpToUse = GetHighPressureValue();
            var points_pmax_C2C3 = (injector.Testplan as CrTestPlanBridelix).GetTestplanResultsCurve(resultno, channel, hpToUse);

            var points_400bar_Q1Q4 = coding_target.GetTargetCurve(400);
            var points_800bar_Q1Q4 = coding_target.GetTargetCurve(800);
            var points_pmax_Q1Q4 = coding_target.GetTargetCurve(hpToUse);

            var C2C3_Curve_400bar = CalculateLinearParametersForCurve(points_400bar_C2C3, 400, injector);
            var C2C3_Curve_800bar = CalculateLinearParametersForCurve(points_800bar_C2C3, 800, injector);
            var C2C3_Curve_Pmax = CalculateLinearParametersForCurve(points_pmax_C2C3, hpToUse, injector);

            var Q1_Q4_Curve_400bar = CalculateLinearParametersForCurve(points_400bar_Q1Q4, 400, injector);
            var Q1_Q4_Curve_800bar = CalculateLinearParametersForCurve(points_800bar_Q1Q4, 800, injector);
            var Q1_Q4_Curve_Pmax = CalculateLinearParametersForCurve(points_pmax_Q1Q4, hpToUse, injector);

            // Boundary flows at the high pressure use the P4 limits and at 800 the P3 limits; they
            // become Qmin_pmax, Qmax_pmax, MinFlowAt800 and MaxFlowAt800.
            var q_pmax = FindQ2Q3(GetErrorGraphForPressure(hpToUse, channel, resultno).ToList(), injector.Q1_P4, injector.Q2_P4, injector.Q3_P4, injector.Q4_P4);
            var Q1_local = q_pmax.Item1;
            var Q3_local = q_pmax.Item2;

            var q_800 = FindQ2Q3(GetErrorGraphForPressure(800, channel, resultno).ToList(), injector.Q1_P3, injector.Q2_P3, injector.Q3_P3, injector.Q4_P3);
            var Q1 = q_800.Item1;
            var Q3 = q_800.Item2;

            var response = new C3iOffsets();
            response.method_chk = injector.FamMethodCheck;

            // Measured minus target response, or 0 if either is below 19; 25 and 22 give 3.
            response.response = (injector.ResponseTime < 19 || coding_target.ResponseTime < 19) ? 0 :
                injector.ResponseTime - coding_target.ResponseTime;

            // Each offset is the measured line's width minus the target line's width at one flow;
            // at 400 both use the c2i line at flows 0 and 19.
            response.Offset1At400 = CalculateSectionDifference(C2C3_Curve_400bar.c2i_q_linear_part, Q1_Q4_Curve_400bar.c2i_q_linear_part, 0);
            response.Offset2At400 = CalculateSectionDifference(C2C3_Curve_400bar.c2i_q_linear_part, Q1_Q4_Curve_400bar.c2i_q_linear_part, 19);

            // At 800 the low lines are compared at Q1_P3 and the found Q1, the high lines at the
            // found Q3 and Q4_P3; the pmax offsets follow the same pattern.
            response.Offset1At800 = CalculateSectionDifference(C2C3_Curve_800bar.low_q_linear_part, Q1_Q4_Curve_800bar.low_q_linear_part, injector.Q1_P3);
            response.Offset2At800 = CalculateSectionDifference(C2C3_Curve_800bar.low_q_linear_part, Q1_Q4_Curve_800bar.low_q_linear_part, Q1);
            response.Offset3At800 = CalculateSectionDifference(C2C3_Curve_800bar.high_q_linear_part, Q1_Q4_Curve_800bar.high_q_linear_part, Q3);
            response.Offset4At800 = CalculateSectionDifference(C2C3_Curve_800bar.high_q_linear_part, Q1_Q4_Curve_800bar.high_q_linear_part, injector.Q4_P3);

            response.O1_pmax = CalculateSectionDifference(C2C3_Curve_Pmax.low_q_linear_part, Q1_Q4_Curve_Pmax.low_q_linear_part, injector.Q1_P4);
            response.O2_pmax = CalculateSectionDifference(C2C3_Curve_Pmax.low_q_linear_part, Q1_Q4_Curve_Pmax.low_q_linear_part, Q1_local);
            response.O3_pmax = CalculateSectionDifference(C2C3_Curve_Pmax.high_q_linear_part, Q1_Q4_Curve_Pmax.high_q_linear_part, Q3_local);
            response.O4_pmax = CalculateSectionDifference(C2C3_Curve_Pmax.high_q_linear_part, Q1_Q4_Curve_Pmax.high_q_linear_part, injector.Q4_P4);

            // The order is swapped here, so BaseOffset is target minus measured on the pilot lines
            // at zero flow.
            response.BaseOffset = CalculateSectionDifference(Q1_Q4_Curve_Pmax.pilot_q_linear_part, C2C3_Curve_Pmax.pilot_q_linear_part, 0);

            response.Qmin_pmax = Q1_local;
            response.Qmax_pmax = Q3_local;
            response.MaxFlowAt800 = Q3;
            response.MinFlowAt800 = Q1;

            return response;
        }

        /// <summary>
        /// Pressure picks the band: (800, 2000] fits P4 limits plus a pilot line over flows [0,
        /// Q_Origine]; (400, 800] and anything above 2000 use P3 limits; 400 and below fill only
        /// the c2i line. Fields of other bands stay unset. The injector must be a
        /// CrInjectorBridelixC3i, as its limits are read after the cast.
        /// </summary>
        public static CurveParams CalculateLinearParametersForCurve(List<System.Windows.Point> points, int pressure, CrInjectorBridelix injector)
        {
            var c3i_injector = injector as CrInjectorBridelixC3i;
            var collection = new CurveParams();
            if (pressure > 800 && pressure <= 2000)
            {
                collection.high_q_linear_part = new LeastSquare(points.FindAll(p =>
                    p.Y >= c3i_injector.Q3_P4 && p.Y <= c3i_injector.Q4_P4));
                collection.low_q_linear_part = new LeastSquare(points.FindAll(p =>
                    p.Y >= c3i_injector.Q1_P4 && p.Y <= c3i_injector.Q2_P4));
                collection.pilot_q_linear_part = CalculateC2q_Linear(points, 0, c3i_injector.Q_Origine);
            }
            else if (pressure > 400)
            {
                collection.high_q_linear_part = new LeastSquare(points.FindAll(p =>
                    p.Y >= c3i_injector.Q3_P3 && p.Y <= c3i_injector.Q4_P3));
                collection.low_q_linear_part = new LeastSquare(points.FindAll(p =>
                    p.Y >= c3i_injector.Q1_P3 && p.Y <= c3i_injector.Q2_P3));
            }
            else
            {
                // mydist is the width at which the line through flows [Q_P2_CMin, Q_P2_CMax]
                // reaches flow 115.
                var c2_line = CalculateC2q_Linear(points, c3i_injector.Q_P2_CMin, c3i_injector.Q_P2_CMax);
                var mydist = (115 - c2_line.Offset) / c2_line.Slope;
                var points_2 = points.FindAll(p => p.Y >= c3i_injector.Q_P2_CMax);

                collection.c2i_q_linear_part = new LeastSquare(null);
                // Least squares slope through the fixed point (mydist, 115) over points with flow
                // at least Q_P2_CMax: mydist 200 and points (210, 120), (220, 125) give (50 + 200)
                // / (100 + 400) = 0.5.
                collection.c2i_q_linear_part.Slope = points_2.Sum(p => (p.X - mydist) * (p.Y - 115)) / points_2.Sum(p => (Math.Pow((p.X - mydist), 2.0)));
                // Places the line through (mydist, 115); with slope 0.5 and mydist 200 the offset
                // is 15.
                collection.c2i_q_linear_part.Offset = 115 - collection.c2i_q_linear_part.Slope * mydist;
            }

            return collection;
        }

        /// <summary>
        /// Line through the points whose flow lies between the two limits.
        /// </summary>
        public static LeastSquare CalculateC2q_Linear(List<System.Windows.Point> points, double min_flow, double max_flow)
        {
            return new LeastSquare(points.FindAll(p => p.Y >= min_flow && p.Y <= max_flow));
        }

        /// <summary>
        /// The pulse width gap between two lines at one flow: the first line's width minus the
        /// second's.
        /// </summary>
        public static double CalculateSectionDifference(LeastSquare first, LeastSquare second, double flow)
        {
            return first.GetWidth(flow) - second.GetWidth(flow);
        }

        /// <summary>
        /// Uses result 1 and shifts every Y so the smallest becomes 0, e.g. errors 3 and 5 become 0
        /// and 2; LINQ Min throws on an empty graph.
        /// </summary>
        public System.Windows.Media.PointCollection GetNormalizedErrorGraphForPressure(int pressure, int channel)
        {
            var points = GetErrorGraphForPressure(pressure, channel);
            List<System.Windows.Point> sortedPoints = points.ToList();
            double min_y = sortedPoints.Min(p => p.Y);
            PointCollection graph = new PointCollection();
            foreach (var p in points)
            {
                graph.Add(new System.Windows.Point(p.X, (p.Y - min_y)));
            }
            return graph;
        }

        public PointCollection GetErrorGraphForPressure(int pressure, int channel)
        {
            return GetErrorGraphForPressure(pressure, channel, 1);
        }

        public PointCollection GetErrorGraphForPressure(int pressure, int channel, int resultno)
        {
            if (coding_target == null)
                return null;

            // The target curve must exist for exactly this pressure.
            var targetCurve = coding_target.Targets.Find(c => c.Pressure == pressure).TargetCurve;

            PointCollection g = new PointCollection();
            // Measured points carry pulse width in X and flow in Y, as the error calculation below
            // reads them.
            var errorValues = (injector.Testplan as CrTestPlanBridelix).GetTestplanResultsCurve(resultno, channel, pressure);

            foreach (var x in errorValues)
            {
                // Finds the first target point whose flow is above the measured flow (the points
                // rise in flow). Index 0 has no point before it and -1 means there is no match, so
                // those measurements are left out of the graph.
                int index = targetCurve.FindIndex(p => p.Delivery > x.Y);
                if (index > 0)
                {
                    // The expected width comes from the line through the two neighbouring target
                    // points (delivery, pulse width): a line through (10, 200) and (20, 300) gives
                    // 250 at flow 15, so a measured width of 260 yields an error of 10.
                    var previousPoint = targetCurve[index - 1];
                    var section = new List<System.Windows.Point>();
                    section.Add(new System.Windows.Point(previousPoint.Delivery, previousPoint.PulseWidth));
                    section.Add(new System.Windows.Point(targetCurve[index].Delivery, targetCurve[index].PulseWidth));
                    var line = new LeastSquare(section);
                    double expected = line.Slope * x.Y + line.Offset;

                    System.Windows.Point error = new System.Windows.Point();
                    // The output swaps roles: X is the measured flow and Y the width error.
                    error.X = x.Y;
                    error.Y = x.X - expected;
                    g.Add(error);
                }
            }
            return g;
        }
    }
}
