using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model.Coding.Valderia;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.DeviceCommunication;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;

namespace Cascade.Model.Testplans
{
    [Serializable()]
    public class CrInjectorValderia : CrInjector
    {
        private string _ReferencedInjector;
        private int _ReferenceId;
        private byte _CalibrationID;
        private ValderiaCodeType _CodeType;
        private string _ValderiaOrigin2;

        [XmlIgnore]
        public string ReferencedInjector
        {
            get { return _ReferencedInjector; }
            set { _ReferencedInjector = value; }
        }

        [XmlIgnore]
        public int ReferenceId
        {
            get { return _ReferenceId; }
            set { _ReferenceId = value; }
        }

        public byte CalibrationID
        {
            get { return _CalibrationID; }
            set { _CalibrationID = value; }
        }

        public ValderiaCodeType CodeType
        {
            get { return _CodeType; }
            set { _CodeType = value; }
        }

        [XmlIgnore]
        public string ValderiaOrigin2
        {
            get { return _ValderiaOrigin2; }
            set { _ValderiaOrigin2 = value; }
        }

        public CrInjectorValderia()
        {
            _ReferencedInjector = "";
        }

        //returns all valid testplans for current injectorarticle, empty list if none exist
        public async override Task<List<CrTestPlan>> GetTestplansList()
        {
            // Return cached if available
            if (TestplansList != null && TestplansList.Count > 0)
                return TestplansList;

            // The RS, DLC and DLW selection by CARTID/FIR3 reads another product's master
            // database; here the injector's plan is the Valderia plan this tree builds.
            CrTestPlanValderiaOther testplan_other = new CrTestPlanValderiaOther();
            testplan_other.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
            List<CrTestPlan> plans = new List<CrTestPlan> { testplan_other };

            TestplansList = plans;

            return await Task.FromResult(plans);
        }
    }
}
