/*
 * Turns one worksheet of a test plan workbook into a list of test plan steps, one step per row.
 * GetTestPlanSteps builds a range query from Name and SheetOffset, runs it against
 * TestplanFilename off the calling thread, and maps each row's named columns onto an A or B step
 * chosen by the group column. The finished list is stored in Steps, so later calls return that
 * same list without querying again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model.Coding;
using Cascade.ViewModel;
using Microsoft.Win32;

namespace Cascade.Model.Testplans
{
    public class CrTestPlaniArt: CrTestPlan
    {
        private string _origin;
        private List<string> _injectorsList;
        
        public string Origin
        {
            get => _origin;
            set => _origin = value;
        }

        public string Manufacturer { get; set; }

        /// <summary>
        /// The worksheet row the plan's table starts at.
        /// </summary>
        public int SheetOffset { get; set; }

        public CrTestPlaniArt()
        { }

        public List<string> InjectorsList
        {
            get { return _injectorsList; }
            set { _injectorsList = value; }
        }
        
        /// <summary>
        /// Because of the cache check, changing Name, SheetOffset or TestplanFilename has no effect
        /// on the result once Steps is set.
        /// </summary>
        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            if (Steps != null)
            {
                return Steps;
            }
            
            List<CrTestPlanStep> steps = new List<CrTestPlanStep>();

            // With Name "Plan" and SheetOffset 5 the joined query is select * from [Plan$E5:AH];,
            // which reads columns E through AH starting at row 5.
            string[] queryString = new string[]
            {
                "select * from [", Name, "$E", SheetOffset.ToString(), ":AH];"
            };
            
            // Task.Run moves the blocking query onto the thread pool, and the loop below resumes
            // after it completes.
            DataTable dataTable = await System.Threading.Tasks.Task.Run(() => JetConnection.ExecuteQuery(TestplanFilename, string.Concat(queryString)));

            foreach (DataRow dataRow in dataTable.Rows)
            {
                double tICurrentPWM1_7A = GetDoubleFromNull(dataRow["RC2_7Aa"].ToString());
                double tCurrentPWM2_7A = GetDoubleFromNull(dataRow["RC3_7Ab"].ToString());
                double tVoltagePWM2_7A = GetDoubleFromNull(dataRow["RC3_7Bb"].ToString());
                double tMaxLoadVoltage = GetDoubleFromNull(dataRow["RC3_8Ab"].ToString());

                string injectorClassifier = dataRow["RC3_1Ba"].ToString().Trim();
                string injectorGroup = dataRow["RC3_1Da"].ToString().Trim();

                CrTestPlanStep step;
                // Only the exact text "GroupA" after trimming yields an A step; any other
                // value, including an empty cell, yields a B step.
                if (injectorGroup == "GroupA")
                {
                    step = new CrTestPlanStepiArtA
                    {
                        InvestigateParameter1 = GetIntFromNull(dataRow["RC3_9A"].ToString()),
                        InvestigateParameter2 = GetIntFromNull(dataRow["RC3_10A"].ToString())
                    };
                }
                else
                {
                    step = new CrTestPlanStepiArtB
                    {
                        InvestigateParameter1 = GetIntFromNull(dataRow["RC3_9A"].ToString()),
                        InvestigateParameter2 = GetIntFromNull(dataRow["RC3_10A"].ToString())
                    };
                }

                step.CurrentPWM1_SetPoint = tICurrentPWM1_7A;
                step.CurrentPWM2_SetPoint = tCurrentPWM2_7A;
                step.VoltagePWM2_SetPoint = tVoltagePWM2_7A;
                step.MaxLoadVoltage_SetPoint = tMaxLoadVoltage;
                // Each flag is set when either of its two set points is positive: 0.0 and 1.5
                // gives true, while 0.0 and -2.0 gives false.
                step.CurrentMeasurement = tICurrentPWM1_7A > 0.0 || tCurrentPWM2_7A > 0.0;
                step.MaxVoltage = tVoltagePWM2_7A > 0.0 || tMaxLoadVoltage > 0.0;

                // The trimmed classifier serves as both the step's description and its injector
                // name.
                step.Description = injectorClassifier;
                step.NumberOfRepeats = GetIntFromNull(dataRow["RC3_4"].ToString());
                step.OffsetStep = 1;
                step.TimeDelay = GetIntFromNull(dataRow["RC3_5"].ToString());
                step.TimeStart = GetIntFromNull(dataRow["RC3_6A"].ToString());
                step.InjectorName = injectorClassifier;

                steps.Add(step);
            }

            // Steps is assigned only after every row has been mapped, so a failure partway through
            // leaves it unset and the next call queries again.
            Steps = steps;
            
            return steps;
        }

        public uint TestplanKMID { get; set; }
    }
}
