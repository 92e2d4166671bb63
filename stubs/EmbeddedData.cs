// Stand-in for the obfuscator's hidden constant table. The table behind EmbeddedData is not in the
// repository and is not recovered: each call returns the index it is given, except for the few
// entries below, chosen (not recovered) where an API restricts the value or the link's reply
// time rules the index out.
internal static class EmbeddedData
{
    internal static int GetInt(int index) => index switch
    {
        // 4 => 2: the radix of the C3i code fields (CalibrationData: ComputeScaledValues,
        // EncodeToText, DecodeText, ValidateMeasurements), which Convert allows as 2, 8, 10 or 16;
        // 2 is the only one the other users take too. It also changes: AesSetup.CreateCipher's
        // cipher mode (CipherMode.ECB; 8, 10 and 16 are no mode), ReportPrintingVisibility's
        // hidden state (Visibility.Collapsed), the width of each ValderiaCodeEncoder field (two
        // hex digits, as its format writes them), the channel CalibrationData.BuildResultMessage
        // corrects, C3iOffsets' response entry, BridelixCoding's second FamMethod200 mode (as
        // CurveAnalyzer's 2), the half BIP window and the resolution's decimals of
        // PulseGraphDialogViewModel, and App.EncodeText/DecodeText's factor.
        4 => 2,
        9 => 3,     // AesSetup.CreateCipher: PaddingMode.Zeros (device replies are NUL-padded)
        16 => 250,  // FlowMeter.DoPoll: the flow meter's reply time in ms; the serial link here
                    // (System.IO.Ports over a pseudo-terminal) delivers a reply in 10-20 ms
        // 17 => 16: the radix of ValderiaCodeEncoder.ParseCode and BoschCodeBuilder.ParseField
        // (hex digits, as the codes are written). It also changes: the C2i code length of the CR
        // module's Bridelix code entry (BridelixContext writes two hex digits a value, so an odd
        // length never reads back), the pmax O4 entry of C3iOffsets and the limit that
        // PressureTargetCurve reads (an index no other entry takes), one of CalibrationData's
        // value offsets, and ValderiaCodeEncoder.ChooseCodeType's first year.
        17 => 16,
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
