using System.Collections.Generic;
using System.Linq;
using Cascade.Model.Testplans;
using Cascade.Resources;

namespace Cascade.Model.Coding.Siemens
{
    /// <summary>
    /// Siemens-specific implementation of the <see cref="ICoding"/> interface.
    /// Creates a Siemens/Continental conform offset code.
    /// </summary>
    public class SiemensID : CodingBase, ICoding
    {
        #region Private members
        public CrInjectorSiemens injector;
        #endregion

        /// <summary>
        /// This takes the injector that is current when the object is built. Later changes go
        /// through InjectorForCoding.
        /// </summary>
        public SiemensID()
        {
            this.injector = new CrInjectorSiemens();
        }
        public SiemensID(CrInjectorSiemens injector)
        {
            this.injector = injector;
        }
        #region Public members

        /// <summary>
        /// Returns the coding information
        /// </summary>
        public override string GetCode(int ChannelNo, int resultNo)
        {
            // Get the code first
            SiemensCode code = new SiemensCode(injector);

            // Get list of offsets
            List<SiemensOffset> offsets = new List<SiemensOffset>();

            // Any failure falls through to the catch and becomes the "not configured" message.
            // This includes a coding step that has no result for resultNo, since First throws, as
            // well as a channel missing from the measured flows or an invalid code.
            try
            {
                // Get all the coding steps
                IEnumerable<CrTestPlanStepSiemensCoding> codingSteps = injector.Testplan.Steps.OfType<CrTestPlanStepSiemensCoding>().Where(s => s.IsCodingStep);

                // Process all the Coding steps to get the offsets
                foreach (var step in codingSteps)
                {
                    // Get the flow step
                    CrTestPlanStepResult flowStep = step.Results.First(s => s.ResultNumber == resultNo);

                    if (flowStep == null)
                        throw new System.Exception();

                    // Get the flow result based on the channel
                    FlowChannelMeasurementResult flowResult = flowStep.Channels.Find(f => f.ChannelNumber == ChannelNo);

                    if (flowResult == null)
                        throw new System.Exception();

                    // Calculate offset, subtract by registered flow
                    double offset = flowResult.FlowRate - step.NominalFlow;

                    // The offsets are collected in the order of the coding steps, and
                    // GetCodeFromOffsets relies on that order for the position weights of the
                    // signs.
                    offsets.Add(new SiemensOffset
                    {
                        // Record the input value
                        OffsetValue = offset,
                        // Fetch the corresponding class width
                        ClassWidth = step.CodingClassWidth,
                        // record the actual registered flow time. This will be used for rounding logic
                        RegisteredFlow = flowResult.FlowRate
                    });
                }
                return code.GetCodeFromOffsets(offsets);
            }
            catch (System.Exception)
            {
                return Strings.CodeNotConfigured;
            }
        }
        #endregion

        #region Overridden members
        public override string CodeIdentifierString
        {
            get
            {
                return "SIE";
            }
        }

        public override CodeType CodeType
        {
            get
            {
                return CodeType.SIEMENS;
            }
        }

        /// <summary>
        /// Gets or sets the injector for which this code calculation should be performed.
        /// </summary>
        public override ICrInjector InjectorForCoding
        {
            get
            {
                return injector;
            }
            set
            {
                // An injector that is not a CrInjectorSiemens is stored as null.
                injector = value as CrInjectorSiemens;
            }
        }
        #endregion
    }
}
