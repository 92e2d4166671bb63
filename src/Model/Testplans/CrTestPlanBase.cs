/*
 * Abstract base holding a test plan's type, family name, code type and pulse profile, with virtual
 * members that derived plans may override.
 */
using System.Xml.Serialization;
using Cascade.Model.DeviceCommunication;

namespace Cascade.Model.Testplans
{
    public abstract class CrTestPlanBase
    {
        public TestPlanType TestplanType { get; set; }
        /// <summary>
        /// XmlIgnore keeps both C2i target flags out of serialized XML.
        /// </summary>
        [XmlIgnore]
        public virtual bool C2iUserTargetExists { get; set; }
        [XmlIgnore]
        public virtual bool C2iFactoryTargetExists { get; set; }
        public virtual string FamilyName { get; set; }
        public virtual string CodeType { get; set; }
        public CrPulseProfile PulseProfile { get; set; }

        protected CrTestPlanBase()
        {
        }
    }
}
