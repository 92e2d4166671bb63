// Stand-in for the obfuscator's hidden constant table. The table behind EmbeddedData is not in the
// repository and is not recovered: each call returns the index it is given, except for the few
// entries below, chosen (not recovered) where an API restricts the value or the link's reply
// time rules the index out.
internal static class EmbeddedData
{
    internal static int GetInt(int index) => index switch
    {
        9 => 3,     // AesSetup.CreateCipher: PaddingMode.Zeros (device replies are NUL-padded)
        16 => 250,  // FlowMeter.DoPoll: the flow meter's reply time in ms; the serial link here
                    // (System.IO.Ports over a pseudo-terminal) delivers a reply in 10-20 ms
        144 => 128, // AesSetup.CreateCipher: AES key size in bits, and the IV's
        _ => index,
    };

    internal static double GetDouble(int index) => index switch
    {
        // ValderiaMeasureContext.FormatCode clamps each value into what Convert.ToSByte accepts
        // (upper, then lower limit); the indices alone would give a lower limit above the upper one.
        111 => sbyte.MaxValue,
        112 => sbyte.MinValue,
        // ValderiaCodeEncoder.FormatCode clamps the same way before scaling.
        113 => sbyte.MaxValue,
        114 => sbyte.MinValue,
        _ => index,
    };
}
