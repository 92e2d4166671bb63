using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.Valderia;
using System;
using System.Collections.Generic;
using System.Linq;
using Cascade.Resources;

namespace Cascade.Model.Coding.Valderia
{
    /// <summary>
    /// Valderia IDW
    /// </summary>
    public class ValderiaIDW : CodingBase, ICoding
    {

        /// <summary>
        /// Non-injector type specific portion of a 10 character IDW code
        /// </summary>
        public override string CodeIdentifierString
        {
            get
            {
                return Strings.Valderia_IDWIdString;
            }
        }

        /// <summary>
        /// Type of coding this is
        /// </summary>
        public override CodeType CodeType
        {
            get
            {
                return CodeType.VALDERIA_IDW;
            }
        }

        /// <summary>
        /// it returns IDW code to log.
        /// </summary>
        /// <param name="Channel">channel number</param>
        /// <param name="resultNo">result number</param>
        /// <returns></returns>
        public override string GetCode(int Channel, int resultNo)
        {
            return GetValderiaIDWCode(Channel, resultNo);
        }

        /// <summary>
        /// Target injector for this coding object
        /// </summary>
        public override ICrInjector InjectorForCoding
        {
            get
            {
                return injector;
            }
            set
            {
                injector = value as CrInjectorValderia;
            }
        }

        /// <summary>
        /// Valderia injector
        /// </summary>
        public CrInjectorValderia injector;

        /// <summary>
        /// Parameterless constructor for the ValderiaIDW model that sets an empty
        /// injector.
        /// </summary>
        public ValderiaIDW()
        {
            this.injector = new CrInjectorValderia();
        }

        /// <summary>
        /// Create the ValderiaIDW model with a basic injector model.
        /// </summary>
        /// <param name="injector"></param>
        public ValderiaIDW(CrInjectorValderia injector)
        {
            this.injector = injector;
        }

        /// <summary>
        /// Gets the coding values using values from the test plan.
        /// Converts the code to a string.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public string GetValderiaIDWCode(int channel, int result)
        {
            double pressureValue;
            double flowSum;
            bool isIDWInRange;
            ValderiaMeasureContext codingData = new ValderiaMeasureContext();
            MeasurementBuffer valderiaForceMode = new MeasurementBuffer();
            CrTestPlan crTestPlan;
            byte valderiaForceInjectorCode;
            codingData.ProductionInjectorID = injector.Identificator;
            if (!string.IsNullOrEmpty(injector.Identificator))
            {
                // Takes the tenth character of the ID (index 9) as one hex digit, so a non-empty
                // ID shorter than ten characters or with a non-hex character there throws.
                valderiaForceInjectorCode = System.Convert.ToByte(injector.Identificator.Substring(9, 1), 16);
                // The digit read from the ID wins over any stored IDDigit, which is only written
                // when the two differ.
                if (valderiaForceInjectorCode != injector.CalibrationID)
                {
                    injector.CalibrationID = valderiaForceInjectorCode;
                }
            }

            codingData.CodeType = injector.CodeType;
            valderiaForceMode.Values = new List<double>();
            // A zero digit fails the calculation only for code types whose code carries it; the 22
            // and 26 layouts leave it out and go on with a zero digit.
            if (injector.CalibrationID == 0 && injector.CodeType != ValderiaCodeType.VALDERIA_TYPE3_22 && injector.CodeType != ValderiaCodeType.VALDERIA_TYPE5_26)
            {
                return Strings.Calculation_Failed;
            }

            // The identifier digit travels to the block builder in the buffer's Status field, next
            // to the flow values.
            valderiaForceMode.Status = injector.CalibrationID;
            crTestPlan = injector.Testplan;
            isIDWInRange = true;
            // Values are added in the order the width steps appear in the plan, one per active
            // step, so their position in the list matches the step order.
            foreach (var item in (crTestPlan.Steps.OfType<CrTestPlanStepValderiaMeasureWidth>()))
            {
                if (item.IsFlowMeasurementActive)
                {
                    pressureValue = 0;
                    if (item.Results != null && item.Results.Count > 0)
                    {
                        // First throws when no result set has the requested number; a missing
                        // channel inside an existing set only gives null.
                        FlowChannelMeasurementResult result1 =
                          item.Results.First(d => d.ResultNumber == result).Channels.Where(g => g.ChannelNumber == channel).FirstOrDefault();
                        if (result1 != null)
                        {
                            // Reading minus nominal, e.g. a reading of 12.5 with a nominal of 2.0
                            // stores 10.5.
                            flowSum = (result1.FlowRate) - (item.NominalFlow);
                            pressureValue = flowSum;
                        }
                        else
                        {
                            isIDWInRange = false;
                        }
                    }
                    else
                    {
                        isIDWInRange = false;
                    }

                    // A zero is still added for a missing reading, so later steps keep their
                    // positions, and the failed flag stops the code from being built.
                    valderiaForceMode.Values.Add(pressureValue);
                }
            }

            if (isIDWInRange)
            {
                return CodeIdentifierString + codingData.FormatCode(valderiaForceMode, this.ValderiaReverseCode);
            }
            // Missing readings give this fixed text, which differs from the localized failure
            // message returned for a zero identifier digit.
            return "false code";
        }

        /// <summary>
        /// Function to check if IDW are valid and are on range
        /// </summary>
        /// <param name="resultno">Result Number</param>
        /// <param name="channel">Channel Number</param>
        /// <param name="plan">Test Plan object</param>
        /// <returns></returns>
        public override bool AreResultsValid(int resultno, int channel, CrTestPlan plan)
        {
            // With coding errors ignored, results count as valid without the base result checks.
            if (this.CalculationOptions.Contains(CodeCalulationOptions.IGNORE_ALL_ERRORS))
            {
                return true;
            }
            return base.AreResultsValid(resultno, channel, plan);
        }
    }
}
