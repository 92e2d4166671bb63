/*
 * Wraps one row of the test plan grid, exposing the injector, manufacturer, plan and source file
 * of a saved plan or result as bindable properties. InjectorType, CountSteps and CodingPlan are
 * worked out from Injector and TestPlan each time they are read, and SourceFileName trims
 * SourceFilePath down to its file name.
 */
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using System;
using System.IO;
using System.Linq;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Represent an item of testplans datagrid
    /// </summary>
    public class TestPlanDataGridItemViewModel : ViewModel
    {
        private string _injectorIdentifier;
        private CrInjector _injector;
        private CrManufacturer _manufacturer;
        private CrTestPlan _testPlan;
        private string _sourceFilePath;

        /// <summary>
        /// The saved result or plan the row stands for, its plan description and correction.
        /// </summary>
        public CrManufacturer Item { get; set; }
        public string testplan_type_descriptor { get; set; }
        public int Correction { get; set; }

        public string InjectorIdentifier
        {
            get { return this._injectorIdentifier; }
            set { this._injectorIdentifier = value; }
        }
        public CrInjector Injector
        {
            get { return this._injector; }
            set { this._injector = value; }
        }
        public CrManufacturer Manufacturer
        {
            get { return this._manufacturer; }
            set { this._manufacturer = value; }
        }
        public CrTestPlan TestPlan
        {
            get { return this._testPlan; }
            set { this._testPlan = value; }
        }
        public string InjectorType
        {
            get
            {
                // Injector takes priority; when it is null the type comes from the CrInjector of
                // TestPlan, so TestPlan must be set in that case.
                return (this.Injector != null) ? this.Injector.InjectorType.ToString() : this.TestPlan.CrInjector.InjectorType.ToString();
            }
        }
        public int CountSteps
        {
            get
            {
                // Recounted on every read; needs TestPlan to be set.
                return this.TestPlan.Steps.Count();
            }
        }

        public bool CodingPlan
        {
            get
            {
                // Taken from the injector of the plan, not from the Injector property, even when
                // that is set.
                return this.TestPlan.CrInjector.CodingPlanPresent;
            }
        }

        public string SourceFilePath
        {
            get { return _sourceFilePath; }
            set { _sourceFilePath = value; }
        }

        public string SourceFileName
        {
            get
            {
                // A null path gives null rather than an empty name; for example plans/a.xml gives
                // a.xml.
                if (this.SourceFilePath != null)
                    return Path.GetFileName(this.SourceFilePath);
                else
                    return null;
            }
        }
    }
}
