/*
 * Converts between a list of named offset values and a printable code string for one code type.
 * BuildDescription writes each value as hex digits into a fixed slice of a zero-filled template
 * (BuildCodeString), adds a checksum, and then turns the hex into printable text with
 * EncodeAlphabet or EncodeBytes. FilterOffsets runs the reverse: ExtractField or ParseField turns
 * the text back into hex, and ReadOffsets parses each slice into the matching entry's
 * QuantifiedValue. The code type passed to the constructor picks the template width, some slice
 * positions and the encoding pair, so both directions must use the same type for the slices to
 * line up.
 */
using System;
using System.Collections.Generic;

using Cascade.Model.Coding.Bosch;

internal sealed class BoschCodeBuilder
{
    /// <summary>
    /// Fixed at construction. BuildCodeString, ReadOffsets, BuildDescription and FilterOffsets all
    /// branch on it, and zero makes BuildCodeString return null.
    /// </summary>
    private uint CodeType;
    private int[] codeValues;
    private byte[] codeBytes;

    /// <summary>
    /// A builder for one Bosch code layout (the injector's code type, e.g. 1 for B1).
    /// </summary>
    public BoschCodeBuilder(uint codeType)
    {
        CodeType = codeType;
    }

    /// <summary>
    /// Splits the hex string into groups of GetInt(23) digits, reads each group as a hex number and
    /// appends the character at that index of a lookup string. Trailing digits that don't fill a
    /// whole group are dropped, because only a complete group emits a character. ExtractField
    /// reverses this mapping.
    /// </summary>
    private string EncodeAlphabet(string a)
    {
        string result = "";
        string hex = "";
        int count = 0;

        for (int n1 = 0; n1 < a.Length; n1++)
        {
            char c = a[n1];
            hex = hex + c.ToString();
            count += 1;
            if (count == EmbeddedData.GetInt(23))
            {
                uint index = Convert.ToUInt32(hex, 16);
                result = result + StringTable.rnf(22695)[(int)index].ToString();
                hex = "";
                count = 0;
            }
        }

        return result;
    }
    /// <summary>
    /// Reads each pair of hex digits as a byte and rewrites it with a format string from the table.
    /// The input must have an even length, or the last Substring call runs past the end and throws.
    /// </summary>
    private string EncodeBytes(string a)
    {
        string hex = "";
        for (int n1 = 0; n1 < a.Length; n1 += 2)
        {
            byte b = Convert.ToByte(a.Substring(n1, 2), 16);
            hex = hex + b.ToString(StringTable.rnf(22631));
        }
        return hex;
    }
    /// <summary>
    /// Reverses EncodeAlphabet: each character's position in the lookup string becomes a hex number
    /// left-padded to the group width. If the width were 3, a character at position 10 would yield
    /// 00a.
    /// </summary>
    public string ExtractField(string str)
    {
        string data = "";
        for (int i = 0; i < str.Length; i++)
        {
            char tempChar = str[i];
            int index = StringTable.rnf(22947).IndexOf(tempChar);
            data += Convert.ToString(index, 16).PadLeft(EmbeddedData.GetInt(23), '0');
        }

        return data;
    }
    /// <summary>
    /// Reads each character as a single digit in base GetInt(17) and writes it as two lowercase hex
    /// digits, so a successful run returns twice as many characters as it was given. Convert.ToByte
    /// accepts only bases 2, 8, 10 and 16.
    /// </summary>
    public string ParseField(string str)
    {
        string data = "";
        for (int i = 0; i < str.Length; i++)
        {
            char tempChar = str[i];
            byte value = Convert.ToByte(tempChar.ToString(), EmbeddedData.GetInt(17));
            data += Convert.ToString(value, 16).PadLeft(2, '0');
        }
        return data;
    }
    /// <summary>
    /// Clamps value to the signed range of a field of length hex digits, from -16^(length-1) to
    /// 16^(length-1)-1, and returns exactly length digits. For length 3 the range is -256 to 255,
    /// so 300 becomes 0ff and -1 becomes fff. Non-negative values are zero-padded. Negative ones
    /// take the low digits of Convert.ToString's eight-digit two's-complement form, so length must
    /// not exceed eight.
    /// </summary>
    private string FormatSigned(int value, int length)
    {
        string hex = "";

        int minValue = (int)Math.Pow(16, length - 1) * -1;
        int maxValue = (int)Math.Pow(16, length - 1) - 1;

        if (value < minValue)
        {
            value = minValue;
        }
        if (value > maxValue)
        {
            value = maxValue;
        }

        if ((value < 0) == false)
        {
            hex = Convert.ToString((value), 16).PadLeft(length, '0');
        }

        if (value < 0)
        {
            string invert = Convert.ToString((value), 16);
            hex = invert.Substring(invert.Length - length, length);
        }
        return hex;
    }
    /// <summary>
    /// Works like FormatSigned but clamps to the range 0 to 16^length-1, so for length 2, -5
    /// becomes 00 and 300 becomes ff. ReadOffsets reads these fields back with ComputeCodeLength,
    /// which does no sign handling.
    /// </summary>
    private string FormatUnsigned(int value, int length)
    {
        string hex = "";
        int minValue = 0;
        int maxValue = (int)Math.Pow(16, length) - 1;

        if (value < minValue)
        {
            value = minValue;
        }
        if (value > maxValue)
        {
            value = maxValue;
        }


        if ((value < 0) == false)
        {

            hex = Convert.ToString((value), 16).PadLeft(length, '0');
        }

        if (value < 0)
        {
            string invert = Convert.ToString((value), 16);
            hex = invert.Substring(invert.Length - length, length);
        }
        return hex;
    }
    /// <summary>
    /// Reads a signed field written by FormatSigned. If the first character is the one whose code
    /// is GetInt(174), the string is first left-padded with that character to GetInt(128) digits.
    /// Convert.ToInt32 with base 16 reads an eight-digit string with its top bit set as a negative
    /// int, which is how padding can turn a short field back into a negative value. Any other
    /// string is parsed as it stands.
    /// </summary>
    public int ParseCodeValue(string str)
    {
        if (str[0] == EmbeddedData.GetInt(174))
        {
            return Convert.ToInt32(str.PadLeft(EmbeddedData.GetInt(128), (char)EmbeddedData.GetInt(174)), 16);
        }
        return Convert.ToInt32(str, 16);
    }
    /// <summary>
    /// A plain base-16 parse with no sign extension, so ff gives 255. It reads the fields written
    /// by FormatUnsigned and the stored checksum.
    /// </summary>
    public int ComputeCodeLength(string codeByte)
    {
        return Convert.ToInt32(codeByte, 16);
    }
    /// <summary>
    /// Sums every entry's QuantifiedValue, so each entry must have one or .Value throws. Only the
    /// low byte of the sum counts, because the cast binds before the shift: a sum of 300 becomes
    /// 44, and ch is 11. The result is the low byte masked with GetInt(7), plus ch, plus 1, masked
    /// again with GetInt(7). It depends only on the values, so BuildCodeString and ReadOffsets get
    /// the same result from the same list.
    /// </summary>
    public int ComputeChecksum(List<BoschOffsetBase> codes)
    {
        int bytes = 0;
        foreach (BoschOffsetBase code in codes)
        {
            bytes += code.QuantifiedValue.Value;
        }
        int ch = (byte)bytes >> 2;
        int output = (byte)bytes & EmbeddedData.GetInt(7);
        int avarage = (output + ch + 1);
        return (avarage & EmbeddedData.GetInt(7));
    }
    /// <summary>
    /// Produces the raw hex code: a zero-filled template whose width depends on CodeType, with each
    /// recognised entry overwriting its own slice. Each Remove/Insert pair takes out and puts back
    /// the same number of characters, because the format helpers return exactly the requested
    /// width, so the template length and the later slice positions stay fixed. Entries whose names
    /// match no branch are skipped but still count towards the checksum.
    /// </summary>
    private string BuildCodeString(List<BoschOffsetBase> codes)
    {
        if (CodeType == 0) return null;

        // Code types not listed in the switch keep a width of zero.
        int value = 0;
        switch (CodeType)
        {
            case 1:
            case 12:
                value = EmbeddedData.GetInt(30);
                break;
            case 2:
            case 3:
                value = EmbeddedData.GetInt(8);
                break;
            case 4:
            case 5:
            case 10:
            case 13:
            case 18:
                value = EmbeddedData.GetInt(69);
                break;
            case 7:
                value = EmbeddedData.GetInt(128);
                break;
            case 8:
                value = EmbeddedData.GetInt(19);
                break;
            case 9:
                value = EmbeddedData.GetInt(59);
                break;
            case 11:
                value = EmbeddedData.GetInt(62);
                break;
            case 17:
                value = EmbeddedData.GetInt(130);
                break;
        }

        string result = "";
        result = result.PadLeft(value, '0');

        // The list must contain an entry with this name, because Find returns null otherwise. Its
        // Quantization is copied to every entry, itself included, before that entry's
        // QuantifiedValue is read.
        double? quantStep = codes.Find(c => c.Name.Equals(StringTable.rnf(22790))).Quantization;
        foreach (BoschOffsetBase code in codes)
        {
            code.QuatificationStep = quantStep;
            string voltageName = code.Name;
            if (voltageName == StringTable.rnf(23042))
            {
                result = result.Remove(0, EmbeddedData.GetInt(55)).Insert(0, FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(55)));
            }
            else if (voltageName == StringTable.rnf(23473) || voltageName == StringTable.rnf(23462))
            {
                result = result.Remove(EmbeddedData.GetInt(38), EmbeddedData.GetInt(55)).Insert(EmbeddedData.GetInt(38), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(55)));
            }
            else if (voltageName == StringTable.rnf(23459) || voltageName == StringTable.rnf(23452))
            {
                result = result.Remove(EmbeddedData.GetInt(55), EmbeddedData.GetInt(23)).Insert(EmbeddedData.GetInt(55), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(23)));
            }
            else if (voltageName == StringTable.rnf(23449))
            {
                result = result.Remove(EmbeddedData.GetInt(98), EmbeddedData.GetInt(23)).Insert(EmbeddedData.GetInt(98), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(23)));
            }
            else if (voltageName == StringTable.rnf(23450))
            {
                // The start and width of this field vary with CodeType. Types that match none of
                // these tests leave the template's zeros in place.
                if (CodeType == 16 || CodeType == EmbeddedData.GetInt(32))
                    result = result.Remove(EmbeddedData.GetInt(30), EmbeddedData.GetInt(23)).Insert(EmbeddedData.GetInt(30), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(23)));
                else if (CodeType == 2 || CodeType == EmbeddedData.GetInt(23) || CodeType == EmbeddedData.GetInt(97) || CodeType == EmbeddedData.GetInt(39))
                    result = result.Remove(EmbeddedData.GetInt(30), 2).Insert(EmbeddedData.GetInt(30), FormatSigned(code.QuantifiedValue.Value, 2));
                else if (CodeType == EmbeddedData.GetInt(99))
                    result = result.Remove(EmbeddedData.GetInt(30), EmbeddedData.GetInt(13)).Insert(EmbeddedData.GetInt(30), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(13)));
                else if (CodeType == EmbeddedData.GetInt(12))
                    result = result.Remove(EmbeddedData.GetInt(24), EmbeddedData.GetInt(23)).Insert(EmbeddedData.GetInt(24), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(23)));
            }
            else if (voltageName == StringTable.rnf(23446))
            {
                result = result.Remove(EmbeddedData.GetInt(199), 2).Insert(EmbeddedData.GetInt(199), FormatSigned(code.QuantifiedValue.Value, 2));
            }
            else if (voltageName == StringTable.rnf(23442))
            {
                result = result.Remove(EmbeddedData.GetInt(200), EmbeddedData.GetInt(55)).Insert(EmbeddedData.GetInt(200), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(55)));
            }
            else if (voltageName == StringTable.rnf(23698))
            {
                result = result.Remove(EmbeddedData.GetInt(8), EmbeddedData.GetInt(32)).Insert(EmbeddedData.GetInt(8), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(32)));
            }
            else if (voltageName == StringTable.rnf(24026))
            {
                result = result.Remove(EmbeddedData.GetInt(8), EmbeddedData.GetInt(55)).Insert(EmbeddedData.GetInt(8), FormatSigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(55)));
            }
            else if (voltageName == StringTable.rnf(24022))
            {
                // This is an unsigned field: its start moves with CodeType, but its width stays
                // the same.
                if (CodeType == EmbeddedData.GetInt(22))
                    result = result.Remove(EmbeddedData.GetInt(128), EmbeddedData.GetInt(23)).Insert(EmbeddedData.GetInt(128), FormatUnsigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(23)));
                else
                    result = result.Remove(EmbeddedData.GetInt(30), EmbeddedData.GetInt(23)).Insert(EmbeddedData.GetInt(30), FormatUnsigned(code.QuantifiedValue.Value, EmbeddedData.GetInt(23)));
            }
            else if (voltageName == StringTable.rnf(24018))
            {
                if (CodeType == EmbeddedData.GetInt(12))
                    result = result.Remove(EmbeddedData.GetInt(201), 16).Insert(EmbeddedData.GetInt(201), FormatUnsigned(code.QuantifiedValue.Value, 16));
                else
                    result = result.Remove(EmbeddedData.GetInt(108), 16).Insert(EmbeddedData.GetInt(108), FormatUnsigned(code.QuantifiedValue.Value, 16));
            }
        }
        // The checksum is written last, at a position and width chosen by CodeType. It is
        // formatted with Convert.ToString and padding rather than FormatSigned, so no clamping is
        // applied.
        if (CodeType == EmbeddedData.GetInt(12))
            result = result.Remove(EmbeddedData.GetInt(177), EmbeddedData.GetInt(23)).Insert(EmbeddedData.GetInt(177), Convert.ToString(ComputeChecksum(codes), 16).PadLeft(EmbeddedData.GetInt(23), '0'));
        else
            result = result.Remove(EmbeddedData.GetInt(24), 2).Insert(EmbeddedData.GetInt(24), Convert.ToString(ComputeChecksum(codes), 16).PadLeft(2, '0'));
        // The hex code is logged before it is encoded.
        ErrorLogger.Log(result);
        return result;
    }
    /// <summary>
    /// The public entry point for encoding: it builds the hex code, then uses EncodeAlphabet for
    /// the four types in autoRen and EncodeBytes for all others. FilterOffsets tests the same four
    /// types to pick the matching decoder, so the two sets must be kept in step.
    /// </summary>
    public string BuildDescription(List<BoschOffsetBase> codes)
    {
        bool autoRen = (CodeType == EmbeddedData.GetInt(55) || CodeType == EmbeddedData.GetInt(18) || CodeType == EmbeddedData.GetInt(12) || CodeType == EmbeddedData.GetInt(22));
        string result = BuildCodeString(codes);
        if (autoRen == false)
        {
            return this.EncodeBytes(result);
        }
        else
        {
            return this.EncodeAlphabet(result);
        }
    }
    /// <summary>
    /// The decoding entry point: it turns the printable code back into hex with the decoder that
    /// matches BuildDescription's encoder for this CodeType. ReadOffsets then fills the given list
    /// from that hex.
    /// </summary>
    public List<BoschOffsetBase> FilterOffsets(string code, List<BoschOffsetBase> codes)
    {
        List<BoschOffsetBase> result = null;
        string str = "";
        if ((CodeType == EmbeddedData.GetInt(55)) || (CodeType == EmbeddedData.GetInt(12)) || (CodeType == EmbeddedData.GetInt(18)) || (CodeType == EmbeddedData.GetInt(22)))
            str = this.ExtractField(code);
        else
            str = this.ParseField(code);

        ErrorLogger.Log(str);
        result = this.ReadOffsets(str, codes);
        return result;
    }
    /// <summary>
    /// Mirrors BuildCodeString: each named entry gets its QuantifiedValue from the slice at the
    /// same start and width. Signed fields are parsed with ParseCodeValue and unsigned ones with
    /// ComputeCodeLength. Substring throws if the hex is shorter than a slice, so the input must
    /// come from a code of the same type. Entries are updated in place, and the same list is
    /// returned.
    /// </summary>
    private List<BoschOffsetBase> ReadOffsets(string code, List<BoschOffsetBase> codes)
    {
        ErrorLogger.Log("code= " + code);

        // As in BuildCodeString, an entry with this name must exist. Its step is copied to each
        // entry before that entry's value is assigned.
        double? quantStep = codes.Find(c => c.Name.Equals(StringTable.rnf(22875))).Quantization;
        foreach (BoschOffsetBase offsetValue in codes)
        {
            offsetValue.QuatificationStep = quantStep;
            string voltageName = offsetValue.Name;

            if (voltageName == StringTable.rnf(24136))
            {
                offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(0, EmbeddedData.GetInt(55)));
            }
            else if (voltageName == StringTable.rnf(24511) || voltageName == StringTable.rnf(24504))
            {
                offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(38), EmbeddedData.GetInt(55)));
            }
            else if (voltageName == StringTable.rnf(24501) || voltageName == StringTable.rnf(24502))
            {
                offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(55), EmbeddedData.GetInt(23)));
            }
            else if (voltageName == StringTable.rnf(24499))
            {
                offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(98), EmbeddedData.GetInt(23)));
            }
            else if (voltageName == StringTable.rnf(24492))
            {
                offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(8), EmbeddedData.GetInt(32)));
            }
            else if (voltageName == StringTable.rnf(24489))
            {
                // The slice chosen here matches the one BuildCodeString writes for the same
                // CodeType. Types that match none of these tests leave the entry's value
                // unchanged.
                if (CodeType == 16 || CodeType == EmbeddedData.GetInt(32))
                    offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(30), EmbeddedData.GetInt(23)));
                else if (CodeType == 2 || CodeType == EmbeddedData.GetInt(23) || CodeType == EmbeddedData.GetInt(97) || CodeType == EmbeddedData.GetInt(39))
                    offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(30), 2));
                else if (CodeType == EmbeddedData.GetInt(99))
                    offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(30), EmbeddedData.GetInt(13)));
                else if (CodeType == EmbeddedData.GetInt(12))
                    offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(24), EmbeddedData.GetInt(23)));
            }
            else if (voltageName == StringTable.rnf(24485))
            {
                offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(199), 2));
            }
            else if (voltageName == StringTable.rnf(24536))
            {
                offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(200), EmbeddedData.GetInt(55)));
            }
            else if (voltageName == StringTable.rnf(24379))
            {
                offsetValue.QuantifiedValue = ParseCodeValue(code.Substring(EmbeddedData.GetInt(8), EmbeddedData.GetInt(55)));
            }
            else if (voltageName == StringTable.rnf(24375))
            {
                if (CodeType == EmbeddedData.GetInt(22))
                    offsetValue.QuantifiedValue = ComputeCodeLength(code.Substring(EmbeddedData.GetInt(128), EmbeddedData.GetInt(23)));
                else
                    offsetValue.QuantifiedValue = ComputeCodeLength(code.Substring(EmbeddedData.GetInt(30), EmbeddedData.GetInt(23)));
            }
            else if (voltageName == StringTable.rnf(24354))
            {
                if (CodeType == EmbeddedData.GetInt(12))
                    offsetValue.QuantifiedValue = ComputeCodeLength(code.Substring(EmbeddedData.GetInt(201), 16));
                else
                    offsetValue.QuantifiedValue = ComputeCodeLength(code.Substring(EmbeddedData.GetInt(108), 16));
            }
        }

        // The checksum is recomputed from the values just read, and the stored checksum is read
        // from its slice. Both go to the log, and the list is returned either way.
        int checksum = ComputeChecksum(codes);
        int VATValue = 0;
        if (CodeType == EmbeddedData.GetInt(12))
            VATValue = ComputeCodeLength(code.Substring(EmbeddedData.GetInt(177), EmbeddedData.GetInt(23)));
        else
            VATValue = ComputeCodeLength(code.Substring(EmbeddedData.GetInt(24), 2));
        ErrorLogger.Log(StringTable.rnf(24443) + checksum.ToString() + StringTable.rnf(24429) + VATValue.ToString());
        return codes;
    }
}
