using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;
using Cascade.Model.Coding.Valderia;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans.Valderia;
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

        /// <summary>
        /// XmlIgnore keeps this out of XML serialization, as it does ReferenceId and
        /// ValderiaOrigin2, while CalibrationID and CodeType are written.
        /// </summary>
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

        /// <summary>
        /// The hardware of the injector's factory list row, with its pulse profile.
        /// </summary>
        [XmlIgnore]
        public CrHardware Hardware { get; set; }

        /// <summary>
        /// The factory list the injector comes from (CID, RIS, CID at X, RIS Asso) and, for the
        /// CID and RIS entries, the list that made it.
        /// </summary>
        public string Catalog { get; set; }
        public string CatalogType { get; set; }

        public string CylindersCount { get; set; }

        /// <summary>
        /// The ID of the injector's factory plan (the lists' TPID), which GetTestplansList reads.
        /// </summary>
        public uint TestPlan { get; set; }

        public CrInjectorValderia()
        {
            // This starts empty rather than null, while ValderiaOrigin2 stays null until it is
            // set.
            _ReferencedInjector = "";
        }

        //returns all valid testplans for current injectorarticle, empty list if none exist
        public async override Task<List<CrTestPlan>> GetTestplansList()
        {
            // Return cached if available
            if (TestplansList != null && TestplansList.Count > 0)
                return TestplansList;

            List<CrTestPlan> plans = new List<CrTestPlan>();

            // The plan is chosen by the injector's plan ID in the factory database: RS when it
            // holds RS sections of that ID, else the Other plan of that ID. (The CARTID/FIR3
            // checks and the serial/PP plan kinds of another product's master database exist
            // nowhere here, and neither do the DLC and DLW plans.)
            // RS Testplans
            DataTable result_RS = await SQLiteDataBase.LoadDataTableAsync(CrTestPlanValderiaRS.SQLselect, new[] { new SQLiteParameter("@TestPlanID", TestPlan) });

            if (result_RS.Rows.Count > 0)
            {
                // However many RS rows match, only one plan is added, and it takes its name from
                // the first row.
                CrTestPlanValderiaRS testplan_RS = new CrTestPlanValderiaRS { Id = TestPlan, Name = result_RS.Rows[0]["TestplanName"].ToString() };
                // Both plan kinds are marked as check plans.
                testplan_RS.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                plans.Add(testplan_RS);
            }
            // Other variant (Serial) testplans
            else
            {
                DataTable result_Other = await SQLiteDataBase.LoadDataTableAsync(CrTestPlanValderiaOther.SQLselect, new[] { new SQLiteParameter("@TestPlanID", TestPlan) });

                if (result_Other.Rows.Count > 0)
                {
                    // Unlike the RS plan, this one is given no Name from the row.
                    CrTestPlanValderiaOther testplan_other = new CrTestPlanValderiaOther { Id = TestPlan };
                    testplan_other.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                    plans.Add(testplan_other);
                }
            }

            // An empty list is cached too, but the check at the top only returns a non-empty
            // cache, so an injector with no plan queries the database again on every call.
            TestplansList = plans;

            return plans;
        }
    }
}
