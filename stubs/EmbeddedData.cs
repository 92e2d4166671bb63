// Stand-in for the obfuscator's hidden constant table. The table behind EmbeddedData is not in the
// repository and is not recovered: each call returns the index it is given, except the few entries
// below, whose values are chosen from what the API that takes them accepts.
internal static class EmbeddedData
{
    internal static int GetInt(int index) => index switch
    {
        9 => 3,     // AesSetup.CreateCipher: PaddingMode.Zeros (device replies are NUL-padded)
        144 => 128, // AesSetup.CreateCipher: AES key size in bits, and the IV's
        _ => index,
    };

    internal static double GetDouble(int index) => index;
}
