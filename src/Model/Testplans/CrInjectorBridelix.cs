/*
 * Models a Bridelix-family common-rail injector that finds its test plans in the database and its
 * coding targets on disk. GetTestplansList picks plans from Manufacturer and InjectorType, which
 * come from the Q_ fields, and stores them in TestplansList, where ShortTestplanExists and
 * SelectShortTestplan read them. LoadTargetFiles, also reached through InitAsync, fills the user
 * and factory file lists. Those lists, with SelectedTargetType, drive the Exists checks and
 * LoadFirstAvailableTarget, so the files must be loaded before any target can be found.
 * ResponseTime averages flow readings from the late steps of a finished Bridelix plan.
 */
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.DeviceCommunication;
using Cascade.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;

namespace Cascade.Model.Testplans
{
    public class CrInjectorBridelix : CrInjector
    {

        /// <summary>
        /// The target coding works from. Both ResetCoding and LoadFirstAvailableTarget itself set
        /// it, and XmlIgnore keeps it out of the saved XML.
        /// </summary>
        [XmlIgnore]    public BridelixTarget CodingTarget;

        /// <summary>
        /// Coding starts again from the newest available target, or from none.
        /// </summary>
        public void ResetCoding() => CodingTarget = LoadFirstAvailableTarget();
        private TargetType selectedTargetType;
        private string injectorFamily;
        private string codeType;
        private int famMethod200;
        private int famMethod1600;
        private int famMethodCheck;
        private int famMaxPressure;
        private string oldCode;
        private List<String> userTargetFiles;
        private List<String> factoryTargetFiles;

        /// <summary>
        /// Chooses which file list LoadFirstAvailableTarget reads: the factory value picks the
        /// factory files, and any other value picks the user files.
        /// </summary>
        public TargetType SelectedTargetType
        {
            get => selectedTargetType;
            set => selectedTargetType = value;
        }

        public string InjectorFamily
        {
            get => injectorFamily;
            set => injectorFamily = value;
        }
        public string CodeType
        {
            get => codeType;
            set => codeType = value;
        }
        public int FamMethod200
        {
            get => famMethod200;
            set => famMethod200 = value;
        }
        public int FamMethod1600
        {
            get => famMethod1600;
            set => famMethod1600 = value;
        }
        public int FamMethodCheck
        {
            get => famMethodCheck;
            set => famMethodCheck = value;
        }

        /// <summary>
        /// Built from the steps above step 29, latest first: up to four readings whose second value
        /// lies between 0 and 5 are averaged.
        /// </summary>
        public double ResponseTime
        {
            get
            {
                // Without a finished test of a Bridelix plan (a copy as a user plan has none) the
                // response time is 0.0, which is the same as when no reading passes the filter.
                if (Testplan is CrTestPlanBridelix)
                {
                    var resultSteps = (Testplan as CrTestPlanBridelix).GetAllMeasurementSteps();

                    // The distinct step numbers above 29, newest first: steps 30, 31, 31 and 33
                    // give [33, 31, 30].
                    var validSteps = resultSteps.FindAll(a => a.TestPlanStepNo > 29)
                        .GroupBy(a => a.TestPlanStepNo)
                        .Select(a => a.First().TestPlanStepNo).OrderByDescending(a => a).ToArray();

                    int count = validSteps.Count();
                    double result = 0.0;
                    Tuple<double, double> step;
                    int k = 0;
                    for (int i = 0; i < count;)
                    {
                        step = (Testplan as CrTestPlanBridelix)
                            .GetMeasurementStepByQuantityType(QuantityType.Flow, validSteps[i])
                            .MeasurementData;
                        // The flow tuple counts only when its second value lies strictly between 0
                        // and 5, and only the first four that do count. The loop still walks every
                        // step. With second values 1, 7 and 3 on steps 33, 31 and 30, only 33 and
                        // 30 are averaged.
                        if (step.Item2 > 0 && step.Item2 < 5 && k < 4)
                        {
                            k++;
                            // This adds each reading to the running sum; the sum is divided by
                            // the count after the loop. Readings 2, 4 and 6 give (2+4+6)/3 = 4.
                            result += step.Item1;
                        }
                        i++;
                    }
                    // When no step passes, k stays 0 and the untouched 0.0 is returned, so there
                    // is no division by zero.
                    return k > 0 ? result / k : result;
                }
                else
                {
                    return 0.0;
                }
            }
        }
        

        /// <summary>
        /// An unset or zero value reads back as 35, so a stored 0 can never be returned.
        /// </summary>
        public int FamMaxPressure {get => famMaxPressure == 0 ? 35 : famMaxPressure; set => famMaxPressure = value;}
        public string OldCode {get => oldCode;set => oldCode = value;}

