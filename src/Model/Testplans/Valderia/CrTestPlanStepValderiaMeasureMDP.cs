/*
 * Measure step for the MDP value with two alignment flags. It can be created empty under its fixed
 * step name, or as a property-by-property copy of an existing measure step.
 */
using Cascade.Model.Testplans;
using Cascade.Resources;
using Cascade.ViewModel;
using System.Reflection;

namespace Cascade.Model.Testplans.Valderia
{
    public class CrTestPlanStepValderiaMeasureMDP : CrTestPlanStepMeasure
    {
        public CrTestPlanStepValderiaMeasureMDP()
        {
            Name = CrInjectorValderiaDeviceIO.MEASEURE_ID_MDP;
        }

        public bool SendAlignmentStep { get; set; }

        public bool RecalculateMDPByAlignmentStep { get; set; }

        public CrTestPlanStepValderiaMeasureMDP(CrTestPlanStepMeasure ch)
        {
            // Each public property of ch's runtime type must exist under the same name here and be
            // settable, or the copy throws; reference-type values end up shared, not cloned.
            PropertyInfo[] ar = ch.GetType().GetProperties();
            for (int i = 0; i < ar.Length; i++)
            {
                PropertyInfo p = ar[i];
                GetType().GetProperty(p.Name).SetValue(this, p.GetValue(ch, null), null);
            }
        }
    }
}
