using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cascade.Model.Testplans;
using Cascade.Properties;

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
                return CodeType.ValderiaID;
            }
        }

        public override string GetCode(int Channel, int resultNo)
        {
            return this.GetValderiaIDCode(Channel, resultNo);
        }

        public override ICrInjector InjectorForCoding
        {
            get => injector;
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
            encoder.PreviousCode = this.PreviousCode;
            bool hasPreviousCode = this.PreviousCode != null;
            if (hasPreviousCode)
            {
                // The first two characters of a previous code are read as a hex status byte; a
                // shorter or non-hex code throws here.
                byte previousStatus = byte.Parse(this.PreviousCode.Substring(0, 2), NumberStyles.HexNumber);
                if (previousStatus != injector.CodeStatus)
                {
                    // A status taken from the previous code overrides the injector's own, so the
                    // encoder and the validity check below see it.
                    injector.CodeStatus = previousStatus;
                }
            }
            encoder.CodeType = injector.CodeType;
            MeasurementBuffer buffer = new MeasurementBuffer();
            buffer.Values = new List<double>();
            // Status zero is rejected unless the type is ValderiaID256 or ValderiaID128.
            if (injector.CodeStatus == 0 && injector.CodeType != CodeType.ValderiaID256 && injector.CodeType != CodeType.ValderiaID128)
            {
                return Resources.ResourceManager.GetString("InvalidInjector");
            }
            buffer.Status = injector.CodeStatus;
            bool flag = true;
            CrTestPlan plan = injector.ParentPlan;
            foreach (CrTestPlanStepMeasure step in plan.Steps.OfType<CrTestPlanStepMeasure>())
            {
                if (!step.IsActive)
                {
                    continue;
                }
                double deviation = 0.0;
                if (step.Results != null && step.Results.Count > 0)
                {
                    // First throws if no result carries the requested number; only a missing
                    // channel is handled below.
                    FlowChannelMeasurementResult measurement = step.Results.First(r => r.ResultNumber == result).ChannelResult.Find(m => m.Channel == channel);
                    if (measurement != null)
                    {
                        // Deviation is nominal minus measured, e.g. nominal 40.0 and measured 38.5
                        // give 1.5.
                        deviation = step.NominalFlow - measurement.FlowValue;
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
                // A zero is still added for a missing measurement, so each active step keeps its
                // position in the buffer.
                buffer.Values.Add(deviation);
            }
            // One missing measurement on any active step makes the whole code out of range.
            return flag ? encoder.CalculateResultToString(buffer, this.CalculationOptions) : Resources.ResourceManager.GetObject("OutOfRange").ToString();
        }

        public override bool AreResultsValid(int resultno, int channel, CrTestPlan plan)
        {
            // With no calculation options, results are accepted without the base checks.
            if (this.CalculationOptions == CodeCalulationOptions.None)
            {
                return true;
            }
            return base.AreResultsValid(resultno, channel, plan);
        }
    }
}