        /// <summary>
        /// Filled only by LoadTargetFiles, and kept out of the saved XML.
        /// </summary>
        [XmlIgnore]    public List<String> UserTargetFiles {get => userTargetFiles;set => userTargetFiles = value;}
        [XmlIgnore]    public List<String> FactoryTargetFiles{get => factoryTargetFiles; set => factoryTargetFiles = value;}
        
        [XmlIgnore]
        public bool UserTargetExists
        {
            get
            {
                // Before LoadTargetFiles has run the list is null, so this is false rather than an
                // error.
                return UserTargetFiles != null && UserTargetFiles.Count > 0;
            }
        }
        [XmlIgnore]
        public bool FactoryTargetExists
        {
            get
            {
                return  FactoryTargetFiles != null && FactoryTargetFiles.Count > 0;
            }
        }

        public async Task LoadTargetFiles() 
        {
            var provider = FileIOProvider.GetInstance(); 
            await Task.Run(() =>
            {
                // The search pattern is "*.target_" followed by the family, so family F matches
                // files ending in ".target_F". Each call replaces both lists and does not add to
                // them.
                UserTargetFiles = provider.EnumerateFiles(CrInjectorUserTargetPath, "*"+ GetTargetExtension() + "_"+ GetInjectorFamily()).ToList();

                FactoryTargetFiles = provider.EnumerateFiles(CrInjectorTargetPath, "*" + GetTargetExtension() + "_" + GetInjectorFamily()).ToList();
            });
        }

        public bool ShortTestplanExists
        {
            get
            {
                // True only after GetTestplansList has built a C3I list, the only branch that adds
                // short plans.
                return TestplansList != null && TestplansList.Count(a => a is CrTestPlanBridelixC3IShort) > 0;
            }
        }

        public void SelectShortTestplan()
        {
            // First throws when no short plan is listed or the list is null, so check
            // ShortTestplanExists first.
            Testplan = (TestplansList.First(a => a is CrTestPlanBridelixC3IShort));
        }

        public BridelixTarget LoadFirstAvailableTarget()
        {
            var fileIO = FileIOProvider.GetInstance();

            // Returns null at once when the chosen list is null or empty, so nothing is read from
            // disk.
            var targetExists = SelectedTargetType == TargetType.TARGET_TYPE_FACTORY
                ? FactoryTargetExists
                : UserTargetExists;
            if (!targetExists)
                return null;

            var listOfTargetDatas = new List<BridelixTarget>();

            var files = SelectedTargetType == TargetType.TARGET_TYPE_FACTORY
                ? FactoryTargetFiles
                : UserTargetFiles;

            // Every matching file is opened and deserialized, and each stream is closed after its
            // target is read.
            foreach (var file in files)
            {
                var stream = fileIO.LoadFile(file);
                var target = new BridelixTarget().Deserialize(stream);
                listOfTargetDatas.Add(target);
                stream.Close();
            }
            // Sorting by Time, latest first, makes the newest target the result; it is also stored
            // in CodingTarget.
            var l = listOfTargetDatas.OrderByDescending(a=> a.Time);
            CodingTarget = l.First();
            if (CodingTarget != null)
                return CodingTarget;
            else
                return null;
        }

        /// <summary>
        /// Creates a new instance of a BridelixInjector
        /// </summary>
        [XmlIgnore]
        public CrInjectorSettings Settings { get; set; }

        /// <summary>
        /// The maker, injector type and injector key the plans are found by: the factory list's
        /// category, test stand (the plain Bridelix stand tests C2I injectors) and IQA number.
        /// </summary>
        public string Manufacturer => Q_Category;

        /// <summary>
        /// Hides the base member. The plain "Bridelix" stand maps to C2I, other stands are
        /// upper-cased ("c3i" gives "C3I"), and a null stand gives null.
        /// </summary>
        public new string InjectorType => Q_TestStand == "Bridelix" ? "C2I" : Q_TestStand?.ToUpperInvariant();

        /// <summary>
        /// The IQA number in decimal text, put straight into the SQL of GetTestplansList.
        /// </summary>
        public string InjectorId => Q_IQA.ToString();

        /// <summary>
        /// The folders of the factory and the user targets, with the files named
        /// *{extension}_{family}.
        /// </summary>
        public string CrInjectorTargetPath { get; set; } = SoftwareConfiguration.FactoryBridelixTargetsFolderDefaultPath;

        public string CrInjectorUserTargetPath { get; set; } = SoftwareConfiguration.UserBridelixTargetsFolderDefaultPath;

        private string GetTargetExtension() => ".target";

        private string GetInjectorFamily() => InjectorFamily;

