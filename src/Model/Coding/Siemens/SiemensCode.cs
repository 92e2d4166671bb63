using System.Collections.Generic;
using System.Linq;
using Cascade.Model.Testplans;

namespace Cascade.Model.Coding.Siemens
{
    /// <summary>
    /// Class to process the Coding Offsets and the Coding Characters.
    /// </summary>
    public class SiemensCode
    {
        #region Private members
        private CrInjectorSiemens _injector;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for all the coding offsets of the given injector
        /// </summary>
        /// <param name="injector">Siemens coding injector</param>
        public SiemensCode(CrInjectorSiemens injector)
        {
            _injector = injector;
        }
        #endregion

        #region public members
        /// <summary>
        /// Get the code as string based on the given list of offsets
        /// </summary>
        /// <param name="offsets">list of offsets</param>
        /// <returns>Code as a string value</returns>
        public string GetCodeFromOffsets(List<SiemensOffset> offsets)
        {
            string code = "";
            int offsetSum = 0;
            int multiplier = 1;

            foreach (var offset in offsets)
            {
                // A single offset with this value makes the whole code empty, and no letters are
                // produced.
                if (offset.OffsetLetter == EmbeddedData.GetInt(69))
                    return string.Empty;

                code += offset.OffsetLetter.ToString();
                // Each sign is weighted by a power of two, so the sum records the sign
                // pattern of all offsets together.
                offsetSum += offset.Sign * multiplier;
                multiplier *= 2;
            }

            // The width of the sign field grows with the number of offsets: 4 bits for up to 3, 6
            // bits for 4 or 5, and 8 bits for 6 or more. Each half must stay within
            // SiemensLetters, or Substring throws.
            int digit = 4;
            if (offsets.Count() > 3)
                digit = 6;
            if(offsets.Count()>5)
                digit = 8;
            string binaryString = System.Convert.ToString(offsetSum, 2).PadLeft(digit, '0');

            // The first half of the binary string selects the first letter and the second half
            // selects the second. For example, a sum of 13 over 6 digits gives "001101", which
            // selects index 1 and then index 5 of SiemensLetters.
            uint firstIndex = System.Convert.ToUInt32(binaryString.Substring(0, digit / 2), 2);
            uint secondIndex = System.Convert.ToUInt32(binaryString.Substring(digit / 2, digit / 2), 2);

            // The code is the two sign letters followed by one character per offset, in the order
            // of the steps.
            code = new SiemensOffset().SiemensLetters.Substring((int)firstIndex, 1)
              + new SiemensOffset().SiemensLetters.Substring((int)secondIndex, 1)
              + code;

            if (code.Length == 7)
                code += "";

            return code;
        }

        /// <summary>
        /// Get the offsets based on the given code
        /// </summary>
        /// <param name="code">coding code</param>
        /// <returns>list of siemens offset</returns>
        public List<SiemensOffset> GetOffsetsFromCode(string code)
        {
            List<SiemensOffset> offsets = new List<SiemensOffset>();
            int multiplier = 0;

            // Get all the coding steps
            IEnumerable<CrTestPlanStepSiemensCoding> codingSteps = _injector.Testplan.Steps.OfType<CrTestPlanStepSiemensCoding>().Where(s => s.IsCodingStep);

            foreach (var step in codingSteps)
            {
                // The offsets come back in the order of the coding steps. Step i reads the
                // character at i+2, which skips the two leading sign letters. A code shorter than
                // the number of steps plus 2 throws.
                offsets.Add(new SiemensOffset()
                {
                    ClassWidth = step.CodingClassWidth,
                    OffsetLetter = code[multiplier+2]
                });
                multiplier++;
            }
            return offsets;
        }
        #endregion
    }
}
