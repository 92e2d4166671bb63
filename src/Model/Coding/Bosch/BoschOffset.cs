/*
 * Holds named coding offsets that each keep either a real value or an integer code, and derive
 * either one from the other on every read. BoschOffset converts with its QuatificationStep, by
 * multiplying or dividing. BoschQS and BoschQS2 instead map codes to a fixed table of step sizes
 * and back. In all three subclasses a value that was set explicitly takes precedence over a
 * derived one, so setting one side and reading the other needs no particular call order.
 */
using System;

namespace Cascade.Model.Coding.Bosch
{
    /// <summary>
    /// Its virtual Value and QuantifiedValue are plain auto-properties; each subclass overrides
    /// both with its own private fields, so the base storage is not used by them.
    /// </summary>
    public class BoschOffsetBase
    {
        public string Name;
        // value can represent offset parameter or quantification step
        public virtual double? Value { get; set; }
        public virtual int? QuantifiedValue { get; set; }
        /// <summary>
        /// Only BoschOffset reads this step; BoschQS and BoschQS2 ignore it and use their fixed
        /// tables.
        /// </summary>
        public double? QuatificationStep;
        /// <summary>
        /// Step size carried by the quantisation entry; the code builder hands it to every offset.
        /// </summary>
        public double? Quantization;
        /// <summary>
        /// The run whose best fit gives this offset (set for the piezo temperature offset).
        /// </summary>
        public int BestFitRunId;
        public BoschOffsetBase(string name)
        {
            Name = name;
        }
    }
    public class BoschOffset : BoschOffsetBase
    {
        /// <summary>
        /// These two fields are independent: setting one never clears the other, and a set val
        /// hides quantifiedValue when Value is read.
        /// </summary>
        private double? val;
        private int? quantifiedValue;
        public BoschOffset(string name) : base(name) { }

        public override double? Value
        {
            get
            {
                // Example: with val unset, quantifiedValue 3 and step 0.5, Value reads 1.5; if the
                // code or the step is missing it reads null.
                double? calculatedValue = val;
                if (!calculatedValue.HasValue)
                {
                    int? q_val = quantifiedValue;
                    double? step = QuatificationStep;
                    if ((q_val.HasValue) && step.HasValue)
                        calculatedValue = q_val.Value * step.Value;
                }
                return calculatedValue;
            }

            set
            {
                val = value;
            }
        }

        public override int? QuantifiedValue
        {
            get
            {
                // Example: val 1.26 with step 0.5 gives 2.52, which rounds to 3; Math.Round's
                // default rounds halves to even, so 2.5 gives 2.
                double? calculatedValue;
                int? q_val = quantifiedValue;
                if (q_val.HasValue)
                {
                    calculatedValue = q_val.Value;
                }
                else
                {
                    double? val = this.val;
                    double? step = QuatificationStep;
                    if ((val.HasValue) && step.HasValue)
                        calculatedValue = val.Value / step.Value;
                    else
                        calculatedValue = null;
                }
                if (calculatedValue.HasValue)
                    return (int)Math.Round(calculatedValue.Value);
                // When there is neither a stored code nor a value with a step, this returns 0
                // rather than null.
                return 0;
            }

            set
            {
                quantifiedValue = value;
            }
        }

    }

    /// <summary>
    /// Maps codes 1 to 3 to fixed step sizes, and any other code to 0.009765625.
    /// </summary>
    public class BoschQS : BoschOffsetBase
    {

        public BoschQS(string name) : base(name) { }

        public override double? Value
        {
            get
            {
                double? num = val;
                if (num.HasValue)
                    return num;

                int? q_val = quantifiedValue;
                // An unset code reads as 0 here, so it takes the default entry, as does any code
                // outside 1 to 3.
                switch (q_val.GetValueOrDefault())
                {
                    case 1:
                        return 0.03125;
                    case 2:
                        return 0.125;
                    case 3:
                        return 0.5;
                    default:
                        return 0.009765625;
                }
            }

            set
            {
                val = value;
            }
        }

        public override int? QuantifiedValue
        {
            get
            {
                int? q_val = quantifiedValue;
                if (q_val.HasValue)
                    return q_val;

                double? val = this.val;
                // The comparisons use exact floating-point equality; an unset val, or one not
                // exactly in the table, yields code 0. Example: 0.125 gives 2.
                double num = val ?? 0.0;
                if (num == 0.009765625)
                    return 0;
                if (num == 0.03125)
                    return 1;
                if (num == 0.125)
                    return 2;
                if (num == 0.5)
                    return 3;

                return 0;
            }
            set
            {
                quantifiedValue = value;
            }
        }
        private double? val;
        private int? quantifiedValue;
    }

    /// <summary>
    /// A two-entry variant: codes 1 to 5 all share one step size.
    /// </summary>
    public class BoschQS2 : BoschOffsetBase
    {

        public BoschQS2(string name) : base(name) { }

        public override double? Value
        {
            get
            {
                double? val = this.val;
                if (val.HasValue)
                {
                    return val;
                }

                int q_val = quantifiedValue.GetValueOrDefault();
                // Example: code 4 reads 0.125, while code 0, code 6 or no code reads 0.009765625.
                if (q_val >= 1 && q_val <= 5)
                {
                    return 0.125;
                }
                return 0.009765625;
            }

            set
            {
                val = value;
            }
        }

        public override int? QuantifiedValue
        {
            get
            {
                int? quantifiedValue = this.quantifiedValue;
                if (quantifiedValue.HasValue)
                {
                    return quantifiedValue;
                }

                // Only 0.125 maps back to 1, so a value taken from code 2 to 5 and stored again
                // reads back as code 1.
                double num = val ?? 0.0;
                if (num == 0.009765625)
                    return 0;
                if (num == 0.125)
                    return 1;
                return 0;
            }

            set
            {
                quantifiedValue = value;
            }
        }

        private double? val;
        private int? quantifiedValue;
    }

}