        /// <summary>
        /// Prepares a listed injector: its target files are looked up.
        /// </summary>
        public Task InitAsync() => LoadTargetFiles();

        public void SetTargetType(TargetType type) => SelectedTargetType = type;

        /// <summary>
        /// Sets the enum's zero value. Unless that is the factory value, LoadFirstAvailableTarget
        /// then reads the user files.
        /// </summary>
        public void ResetTargetType() => SelectedTargetType = default(TargetType);

        /// <summary>
        /// The curve analysis of this injector's results for the measurement time (channel) chosen.
        /// </summary>
        internal CurveAnalyzer GetOffsetCorrectionForMeasurementTime(int measureTime) => new CurveAnalyzer { Injector = this, SelectedIndex = measureTime };

        /// <summary>
        /// Settings is created here because it is XmlIgnore and would not come back from the saved
        /// XML.
        /// </summary>
        public CrInjectorBridelix()
        {
            Settings = new CrInjectorSettings();
        }

        /// <summary>
        /// An unknown maker or injector type yields an empty list, which still replaces
        /// TestplansList.
        /// </summary>
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            var testPlans = new List<CrTestPlan>();

            if (Manufacturer == "Bridelix")
            {
                if (InjectorType == "C2I")
                {
                    // C2I gets one plan per IQResults row, each named by that row's program and
                    // options.
                    DataTable iqDataTable = await GetSQLSelectResult("SELECT * FROM IQResults WHERE InjectorId = " + InjectorId + ";");
                    foreach (DataRow iqDataTableRow in iqDataTable.Rows)
                    {
                        var tp = new CrTestPlanBridelixC2I();
                        tp.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                        tp.InjectorInfo = InjectorId;
                        // The program and options whose steps the plan reads (chosen: nothing
                        // sets them).
                        tp.TestName = Convert.ToString(iqDataTableRow["Programm"]);
                        tp.TestOptions = Convert.ToString(iqDataTableRow["Optionen"]);
                        testPlans.Add(tp);
                    }
                }

                if (InjectorType == "C3I")
                {
                    // Each pending C3I row adds two plans, a full one and a short one, so n rows
                    // give 2n plans.
                    DataTable iqDataTable = await GetSQLSelectResult("SELECT * FROM PendingC3ITestPlans WHERE InjectorId = " + InjectorId + ";");
                    foreach (DataRow iqDataTableRow in iqDataTable.Rows)
                    {
                        var tp = new CrTestPlanBridelixC3I();
                        tp.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                        tp.InjectorInfo = InjectorId;
                        testPlans.Add(tp);

                        tp = new CrTestPlanBridelixC3IShort();
                        tp.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                        tp.InjectorInfo = InjectorId;
                        testPlans.Add(tp);
                    }
                }

                if (InjectorType == "C4I")
                {
                    // C4I reads the same IQResults table as C2I, but its plans take no name or
                    // options from the row.
                    DataTable iqDataTable = await GetSQLSelectResult("SELECT * FROM IQResults WHERE InjectorId = " + InjectorId + ";");

                    foreach (DataRow iqDataTableRow in iqDataTable.Rows)
                    {
                        var tp = new CrTestPlanBridelixC4I();
                        tp.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                        tp.InjectorInfo = InjectorId;
                        testPlans.Add(tp);
                    }
                }
            }
            else if (Manufacturer == "BridelixRS")
            {
                DataTable smaiDataTable = await GetSQLSelectResult("SELECT * FROM CR_MeasurementAmbiancePressure WHERE InjectorId = " + InjectorId + ";");
                // A BridelixRS injector gets at most one Smai plan, however many pressure rows
                // exist.
                if (smaiDataTable.Rows.Count > 0)
                {
                    var tp = new CrTestPlanBridelixRS();
                    tp.TestPlanType = TestPlanType.TESTPLAN_TYPE_CHECK;
                    tp.InjectorInfo = InjectorId;
                    testPlans.Add(tp);
                }
            }

            // Stored so that ShortTestplanExists and SelectShortTestplan see the newest list.
            TestplansList = testPlans;
            return testPlans;
        }

        /// <summary>
        /// Only Q_Category, Q_TestStand and Q_IQA feed the plan lookup in this class.
        /// </summary>
        public string Q_Category { get; set; }
        public string Q_D { get; set; }
        public int Q_E_Max { get; set; }
        public int Q_E_Min { get; set; }
        public int Q_I_Min { get; set; }
        public uint Q_IQA { get; set; }
        public string Q_IqCode { get; set; }
        public int Q_O { get; set; }
        public string Q_REF { get; set; }
        public string Q_TestStand { get; set; }
    }
}
