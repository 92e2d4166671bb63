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
            DeviceType = Dkd.CrDeviceType.RE;
        }

        public override bool CodingPlanPresent
        {
            get
            {
                return ValderiaCodingPluginHost.Instance.CodingService.ParserType == ParserType.JSON
                    || ValderiaCodingPluginHost.Instance.CodingService.ParserType == ParserType.JSONPreCoded;
            }
        }

        //returns all valid testplans for current injectorarticle, empty list if none exist
        public async override Task<List<CrTestPlan>> GetTestplansList()
        {
            // Return cached if available
            if (Testplans != null && Testplans.Count > 0)
                return Testplans;

            List<CrTestPlan> plans = new List<CrTestPlan>();

            // RS Testplans
            if (Validate_CARTID(Injector_FIR3, "8") == ResultType.OK)
            {
                DataTable result_RS = await DB.CAS_MST_ExecuteQuery(string.Format(CrTestPlanValderiaRS.SQLselect, InjectorConstants.TestplanStatus_Released, Coding_FIR3));

                if (result_RS.Rows.Count > 0)
                {
                    CrTestPlanValderiaRS testplan_RS = CrTestPlanValderiaRS.Create();
                    testplan_RS.Type = IsSerialProd ? TestPlanType.SERIAL : TestPlanType.PP;
                    testplan_RS.UpdateFromDB(Coding_FIR3);
                    plans.Add(testplan_RS);

                    //in production serialprod testplans are also usable for pp
                    if (IsSerialProd)
                    {
                        testplan_RS = CrTestPlanValderiaRS.Create();
                        testplan_RS.Type = TestPlanType.SUBASSEMBLY;
                        testplan_RS.UpdateFromDB(Coding_FIR3);
                        plans.Add(testplan_RS);
                    }
                }
            }
            // Other variant (Serial) testplans
            else if (Validate_CARTID(Coding_CARTID, InjectorConstants.CARTID_Type_Serial) == ResultType.OK)
            {
                DataTable result_Other = await DB.CAS_MST_ExecuteQuery(string.Format(CrTestPlanValderiaOther.SQLselect, InjectorConstants.TestplanStatus_Released, Coding_FIR3));

                if (result_Other.Rows.Count > 0)
                {
                    CrTestPlanValderiaOther testplan_other = CrTestPlanValderiaOther.Create();
                    testplan_other.Type = IsSerialProd ? TestPlanType.SERIAL : TestPlanType.PP;
                    testplan_other.UpdateFromDB(Coding_FIR3);
                    plans.Add(testplan_other);
                }
            }
            // DLC + DLW Testplans
            else if ((Validate_CARTID(Coding_CARTID, InjectorConstants.CARTID_Type_Serial) != ResultType.OK && Validate_BatchOrSerial(Injector_BatchNo) == ResultType.OK))
            {
                // DLC 
                DataTable result_DLC = await DB.CAS_MST_ExecuteQuery(string.Format(CrTestPlanValderiaDLC.SQLselect, InjectorConstants.TestplanStatus_Released, Coding_FIR3));

                if (result_DLC.Rows.Count > 0)
                {
                    CrTestPlanValderiaDLC testplan_dlc = CrTestPlanValderiaDLC.Create();
                    testplan_dlc.Type = IsSerialProd ? TestPlanType.SERIAL : TestPlanType.PP;
                    testplan_dlc.UpdateFromDB(Coding_FIR3);
                    plans.Add(testplan_dlc);
                }

                // DLW   
                DataTable result_DLW = await DB.CAS_MST_ExecuteQuery(string.Format(CrTestPlanValderiaDLW.SQLselect, InjectorConstants.TestplanStatus_Released, Coding_FIR3));

                if (result_DLW.Rows.Count > 0)
                {
                    CrTestPlanValderiaDLW testplan_dlw = CrTestPlanValderiaDLW.Create();
                    testplan_dlw.Type = IsSerialProd ? TestPlanType.SERIAL : TestPlanType.PP;
                    testplan_dlw.UpdateFromDB(Coding_FIR3);
                    plans.Add(testplan_dlw);
                }
            }

            Testplans = plans;

            return plans;
        }
    }
}
