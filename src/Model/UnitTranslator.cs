using System;
using System.Globalization;

namespace Cascade.Model
{
    /// <summary>
    /// Converts device setting values. The device's step scaling is not in the tree: one step is
    /// taken as one unit of the value shown.
    /// </summary>
    public static class UnitTranslator
    {
        /// <summary>A setting held as hexadecimal step text ("2A") to its value (42).</summary>
        public static double HexStepToMicrovolts(object value)
            => long.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

        /// <summary>A value (42) to hexadecimal step text ("2A").</summary>
        public static string MicrovoltsToHexStep(double value)
            => ((long)Math.Round(value)).ToString("X", CultureInfo.InvariantCulture);
    }
}
