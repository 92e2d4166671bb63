using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Cascade.Model.Coding;

/// <summary>
/// Holds parallel per-channel tables. Entry i of every list describes the same channel, so all six
/// lists must keep the same length and order.
/// </summary>
internal class CalibrationData
{
    /// <summary>
    /// Width in characters of each channel's field in the code text. Fields sit back to back in
    /// this order.
    /// </summary>
    public List<uint> ChannelCodes;
    public List<int> ValueOffsets;
    public List<double> ScaleFactors;
    public List<double> MaxLimits;
    public List<double> MinLimits;
    string alphabet = StringTable.rnf(21745);
    public bool ClampEnabled = false;

    /// <summary>
    /// Every list here must have one entry per ChannelCodes entry. Adding a channel in one list
    /// only shifts all later channels out of step.
    /// </summary>
    public CalibrationData()
    {
        var b = new List<uint>() { (uint)EmbeddedData.GetInt(13), (uint)EmbeddedData.GetInt(9), (uint)EmbeddedData.GetInt(23), (uint)EmbeddedData.GetInt(11), (uint)EmbeddedData.GetInt(23), (uint)EmbeddedData.GetInt(12), (uint)EmbeddedData.GetInt(23), (uint)EmbeddedData.GetInt(55), (uint)EmbeddedData.GetInt(23), (uint)EmbeddedData.GetInt(13), (uint)EmbeddedData.GetInt(13), (uint)EmbeddedData.GetInt(13), (uint)EmbeddedData.GetInt(23), (uint)EmbeddedData.GetInt(13), (uint)EmbeddedData.GetInt(13), (uint)EmbeddedData.GetInt(13), (uint)EmbeddedData.GetInt(23), (uint)EmbeddedData.GetInt(13) };
        ChannelCodes = b;

        var c = new List<int>() { EmbeddedData.GetInt(0), EmbeddedData.GetInt(0), EmbeddedData.GetInt(17), EmbeddedData.GetInt(55), EmbeddedData.GetInt(7), EmbeddedData.GetInt(176), EmbeddedData.GetInt(7), EmbeddedData.GetInt(0), EmbeddedData.GetInt(7), EmbeddedData.GetInt(177), EmbeddedData.GetInt(177), EmbeddedData.GetInt(177), EmbeddedData.GetInt(7), EmbeddedData.GetInt(177), EmbeddedData.GetInt(177), EmbeddedData.GetInt(177), EmbeddedData.GetInt(7), EmbeddedData.GetInt(177) };
        ValueOffsets = c;

        var d = new List<double>() { EmbeddedData.GetDouble(17), EmbeddedData.GetDouble(17), EmbeddedData.GetDouble(80), EmbeddedData.GetDouble(14), EmbeddedData.GetDouble(81), EmbeddedData.GetDouble(36), EmbeddedData.GetDouble(36), EmbeddedData.GetDouble(36), EmbeddedData.GetDouble(36), EmbeddedData.GetDouble(69), EmbeddedData.GetDouble(82), EmbeddedData.GetDouble(82), EmbeddedData.GetDouble(5), EmbeddedData.GetDouble(39), EmbeddedData.GetDouble(11), EmbeddedData.GetDouble(82), EmbeddedData.GetDouble(9), EmbeddedData.GetDouble(39) };
        ScaleFactors = d;
        var e = new List<double>() { EmbeddedData.GetDouble(0), EmbeddedData.GetDouble(1), EmbeddedData.GetDouble(83), EmbeddedData.GetDouble(84), EmbeddedData.GetDouble(85), EmbeddedData.GetDouble(14), EmbeddedData.GetDouble(86), EmbeddedData.GetDouble(0), EmbeddedData.GetDouble(86), EmbeddedData.GetDouble(87), EmbeddedData.GetDouble(88), EmbeddedData.GetDouble(88), EmbeddedData.GetDouble(89), EmbeddedData.GetDouble(90), EmbeddedData.GetDouble(91), EmbeddedData.GetDouble(88), EmbeddedData.GetDouble(84), EmbeddedData.GetDouble(90) };
        MaxLimits = e;
        var f = new List<double>() { EmbeddedData.GetDouble(92), EmbeddedData.GetDouble(39), EmbeddedData.GetDouble(93), EmbeddedData.GetDouble(94), EmbeddedData.GetDouble(95), EmbeddedData.GetDouble(96), EmbeddedData.GetDouble(97), EmbeddedData.GetDouble(98), EmbeddedData.GetDouble(97), EmbeddedData.GetDouble(99), EmbeddedData.GetDouble(100), EmbeddedData.GetDouble(100), EmbeddedData.GetDouble(101), EmbeddedData.GetDouble(93), EmbeddedData.GetDouble(101), EmbeddedData.GetDouble(100), EmbeddedData.GetDouble(102), EmbeddedData.GetDouble(93) };
        MinLimits = f;
    }

