/*
 * Converts between a fixed-width text code and a MeasurementBuffer. ParseCode reads an optional
 * status field, then signed fixed-width fields, scaling each into a value and skipping trailing
 * padding. FormatCode writes the status and each clamped, scaled value, folds them into an XOR
 * check byte, pads or trims to a layout and appends that byte. CodeType is shared state:
 * FormatCode picks it from the value count or from the length of OldCode and keeps it for later
 * calls. Assigning OldCode parses it at once.
 */
using System;
using System.Linq;
using Model = Cascade.Model;

class ValderiaCodeEncoder
{
    /// <summary>
    /// FormatCode reads and rewrites this, so the layout one call picks carries into the next call.
    /// </summary>
    public Model.Coding.Valderia.ValderiaCodeType CodeType;
    string oldCode;
    /// <summary>
    /// Result of parsing the most recent non-null OldCode.
    /// </summary>
    MeasurementBuffer parsedRecord;
    /// <summary>
    /// Maps a year to a layout by testing thresholds in a fixed order; the first test that passes
    /// decides, and if none does the result keeps the value from embedded index 0.
    /// </summary>
    protected Model.Coding.Valderia.ValderiaCodeType ChooseCodeType(int year)
    {
        Model.Coding.Valderia.ValderiaCodeType type = (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(0);
        bool newValderiaCode;
        newValderiaCode = (year > EmbeddedData.GetInt(17) ? 1 : 0) == EmbeddedData.GetInt(0);
        if (newValderiaCode) return (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(11);
        if ((year > EmbeddedData.GetInt(111) ? 1 : 0) == EmbeddedData.GetInt(0)) return (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(9);
        if ((year > EmbeddedData.GetInt(24) ? 1 : 0) == EmbeddedData.GetInt(0)) return (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(1);
        if ((year > EmbeddedData.GetInt(25) ? 1 : 0) == EmbeddedData.GetInt(0)) return (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(23);
        if ((year > EmbeddedData.GetInt(30) ? 1 : 0) == EmbeddedData.GetInt(0))
        {
            type = (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(0);
        }

        return(type);
    }
    public string OldCode
    {
        get
        {
            return oldCode;
        }
        set
        {
            // A null assignment stores null but leaves parsedRecord from the last non-null code.
            bool hasValue = value != null;
            oldCode = value;
            if (hasValue)
                parsedRecord = ParseCode(value);
        }
    }
    public virtual MeasurementBuffer ParseCode(string code)
    {
        MeasurementBuffer result = new MeasurementBuffer();
        // The status field is decoded only when the code length passes this check; otherwise
        // Status keeps its default.
        bool readStatus = (code.Length == EmbeddedData.GetInt(111) ? 1 : 0) == EmbeddedData.GetInt(0);
        if (readStatus)
            result.Status = Convert.ToByte(code.Substring(EmbeddedData.GetInt(0), EmbeddedData.GetInt(4)), EmbeddedData.GetInt(17));
        // Steps one field width at a time, starting after the first field and stopping before the
        // last one, which holds the check byte written by FormatCode; a code shorter than two
        // fields yields no values.
        for (int i = EmbeddedData.GetInt(4); i < code.Length - EmbeddedData.GetInt(4); i += EmbeddedData.GetInt(4))
        {
            try
            {
                var val = code.Substring(i, EmbeddedData.GetInt(4));
                sbyte vol = Convert.ToSByte(val, EmbeddedData.GetInt(17));
                // A zero field is treated as padding and skipped when everything from it up to the
                // check field is the padding character.
                if (vol == EmbeddedData.GetInt(0))
                {
                    int rest = code.Length - EmbeddedData.GetInt(4) - i;
                    if (code.Substring(i, rest) == new string((char)EmbeddedData.GetInt(173), rest))
                        continue;
                }
                result.Values.Add(vol * EmbeddedData.GetDouble(37));
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex.ToString());
            }
        }

        return result;
    }

    public virtual string FormatCode(MeasurementBuffer record, bool new_code)
    {
        string CodeNext = "";
        double scale = EmbeddedData.GetDouble(37);
        byte status = record.Status;
        CodeNext = CodeNext + string.Format(StringTable.rnf(21292), status);
        // The check byte starts from status and each value's byte is XORed in; for example, status
        // 5 with codes 3 and -1 gives 5^3=6, then 6^255=249.
        byte generation = status;
        if (new_code)
            record.Values.Reverse();
        var enumerator = record.Values.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                double v = enumerator.Current;
                double vv = v;
                // Clamp before dividing by scale; Convert.ToSByte rounds the quotient to nearest,
                // ties to even, and throws OverflowException outside -128..127.
                if (vv > EmbeddedData.GetDouble(113)) vv = EmbeddedData.GetDouble(113);
                if (vv < EmbeddedData.GetDouble(114)) vv = EmbeddedData.GetDouble(114);
                sbyte code = Convert.ToSByte(vv / scale);
                generation ^= (byte)code;
                CodeNext = CodeNext + string.Format(StringTable.rnf(21292), code);
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        int count = record.Values.Count();
        // A layout is picked from the value count only when CodeType holds the value at embedded
        // index 0.
        if ((int)CodeType == EmbeddedData.GetInt(0))
        {
            if ((count > EmbeddedData.GetInt(13) ? 1 : 0) == EmbeddedData.GetInt(0)) CodeType = (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(11);
            else if ((count > EmbeddedData.GetInt(32) ? 1 : 0) == EmbeddedData.GetInt(0)) CodeType = (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(1);
        }
        // A stored OldCode takes precedence: its length selects the layout, so re-encoding keeps
        // the old code's form.
        if (OldCode != null)
        {
            Model.Coding.Valderia.ValderiaCodeType type_fresh = FindMtlTestForm(OldCode.Length);
            if ((type_fresh == CodeType ? 1 : 0) == EmbeddedData.GetInt(0)) CodeType = type_fresh;
        }

        // One more override: the layout at embedded index 9, combined with exactly the count at
        // index 38, is replaced by the layout at index 23.
        if (((int)CodeType != EmbeddedData.GetInt(9) ? EmbeddedData.GetInt(0) : (count == EmbeddedData.GetInt(38) ? 1 : 0)) != 0) CodeType = (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(23);
        // Each layout caps the fields by truncating the string at a fixed position; where it pads,
        // the capped count sets how many padding characters from embedded index 173 are added to
        // reach its fixed length.
        switch (CodeType)
        {
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE4_16:
                if (count > EmbeddedData.GetInt(13))
                {
                    CodeNext = CodeNext.Remove(EmbeddedData.GetInt(97));
                    count = EmbeddedData.GetInt(13);
                }

                CodeNext = CodeNext + new string((char)EmbeddedData.GetInt(173), EmbeddedData.GetInt(38) - count * EmbeddedData.GetInt(4));
                break;
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE0_30:
                if (count > EmbeddedData.GetInt(99))
                {
                    CodeNext = CodeNext.Remove(EmbeddedData.GetInt(108));
                    count = EmbeddedData.GetInt(99);
                }

                CodeNext = CodeNext + new string((char)EmbeddedData.GetInt(173), EmbeddedData.GetInt(25) - count * EmbeddedData.GetInt(4));
                break;
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE1_24:
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE2_24:
                if (count > EmbeddedData.GetInt(32))
                {
                    CodeNext = CodeNext.Remove(EmbeddedData.GetInt(111));
                    count = EmbeddedData.GetInt(32);
                }

                CodeNext = CodeNext + new string((char)EmbeddedData.GetInt(173), EmbeddedData.GetInt(20) - count * EmbeddedData.GetInt(4));
                break;
            // TYPE3_22 and TYPE5_26 remove the leading status field, and TYPE3_22 adds no padding.
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE3_22:
                if (count > EmbeddedData.GetInt(32))
                {
                    CodeNext = CodeNext.Remove(EmbeddedData.GetInt(111));
                }
                CodeNext = CodeNext.Remove(EmbeddedData.GetInt(0), EmbeddedData.GetInt(4));
                break;
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE5_26:
                CodeNext = CodeNext + new string((char)EmbeddedData.GetInt(173), EmbeddedData.GetInt(24) - count * EmbeddedData.GetInt(4));
                CodeNext = CodeNext.Remove(EmbeddedData.GetInt(0), EmbeddedData.GetInt(4));

                break;
            default:
                break;
        }
        // The check byte is appended after any padding, so it is the final field, the one
        // ParseCode's loop stops before.
        CodeNext = CodeNext + string.Format(StringTable.rnf(21292), generation);
        return CodeNext;
    }
    /// <summary>
    /// The layout whose code length (the number in its name) equals the given length; any other
    /// length keeps the current type.
    /// </summary>
    protected Model.Coding.Valderia.ValderiaCodeType FindMtlTestForm(int length)
    {
        // Enum.GetValues lists members by underlying value, so when several names share a length,
        // as TYPE1_24 and TYPE2_24 share 24, the first one listed wins.
        foreach (Model.Coding.Valderia.ValderiaCodeType type in Enum.GetValues(typeof(Model.Coding.Valderia.ValderiaCodeType)))
            if (type.ToString().EndsWith("_" + length)) return type;
        return CodeType;
    }
    public ValderiaCodeEncoder()
    {
    }
}
