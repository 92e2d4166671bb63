/*
 * Converts between a text code and a MeasurementBuffer holding a status byte and signed step
 * values. ParseCode reads two-character hex pairs after the leading status pair. FormatCode writes
 * the status and each clamped step through a StringTable format string, pads to a width chosen by
 * CodeType, and ends with a running XOR of status and steps. FormatCode can change the inherited
 * CodeType, so that choice carries over to later calls.
 */
using System;
using Cascade.Model.Coding.Valderia;

internal sealed class ValderiaMeasureContext : ValderiaCodeEncoder
{
    /// <summary>
    /// Identification of the injector the code is built for.
    /// </summary>
    public string ProductionInjectorID;

    /// <summary>
    /// Split a code into its status and measured step values.
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public override MeasurementBuffer ParseCode(string code)
    {
        MeasurementBuffer result = new MeasurementBuffer();
        result.Status = Convert.ToByte(code.Substring(0, 2), 16);

        // The loop stops before the final pair, so it is never added to Values; "0A0B0CFF" gives
        // status 0x0A and values 0x0B, 0x0C.
        for (int offset = 2; offset < code.Length - 2; offset += 2)
        {
            // A pair that fails to convert is logged and skipped, so Values can hold fewer entries
            // than there are pairs.
            try
            {
                string word = code.Substring(offset, 2);
                sbyte stepCode = Convert.ToSByte(word, 16);
                result.Values.Add(stepCode);
            }
            catch (Exception e)
            {
                ErrorLogger.Log(e.ToString());
            }
        }

        return result;
    }

    /// <summary>
    /// Build the code from status and measured values.
    /// </summary>
    /// <param name="code"></param>
    /// <param name="normalize"></param>
    /// <returns></returns>
    public override string FormatCode(MeasurementBuffer code, bool normalize)
    {
        string length = "";
        byte status = Convert.ToByte(code.Status);

        if (CodeType == ValderiaCodeType.Unknown || (CodeType == ValderiaCodeType.VALDERIA_TYPE5_26 && status == 0))
            status = (byte)EmbeddedData.GetInt(183);

        length += string.Format(StringTable.Get(23540), status);

        // Starts from the status and XORs in each step, giving the trailing check byte; status
        // 0x10 with steps 1 and 2 gives 0x13.
        byte retBtye = status;

        // Reverses the caller's list in place, so the passed buffer stays reversed after the call.
        if (normalize)
            code.Values.Reverse();

        foreach (double t in code.Values)
        {
            double value = t;
            if (value > EmbeddedData.GetDouble(111))
                value = EmbeddedData.GetDouble(111);
            if (value < EmbeddedData.GetDouble(112))
                value = EmbeddedData.GetDouble(112);

            // Convert.ToSByte rounds the clamped double to the nearest integer.
            sbyte step = Convert.ToSByte(value);
            retBtye ^= (byte)step;
            length += string.Format(StringTable.Get(23540), step);
        }

        int dataLength = code.Values.Count;

        if (CodeType == ValderiaCodeType.Unknown)
        {
            if (dataLength <= EmbeddedData.GetInt(13))
                CodeType = ValderiaCodeType.VALDERIA_TYPE4_16;
            else if (dataLength <= EmbeddedData.GetInt(32))
                CodeType = ValderiaCodeType.VALDERIA_TYPE0_30;
        }

        // A non-null OldCode overrides the count-based type with the type FindMtlTestForm reports
        // for its length.
        if (OldCode != null)
        {
            var savedType = FindMtlTestForm(OldCode.Length);
            if (savedType != CodeType)
                CodeType = savedType;
        }

        // Blank Type
        if (CodeType == ValderiaCodeType.Unknown && dataLength == 12)
            CodeType = ValderiaCodeType.VALDERIA_TYPE5_26;

        char padding = (char)EmbeddedData.GetInt(173);

        switch (CodeType)
        {
            case ValderiaCodeType.VALDERIA_TYPE4_16:
                // Pads to a fixed width per type; Type4_16 with 4 values adds 12 - 8 = 4 padding
                // characters.
                length += new string(padding, 12 - dataLength * 2);
                break;
            case ValderiaCodeType.VALDERIA_TYPE0_30:
                length += new string(padding, 26 - dataLength * 2);
                break;
            case ValderiaCodeType.VALDERIA_TYPE1_24:
            case ValderiaCodeType.VALDERIA_TYPE2_24:
                length += new string(padding, 20 - dataLength * 2);
                break;
            case ValderiaCodeType.VALDERIA_TYPE3_22:
                length += new string(padding, 20 - dataLength * 2);
                // Drops the first two characters of the built text, which begins with the
                // formatted status.
                length = length.Remove(0, 2);
                break;
            case ValderiaCodeType.VALDERIA_TYPE5_26:
                length += new string(padding, 24 - dataLength * 2);
                length = length.Remove(0, 2);
                break;
        }

        // The check byte goes last, which ParseCode's loop leaves unread.
        length += string.Format(StringTable.Get(23540), retBtye);

        return length;
    }
}
