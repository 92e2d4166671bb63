/*
 * Loads UIS testplans for a Bridelix injector from the database and turns their rows into prepare
 * and measure steps. CrInjectorBridelixUIS.GetTestplansList returns TestplansList whenever it is
 * non-null; otherwise it picks one of two queries, depending on whether Identificator matches a
 * string-table entry, and stores the result there. CrTestPlanBridelixUIS.GetTestPlanSteps reads
 * the step rows for its Id and makes a measure step when either measure time is positive, and a
 * prepare step otherwise. It then copies measurement settings from the following step into
 * matching prepare steps before storing the list in Steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model;
using Newtonsoft.Json.Linq;

using System.Windows;

using System.Xml.Serialization;

using Newtonsoft.Json;

namespace Cascade.Model.Testplans
{
    public class CrInjectorBridelixUIS : CrInjector
    {
        public uint TestplanID;

        public string Manufacturer { get; set; }

        private string _identificatorExtender;
        public string IdentificatorExtender
        {
            get
            {
                return this._identificatorExtender;
            }
            set
            {
                this._identificatorExtender = value;
            }
        }

        public CrInjectorBridelixUIS()
        {
            this.Manufacturer = StringTable.Get(6937);
            // Enum.Parse throws if the table entry is not an InjectorType name, so construction
            // fails instead of falling back to a default type.
            this.InjectorType = Enum.Parse<InjectorType>(StringTable.Get(6941));
        }

        /// <summary>
        /// Get testplans form DB.
        /// </summary>
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // An empty list is cached too, so a testplan that is absent on the first call is not
            // looked up again on this instance.
            if (this.TestplansList != null)
            {
                return this.TestplansList;
            }

            List<CrTestPlan> _crTestplans = new List<CrTestPlan>();

            if (this.Identificator == StringTable.Get(7220))
            {
                // TestplanID is a uint, so the text it adds to the query is always plain digits.
                DataTable dt = await this.GetSQLSelectResult(StringTable.Get(7250) + this.TestplanID.ToString() + StringTable.Get(7576));

                // Only whether any row exists matters; the row contents are never read, and one
                // testplan is added however many rows match.
                if (dt.Rows.Count > 0)
                {
                    CrTestPlanBridelixUISTemplate crTestPlanTemplate = new CrTestPlanBridelixUISTemplate();

                    crTestPlanTemplate.Id = this.TestplanID;
                    crTestPlanTemplate.TestPlanType = TestPlanType.TESTPLAN_TYPE_UIS;

                    _crTestplans.Add(crTestPlanTemplate);
                }
            }
            else
            {
                // Unlike the other branch, this query also names the database held in CrDatabase.
                DataTable dt_2 = await this.GetSQLSelectResult(StringTable.Get(7658) + this.CrDatabase + StringTable.Get(7433) + this.TestplanID.ToString() + StringTable.Get(7541));

                if (dt_2.Rows.Count > 0)
                {
                    CrTestPlanBridelixUIS crTestPlanUIS = new CrTestPlanBridelixUIS();

                    crTestPlanUIS.Id = this.TestplanID;
                    crTestPlanUIS.TestPlanType = TestPlanType.TESTPLAN_TYPE_UIS;

                    _crTestplans.Add(crTestPlanUIS);
                }
            }

            this.TestplansList = _crTestplans;

            return this.TestplansList;
        }

    }

    public class CrTestPlanBridelixUIS : CrTestPlan
    {
        public uint TestplanID;

        public CrTestPlanBridelixUIS()
        {
            this.Name = StringTable.Get(445);
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            List<CrTestPlanStep> _crTestPlanSteps = new List<CrTestPlanStep>();

            string sql = StringTable.Get(1847) + this.CrDatabase + StringTable.Get(1810) + this.Id.ToString() + StringTable.Get(2548);
            DataTable dt = await this.GetSQLSelectResult(sql);

            foreach (DataRow dr in dt.Rows)
            {
                // Convert throws InvalidCastException on a DBNull cell, so any null in these
                // columns aborts the whole load.
                double quantityTime = Convert.ToDouble(dr[StringTable.Get(2514)]);
                double backflowTime = Convert.ToDouble(dr[StringTable.Get(2505)]);
                double pressure = Convert.ToDouble(dr[StringTable.Get(2496)]);
                double pulseWidth = Convert.ToDouble(dr[StringTable.Get(2352)]);
                CrTestPlanStep step;

                // Example: quantity time 0 and backflow time 2.5 give a measure step with
                // MeasureQuantity false and MeasureBackflow true.
                if (quantityTime > 0 || backflowTime > 0)
                {
                    CrTestPlanStepMeasureUIS measureStep = new CrTestPlanStepMeasureUIS();
                    measureStep.QuantityMeasureTime = quantityTime;
                    measureStep.QuantityMeasureDelay = Convert.ToDouble(dr[StringTable.Get(2322)]);
                    measureStep.BackflowMeasureTime = backflowTime;
                    measureStep.BackflowMeasureDelay = Convert.ToDouble(dr[StringTable.Get(2307)]);
                    measureStep.MeasureQuantity = quantityTime > 0;
                    measureStep.MeasureBackflow = backflowTime > 0;
                    // The cast truncates toward zero, so 1350.7 becomes 1350.
                    measureStep.Pressure = (int)pressure;
                    measureStep.PulseWidth = (int)pulseWidth;
                    step = measureStep;
                }
                else
                {
                    CrTestPlanStepPrepareUIS prepareStep = new CrTestPlanStepPrepareUIS();
                    prepareStep.Pressure = (int)pressure;
                    prepareStep.PulseWidth = (int)pulseWidth;
                    step = prepareStep;
                }

                // Every step gets a stabilization of 5, whatever its row holds.
                step.StepStabilization = 5;
                step.Frequency = Convert.ToInt32(dr[StringTable.Get(2412)]);
                step.Name = dr[StringTable.Get(2406)].ToString();
                // The list keeps the row order of the query and is not sorted by Number.
                step.Number = Convert.ToInt32(dr[StringTable.Get(2392)]);

                _crTestPlanSteps.Add(step);
            }

            // index mirrors the foreach position and must advance on every iteration so that index
            // + 1 names the following step.
            int index = 0;
            foreach (CrTestPlanStep step in _crTestPlanSteps)
            {
                // The bound check skips the last step, where index + 1 would be out of range.
                // Example: a matching prepare step followed by a measure step with quantity time 3
                // gets QuantityMeasureTime 3 and MeasureQuantity true.
                if (step is CrTestPlanStepPrepare && step.Name == StringTable.Get(2375) && index < _crTestPlanSteps.Count - 1)
                {
                    step.QuantityMeasureTime = _crTestPlanSteps[index + 1].QuantityMeasureTime;
                    step.QuantityMeasureDelay = _crTestPlanSteps[index + 1].QuantityMeasureDelay;
                    step.BackflowMeasureTime = _crTestPlanSteps[index + 1].BackflowMeasureTime;
                    step.BackflowMeasureDelay = _crTestPlanSteps[index + 1].BackflowMeasureDelay;
                    step.MeasureQuantity = _crTestPlanSteps[index + 1].MeasureQuantity;
                    step.MeasureBackflow = _crTestPlanSteps[index + 1].MeasureBackflow;
                }
                index++;
            }

            // The cached Steps and the returned value are the same list instance.
            this.Steps = _crTestPlanSteps;

            return _crTestPlanSteps;
        }

        /// <summary>
        /// Base handling runs first, then a change notification names a string-table property so
        /// listeners re-read it.
        /// </summary>
        protected override void UpdateCorrectionReference(object sender, EventArgs e)
        {
            base.UpdateCorrectionReference(sender, e);
            this.OnPropertyChanged(StringTable.Get(2036));
        }
    }
}
