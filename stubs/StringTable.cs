using System.Globalization;

// Stand-in for the obfuscator's hidden string table. The strings behind StringTable are not in the
// repository and are not recovered: each call returns the index it is given, as its decimal text,
// except for the few entries below, chosen (not recovered) where an API restricts the value.
internal static class StringTable
{
    internal static string Get(int index) => index switch
    {
        // ValderiaMeasureContext.FormatCode: a string.Format composite format for one code byte.
        23540 => "{0:X2}",
        _ => index.ToString(CultureInfo.InvariantCulture),
    };

    internal static string GetString(int index) => index.ToString(CultureInfo.InvariantCulture);

    internal static string rnf(int index) => index switch
    {
        // ValderiaCodeEncoder.FormatCode: a string.Format composite format for one code byte.
        21292 => "{0:X2}",
        _ => index.ToString(CultureInfo.InvariantCulture),
    };
}
