using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Cascade.Model.Coding.Bridelix
{
    /// <summary>
    /// The Bridelix C2i code: each value in tenths, offset into one byte, written as two hex digits.
    /// </summary>
    public class BridelixContext
    {
        public static BridelixContext Instance { get; } = new BridelixContext();

        /// <summary>
        /// When set, a value outside the codable range gives the coding error instead of a code;
        /// otherwise it is clipped to the range.
        /// </summary>
        public bool CheckingEnabled { get; set; }

        public string Encode(List<double> values)
        {
            StringBuilder code = new StringBuilder();
            foreach (double value in values)
            {
                int tenths = (int)Math.Round(value * 10);
                if (CheckingEnabled && (tenths < sbyte.MinValue || tenths > sbyte.MaxValue)) return Language.ID_226;
                code.Append((Math.Clamp(tenths, sbyte.MinValue, sbyte.MaxValue) + 128).ToString("X2"));
            }
            return code.ToString();
        }

        public List<double> Decode(string code)
        {
            return Enumerable.Range(0, code.Length / 2)
                .Select(i => (int.Parse(code.Substring(2 * i, 2), NumberStyles.HexNumber) - 128) / 10.0).ToList();
        }
    }
}
