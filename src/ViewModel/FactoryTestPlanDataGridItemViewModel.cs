/*
 * Holds one test plan alongside its type number, type info, producer and date as plain settable
 * properties, with no logic of its own.
 */
using System;

namespace Cascade.ViewModel {

    #region Class: FactoryTestPlanDataGridItemViewModel

    public class FactoryTestPlanDataGridItemViewModel {

        #region Fields

        private Cascade.Model.Testplans.CrTestPlan _testPlan;

        private string _typeNumber;

        private string _typeInfo;

        private string _producer;

        /// <summary>
        /// Reads as DateTime.MinValue until a date is assigned.
        /// </summary>
        private DateTime _date;
        #endregion
        
        #region Properties

        /// <summary>
        /// Setters store whatever they are given, null included, without validation or change
        /// notification.
        /// </summary>
        public Cascade.Model.Testplans.CrTestPlan TestPlan {
            get => this._testPlan;
            set => this._testPlan = value;
        }

        public string TypeNumber {
            get => this._typeNumber;
            set => this._typeNumber = value;
        }

        public string TypeInfo {
            get => this._typeInfo;
            set => this._typeInfo = value;
        }

        public string Producer {
            get => this._producer;
            set => this._producer = value;
        }

        public DateTime Date {
            get => this._date;
            set => this._date = value;
        }
        
        #endregion
        
    }
    #endregion

}
