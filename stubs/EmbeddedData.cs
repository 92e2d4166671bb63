// Stand-in for the obfuscator's hidden constant table. The table behind EmbeddedData is not in the
// repository and is not recovered: each call returns the index it is given.
internal static class EmbeddedData
{
    internal static int GetInt(int index) => index;

    internal static double GetDouble(int index) => index;
}
