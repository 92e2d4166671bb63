using System;
using System.Linq;
using Model = Cascade.Model;

/// <summary>
/// Builds and parses correction codes; CodeType persists between FormatCode calls, so a layout
/// picked for one record carries into the next.
/// </summary>
class ValderiaCodeEncoder
{
    public Model.Coding.Valderia.ValderiaCodeType CodeType;
    string oldCode;
    MeasurementBuffer parsedRecord;
    /// <summary>
    /// Returns the first type whose year threshold is not exceeded; later years fall through to the
    /// zero type.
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
        // Setting a non-null code parses it at once; null clears the text but keeps the last
        // parsed record.
        set
        {
            bool hasValue = value != null;
            oldCode = value;
            if (hasValue)
                parsedRecord = SingletonHolder48.xud(this, value);
        }
    }
    public virtual MeasurementBuffer ReadValderiaCode(string code)
    {
        MeasurementBuffer result = MeasurementRecordFactory.afyr();
        // The status field is only parsed for codes of one particular length; other lengths leave
        // Status at its default.
        bool readStatus = (StringLengthReader.rty(code) == EmbeddedData.GetInt(111) ? 1 : 0) == EmbeddedData.GetInt(0);
        if (readStatus)
            result.Status = TextDecoder.aepr(StringSlicer.zrv(code, EmbeddedData.GetInt(0), EmbeddedData.GetInt(4)), EmbeddedData.GetInt(17));
        for (int i = EmbeddedData.GetInt(4); i < StringLengthReader.rty(code) - EmbeddedData.GetInt(4); i += EmbeddedData.GetInt(4))
        {
            try
            {
                var val = StringSlicer.zrv(code, i, EmbeddedData.GetInt(4));
                sbyte vol = hja.afyt(val, EmbeddedData.GetInt(17));
                // A zero value is skipped only when the remainder of the code is all fill
                // characters, so padding does not become trailing zero values.
                if (vol == EmbeddedData.GetInt(0))
                {
                    int rest = StringLengthReader.rty(code) - EmbeddedData.GetInt(4) - i;
                    if (StringMatcher.umq(StringSlicer.zrv(code, i, rest), gyl.afdp((char)EmbeddedData.GetInt(173), rest)))
                        continue;
                }
                // Each field decodes as a signed byte times the same scale FormatCode divides by.
                DoubleListAppender.swp(result.Values, vol * EmbeddedData.GetDouble(37));
            }
            catch (Exception ex)
            {
                ErrorLogger.ruy(ExceptionDescriber.rus(ex));
            }
        }

        return result;
    }

    public virtual string FormatCode(MeasurementBuffer record, bool new_code)
    {
        string CodeNext = "";
        double scale = EmbeddedData.GetDouble(37);
        byte status = CodeByteReader.afyv(record.Status);
        CodeNext = StringJoiner.ruw(CodeNext, agu.ruu(StringTable.rnf(21292), (object)status));
        // The trailing check byte starts from the status byte and XORs in every encoded value, so
        // reordering or dropping a value changes it.
        byte generation = status;
        // For new codes the value list is transformed in place before encoding, which also changes
        // the caller's record.
        if (new_code)
            SingletonHolder55.xur(record.Values);
        var enumerator = EnumeratorSource.ubq(record.Values);
        try
        {
            while (EnumeratorMoveNext2.ubw(ref enumerator))
            {
                double v = EnumeratorCurrent3.ubs(ref enumerator);
                double vv = v;
                // Values are clamped to a fixed range before scaling so the scaled result fits in
                // a signed byte.
                if (vv > EmbeddedData.GetDouble(113)) vv = EmbeddedData.GetDouble(113);
                if (vv < EmbeddedData.GetDouble(114)) vv = EmbeddedData.GetDouble(114);
                sbyte code = ValueEncoder.afyx(vv / scale);
                generation ^= (byte)code;
                CodeNext = StringJoiner.ruw(CodeNext, agu.ruu(StringTable.rnf(21292), (object)code));
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        int count = record.Values.Count();
        // Layout is inferred from the value count only while CodeType is still the zero type; an
        // explicit type is kept.
        if ((int)CodeType == EmbeddedData.GetInt(0))
        {
            if ((count > EmbeddedData.GetInt(13) ? 1 : 0) == EmbeddedData.GetInt(0)) CodeType = (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(11);
            else if ((count > EmbeddedData.GetInt(32) ? 1 : 0) == EmbeddedData.GetInt(0)) CodeType = (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(1);
        }
        // A layout implied by the length of the current old code overrides the count-based choice.
        if (TableLookup.afyz(this) != null)
        {
            Model.Coding.Valderia.ValderiaCodeType type_fresh = hje.afzb(this, StringLengthReader.rty(TableLookup.afyz(this)));
            if ((type_fresh == CodeType ? 1 : 0) == EmbeddedData.GetInt(0)) CodeType = type_fresh;
        }

        // Switches to another layout when CodeType matches one type and the count equals one
        // specific value.
        if (((int)CodeType != EmbeddedData.GetInt(9) ? EmbeddedData.GetInt(0) : (count == EmbeddedData.GetInt(38) ? 1 : 0)) != 0) CodeType = (Model.Coding.Valderia.ValderiaCodeType)EmbeddedData.GetInt(23);
        switch (CodeType)
        {
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE4_16:
                // Extra values beyond the layout capacity are cut from the text and the count
                // capped, so padding length never goes negative.
                if (count > EmbeddedData.GetInt(13))
                {
                    CodeNext = hjr.agab(CodeNext, EmbeddedData.GetInt(97));
                    count = EmbeddedData.GetInt(13);
                }

                // Pads with a fill character so every code of this layout has the same length,
                // regardless of how many values were given.
                CodeNext = StringJoiner.ruw(CodeNext, gyl.afdp((char)EmbeddedData.GetInt(173), EmbeddedData.GetInt(38) - count * EmbeddedData.GetInt(4)));
                break;
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE0_30:
                if (count > EmbeddedData.GetInt(99))
                {
                    CodeNext = hjr.agab(CodeNext, EmbeddedData.GetInt(108));
                    count = EmbeddedData.GetInt(99);
                }

                CodeNext = StringJoiner.ruw(CodeNext, gyl.afdp((char)EmbeddedData.GetInt(173), EmbeddedData.GetInt(25) - count * EmbeddedData.GetInt(4)));
                break;
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE1_24:
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE2_24:
                if (count > EmbeddedData.GetInt(32))
                {
                    CodeNext = hjr.agab(CodeNext, EmbeddedData.GetInt(111));
                    count = EmbeddedData.GetInt(32);
                }

                CodeNext = StringJoiner.ruw(CodeNext, gyl.afdp((char)EmbeddedData.GetInt(173), EmbeddedData.GetInt(20) - count * EmbeddedData.GetInt(4)));
                break;
            // This layout trims the text but leaves count unchanged and adds no padding.
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE3_22:
                if (count > EmbeddedData.GetInt(32))
                {
                    CodeNext = hjr.agab(CodeNext, EmbeddedData.GetInt(111));
                }
                CodeNext = hjf.afzd(CodeNext, EmbeddedData.GetInt(0), EmbeddedData.GetInt(4));
                break;
            case Model.Coding.Valderia.ValderiaCodeType.VALDERIA_TYPE5_26:
                CodeNext = StringJoiner.ruw(CodeNext, gyl.afdp((char)EmbeddedData.GetInt(173), EmbeddedData.GetInt(24) - count * EmbeddedData.GetInt(4)));
                CodeNext = hjf.afzd(CodeNext, EmbeddedData.GetInt(0), EmbeddedData.GetInt(4));

                break;
            default:
                break;
        }
        // Check byte goes last; the reader stops one field short of the end so it is not read as a
        // value.
        CodeNext = StringJoiner.ruw(CodeNext, agu.ruu(StringTable.rnf(21292), (object)generation));
        return CodeNext;
    }
    public ValderiaCodeEncoder()
    {
    }
}
