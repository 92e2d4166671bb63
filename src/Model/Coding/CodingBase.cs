/*
 * Provides default behaviour for coding types: stored options, old code, reverse flag and
 * injector, an empty default code, and checks on a test plan's measuring steps. The checks number
 * result sets from 1 up to NumberOfResults. The per-channel overloads pass when any one result set
 * passes. A single set passes only when every measuring step has that set with an entry for the
 * channel, and for validity an in-bounds flow. The overload without a plan reads it from
 * InjectorForCoding, so that must be set first.
 */
using Cascade.Model.Testplans;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cascade.Model.Coding
{
    /// <summary>
    /// Coding base class implement basic functionality that is possible for all coding types
    /// </summary>
    public abstract class CodingBase : ICoding
    {


        #region Implementation of ICoding


        List<CodeCalulationOptions> calculationOptions;
        /// <summary>
        /// When unset, each read returns a new empty list that is not stored, so items added to it
        /// are not kept.
        /// </summary>
        public virtual List<CodeCalulationOptions> CalculationOptions { get => calculationOptions ?? new List<CodeCalulationOptions>(); set => calculationOptions = value; }

        string _oldCode;
        public virtual string OldCode { get => _oldCode; set => _oldCode = value; }

        bool _valderiaReverseCode= false;
        public virtual bool ValderiaReverseCode { get => _valderiaReverseCode; set => _valderiaReverseCode = value; }

        /// <summary>
        /// Both reading and writing throw unless a derived type overrides this.
        /// </summary>
        public virtual bool DebugMode { get => throw new NotSupportedException(this + " does not support DebugMode"); set => throw new NotSupportedException(this + " does not support DebugMode"); }

        ICrInjector _injectorForCoding;
        public virtual ICrInjector InjectorForCoding { get => _injectorForCoding; set => _injectorForCoding = value; }

        /// <summary>
        /// How many result sets (numbered from 1) a code can be taken from.
        /// </summary>
        public virtual int NumberOfResults => 1;

        readonly CodeType _codeType;
        public virtual CodeType CodeType => _codeType;

        readonly string _identifyingId;
        public virtual string CodeIdentifierString => _identifyingId;

        /// <summary>
        /// Get the code.
        /// </summary>
        public virtual string GetCode(int ChannelNo, int resultNo)
        {
            // Derived types override this; the base result is an empty string for every channel
            // and result number.
            return "";
        }

        public virtual bool AreAllResultsMeasured(int channel)
        {
            bool wellifgetthis = false;
            // Short-circuiting OR stops at the first passing set; with NumberOfResults 2, set 1
            // failing and set 2 passing gives true.
            for (int i = 1; i <= NumberOfResults; i++)
                wellifgetthis = wellifgetthis || this.AreAllResultsMeasured(i, channel);

            return wellifgetthis;
        }

        public virtual bool AreAllResultsMeasured(int resultno, int channel)
        {
            // Throws if InjectorForCoding has not been assigned.
            return this.AreAllResultsMeasured(resultno, channel, this.InjectorForCoding.Testplan);
        }

        public virtual bool AreAllResultsMeasured(int channel, CrTestPlan plan)
        {
            bool wellifgetthis = false;
            for (int i = 1; i <= NumberOfResults; i++)
                wellifgetthis = wellifgetthis || AreAllResultsMeasured(i, channel, plan);

            return wellifgetthis;
        }

        public virtual bool AreAllResultsMeasured(int resultno, int channel, CrTestPlan plan)
        {
            // A plan with no measuring steps passes, since the loop never runs.
            foreach (CrTestPlanStepMeasure step in plan.Steps.OfType<CrTestPlanStepMeasure>())
            {
                if (step.Results == null) return false;

                if (step.Results.Count < resultno) return false;

                // resultno is 1-based, so result number 1 reads index 0.
                List<FlowChannelMeasurementResult> res = step.Results[resultno - 1].Channels.Where(r => r.ChannelNumber == channel).ToList();

                if (res.Count == 0) return false;
            }

            return true;
        }

        public virtual bool AreResultsValid(int channel, CrTestPlan plan)
        {
            bool wellifgetthis = false;
            // Same any-set rule as the measured check.
            for (int i = 1; i <= NumberOfResults; i++)
                wellifgetthis = wellifgetthis || this.AreResultsValid(i, channel, plan);

            return wellifgetthis;
        }

        public virtual bool AreResultsValid(int resultno, int channel, CrTestPlan plan)
        {
            foreach (CrTestPlanStepMeasure step in plan.Steps.OfType<CrTestPlanStepMeasure>())
            {
                if (step.Results == null) return false;

                if (step.Results.Count < resultno) return false;

                List<FlowChannelMeasurementResult> res = step.Results[resultno - 1].Channels.Where(r => r.ChannelNumber == channel).ToList();

                // Only the first entry is checked if a channel appears more than once.
                FlowChannelMeasurementResult r2 = res.FirstOrDefault();


                // A result counts as valid only when the step's first entry for the channel has its
                // flow in bounds; a missing entry also fails.
                if (r2 == null || !r2.FlowRateInBounds) return false;

            }

            return true;
        }
        #endregion

    }
}