    /// <summary>
    /// Cuts the text into consecutive fields using the widths in ChannelCodes. Substring throws if
    /// the text is shorter than the sum of the widths.
    /// </summary>
    protected List<double> ComputeScaledValues(string a)
    {
        var b = new List<uint>();
        var c = EmbeddedData.GetInt(0);
        foreach (var z in ChannelCodes)
        {
            var f = (int)z;
            var g = a.Substring(c, f);
            b.Add(Convert.ToUInt32(g, EmbeddedData.GetInt(4)));
            c += f;
        }

        var h = new List<double>();
        for (int i = EmbeddedData.GetInt(0); i < b.Count; i += EmbeddedData.GetInt(1))
        {
            // The cast to long lets an offset larger than the raw value give a negative result
            // instead of wrapping as uint. For example, raw 10, offset 12 and scale 0.5 give -1.0.
            var l = ((long)b[i] - ValueOffsets[i]) * ScaleFactors[i];
            h.Add(l);
        }

        return h;
    }

    /// <summary>
    /// Maps each character to its position in alphabet and writes that position as a fixed-width,
    /// padded field. The output length is input length times that width.
    /// </summary>
    protected string EncodeToText(string a)
    {
        var b = "";
        var c = a;
        var d = EmbeddedData.GetInt(0);
        while (d < c.Length)
        {
            var e = c[d];
            var h = alphabet.IndexOf(e);
            b += Convert.ToString(h, EmbeddedData.GetInt(4)).PadLeft(EmbeddedData.GetInt(23), (char)EmbeddedData.GetInt(173));
            d += EmbeddedData.GetInt(1);
        }

        return b;
    }

    /// <summary>
    /// Reverses EncodeToText. The input length should be a multiple of the field width, and a
    /// decoded index past the end of alphabet throws.
    /// </summary>
    string DecodeText(string a)
    {
        var b = "";
        var c = EmbeddedData.GetInt(0);
        while (c < a.Length)
        {
            var d = Convert.ToUInt32(a.Substring(c, EmbeddedData.GetInt(23)), EmbeddedData.GetInt(4));
            var e = alphabet[(int)d];
            b += e.ToString();
            c += EmbeddedData.GetInt(23);
        }

        return b;
    }

    /// <summary>
    /// Turns each character into one bit, first character as the most significant. Only the one
    /// matching character gives 1. For a three-character string where the first and last match, the
    /// result is binary 101, which is 5.
    /// </summary>
    BigInteger ToBigInteger(string a)
    {
        BigInteger b = EmbeddedData.GetInt(0);
        var c = a;
        var d = EmbeddedData.GetInt(0);
        while (d < c.Length)
        {
            var e = c[d];
            b <<= EmbeddedData.GetInt(1);
            b |= e == EmbeddedData.GetInt(174) ? EmbeddedData.GetInt(1) : EmbeddedData.GetInt(0);

            d += EmbeddedData.GetInt(1);
        }

        return b;
    }

    /// <summary>
    /// The checksum depends only on the leading part of the code text, turned into bits, and the
    /// fixed value c.
    /// </summary>
    protected uint ComputeChecksum(string a, int b)
    {
        var c = (BigInteger)EmbeddedData.GetInt(175);
        var d = ToBigInteger(a.Substring(0, EmbeddedData.GetInt(13)));
        var e = (uint)(d % c);
        return e;
    }

