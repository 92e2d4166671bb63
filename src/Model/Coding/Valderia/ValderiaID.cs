/*
 * Builds the output code for one channel and result number from an injector's test plan. A status
 * taken from the first two hex digits of a previous code can replace the injector's calibration
 * ID. One deviation (nominal minus measured flow) is collected for each active flow-measurement
 * step, and the encoder turns status and deviations into the code. Missing measurements give an
 * out-of-range string. A zero status gives an invalid-injector string for most code types.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cascade.Model.Testplans;
using Cascade.Resources;

namespace Cascade.Model.Coding.Valderia
{
    public class ValderiaID : CodingBase, ICoding
    {
        public CrInjectorValderia injector;

        public override string CodeIdentifierString => "VALDERIA ID Output";

        public override CodeType CodeType
        {
            get
            {
                return CodeType.VALDERIA_ID;
            }
        }

        public override string GetCode(int Channel, int resultNo)
        {
            return this.GetValderiaIDCode(Channel, resultNo);
        }

        public override ICrInjector InjectorForCoding
        {
            get => injector;
            // An injector of any other type is stored as null, because `as` yields null on a type
            // mismatch.
            set => injector = value as CrInjectorValderia;
        }

        public ValderiaID()
        {
            if (injector == null)
            {
                injector = new CrInjectorValderia();
            }
        }

        public ValderiaID(CrInjectorValderia injector)
        {
            this.injector = injector;
        }

        public string GetValderiaIDCode(int channel, int result)
        {
            ValderiaCodeEncoder encoder = new ValderiaCodeEncoder();
            encoder.OldCode = this.OldCode;
            bool hasPreviousCode = this.OldCode != null;
            if (hasPreviousCode)
            {
                // The first two characters are read as a hex byte, so an old code starting "1F"
                // gives status 31. Byte.Parse throws if these characters are not hex, and
                // Substring throws if the code is shorter than two characters.
                byte previousStatus = byte.Parse(this.OldCode.Substring(0, 2), NumberStyles.HexNumber);
                if (previousStatus != injector.CalibrationID)
                {
                    injector.CalibrationID = previousStatus;
                }
            }
            encoder.CodeType = injector.CodeType;
            MeasurementBuffer buffer = new MeasurementBuffer();
            buffer.Values = new List<double>();
            // Status zero is rejected unless the type's code leaves the status out (22 and 26).
            if (injector.CalibrationID == 0 && injector.CodeType != ValderiaCodeType.VALDERIA_TYPE3_22 && injector.CodeType != ValderiaCodeType.VALDERIA_TYPE5_26)
            {
                return Strings.InvalidInjector;
            }
            buffer.Status = injector.CalibrationID;
            bool flag = true;
            CrTestPlan plan = injector.Testplan;
            foreach (CrTestPlanStepMeasure step in plan.Steps.OfType<CrTestPlanStepMeasure>())
            {
                if (!step.IsFlowMeasurementActive)
                {
                    continue;
                }
                double deviation = 0.0;
                if (step.Results != null && step.Results.Count > 0)
                {
                    // First throws if no result has this number. Only a channel missing from an
                    // existing result clears the flag.
                    FlowChannelMeasurementResult measurement = step.Results.First(r => r.ResultNumber == result).Channels.Find(m => m.ChannelNumber == channel);
                    if (measurement != null)
                    {
                        // For example, a nominal flow of 10.0 with a measured 9.5 gives 0.5.
                        deviation = step.NominalFlow - measurement.FlowRate;
                    }
                    else
                    {
                        flag = false;
                    }
                }
                else
                {
                    flag = false;
                }
                // Failed steps still append 0, so the list keeps one entry per active step, in
                // plan order.
                buffer.Values.Add(deviation);
            }
            // A single missing measurement makes the whole output the out-of-range string instead
            // of a partial code.
            return flag ? encoder.FormatCode(buffer, this.ValderiaReverseCode) : Strings.OutOfRange;
        }

        public override bool AreResultsValid(int resultno, int channel, CrTestPlan plan)
        {
            // With coding errors ignored, results are accepted without the base checks.
            if (this.CalculationOptions.Contains(CodeCalulationOptions.IGNORE_ALL_ERRORS))
            {
                return true;
            }
            return base.AreResultsValid(resultno, channel, plan);
        }
    }
}
