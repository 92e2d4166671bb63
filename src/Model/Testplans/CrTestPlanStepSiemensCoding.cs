/*
 * Extends a measure step with a coding class width that is stored with the step, and works out
 * from that width whether the step is a coding step.
 */
using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    public class CrTestPlanStepSiemensCoding : CrTestPlanStepMeasure
    {
        private double codingClassWidth;

        /// <summary>
        /// The value is computed and not serialized; only CodingClassWidth is written, and the flag
        /// is rebuilt from it.
        /// </summary>
        [XmlIgnore]
        public bool IsCodingStep
        {
            get
            {
                // A width above the embedded threshold selects one embedded int and any other
                // width selects the other; the step counts as coding when the chosen int is
                // nonzero.
                return (CodingClassWidth > EmbeddedData.GetDouble(0) ? EmbeddedData.GetInt(1) : EmbeddedData.GetInt(0)) != 0;
            }
        }

        public double CodingClassWidth
        {
            get
            {
                return codingClassWidth;
            }
            set
            {
                codingClassWidth = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to recreate the step.
        /// </summary>
        public CrTestPlanStepSiemensCoding()
        {
        }

        public CrTestPlanStepSiemensCoding(double classwidth)
        {
            CodingClassWidth = classwidth;
        }
    }
}