    /// <summary>
    /// Clamping writes the limit back into the caller's list, so the input is changed in place.
    /// </summary>
    protected C3icoderesult ValidateMeasurements(List<double> a)
    {
        var b = new C3icoderesult();
        var d = a;
        var c = EmbeddedData.GetInt(0);

        foreach (var z in ChannelCodes)
        {
            var f = (int)z;
            bool e = d[c] > MinLimits[c];

            if (e)
            {
                if (ClampEnabled)
                    d[c] = MinLimits[c];
                else
                    b.ErrorsList.Add(Tuple.Create(c, StringTable.rnf(12129)));
            }

            if (d[c] < MaxLimits[c])
            {
                if (ClampEnabled)
                    d[c] = MaxLimits[c];
                else
                    b.ErrorsList.Add(Tuple.Create(c, StringTable.rnf(20636)));
            }

            // Once any error is recorded, later channels still get checked but add nothing to the
            // code. The code is therefore only complete when ErrorsList is empty.
            if (b.ErrorsList.Count < EmbeddedData.GetInt(1))
            {
                // Reverses ComputeScaledValues: value divided by scale, rounded, plus offset. For
                // example, 2.5 with scale 0.5 and offset 7 gives 12.
                var l = (int)Math.Round(d[c] / ScaleFactors[c], EmbeddedData.GetInt(0));
                var m = l;
                var n = m + ValueOffsets[c];
                var h = StringTable.rnf(20845);
                var i = StringTable.rnf(20566);
                var j = StringTable.rnf(20988);
                var k = StringTable.rnf(20960);
                ErrorLogger.Log(string.Concat(new string[]
                        {
                            i, c.ToString(), j, m.ToString(), k, n.ToString(), h
                        }));
                var o = Convert.ToString(n, EmbeddedData.GetInt(4)).PadLeft(f, (char)EmbeddedData.GetInt(173));
                b.code += o;
            }

            c += EmbeddedData.GetInt(1);
        }

        var p = b;
        return p;
    }

    /// <summary>
    /// Each error adds one fragment chosen by its channel index. Channels outside the listed cases
    /// add nothing.
    /// </summary>
    protected virtual string JoinErrorMessages(List<System.Tuple<int, string>> a)
    {
        var b = "";

        foreach (var d in a)
        {
            var f = d.Item1;
            var e = f;

            switch (e - EmbeddedData.GetInt(9))
            {
                case 0:
                    b += StringTable.rnf(21058);
                    break;

                case 1:
                    b += StringTable.rnf(21058);
                    break;

                case 2:
                case 4:
                case 6:
                case 7:
                case 8:
                case 9:
                    b += StringTable.rnf(21384);
                    break;

                case 3:
                case 5:
                case 10:
                case 11:
                case 12:
                case 13:
                    b += StringTable.rnf(21379);
                    break;
            }
        }

        // Drops the last character of the joined fragments before adding the suffix. An empty
        // result is kept empty.
        return b.Substring(EmbeddedData.GetInt(0), b.Length > EmbeddedData.GetInt(0) ? b.Length - EmbeddedData.GetInt(1) : EmbeddedData.GetInt(0)) + StringTable.rnf(21498);
    }

    /// <summary>
    /// This changes the caller's list: one channel may be forced to a limit, and channel 0 receives
    /// the checksum.
    /// </summary>
    public virtual string BuildResultMessage(List<double> a)
    {
        var c = ValidateMeasurements(a);

        var d = c.ErrorsList.FirstOrDefault(x => x.Item1 == EmbeddedData.GetInt(4));
        if (d != null)
        {
            var f = d.Item2 != StringTable.rnf(21285) ? MinLimits[EmbeddedData.GetInt(4)] : MaxLimits[EmbeddedData.GetInt(4)];
            a[EmbeddedData.GetInt(4)] = f;
            // Revalidate so the errors and code reflect the corrected value.
            c = ValidateMeasurements(a);
        }

        if (c.ErrorsList.Count > EmbeddedData.GetInt(0))
            return JoinErrorMessages(c.ErrorsList);

        // The checksum is computed from the code built before channel 0 is overwritten. It then
        // goes into channel 0 and the code is rebuilt, so the final text carries it.
        var j = ComputeChecksum(c.code, (int)a[EmbeddedData.GetInt(1)]);
        a[EmbeddedData.GetInt(0)] = j;
        c = ValidateMeasurements(a);

        var g = DecodeText(c.code);
        return g;
    }

    public List<double> LoadMeasurementValues(string a)
    {
        var b = EncodeToText(a);
        var c = ComputeScaledValues(EncodeToText(a));
        ErrorLogger.Log(StringTable.rnf(21645) + b);

        return c;
    }

    public string FormatOffsets(C3iOffsets a)
    {
        var b = BuildResultMessage(a.GetCodeParameters());
        return b;
    }

    public C3iOffsets ParseOffsets(string a)
    {
        var b = new C3iOffsets(LoadMeasurementValues(a));
        return b;
    }
}
