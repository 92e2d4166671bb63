/*
 * Thins the C3I step list by keeping only every third F_DURCHFL step, while steps of every other
 * type are kept in their original order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cascade.Model.Coding;
using Cascade.Resources;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanBridelixC3IShort
        : CrTestPlanBridelixC3I
    {
        public CrTestPlanBridelixC3IShort()
            : base()
        {
            
        }

        public override async Task<List<CrTestPlanStep>> GetTestPlanSteps()
        {
            // The base call serves only to fill Steps, which is read below instead of the returned
            // list.
            await base.GetTestPlanSteps();

            List<CrTestPlanStep> steps = new List<CrTestPlanStep>();

            int nOr = 3;
            int j = 0;
            foreach (CrTestPlanStep step in Steps)
            {
                if (step.StepType == "F_DURCHFL")
                {
                    j++;
                    // With five F_DURCHFL steps, j reaches 3 at the third one, which is kept, and
                    // then resets, so the fourth and fifth are dropped.
                    if (j == nOr)
                    {
                        steps.Add(step);
                        j = 0;
                    }
                }
                else
                {
                    steps.Add(step);
                }
            }

            Steps = steps;
            return steps; 
        }
    }
}
