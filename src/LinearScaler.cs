/// <summary>
/// Maps an integer linearly from start..end onto the output range and caps it at maximum; for
/// example, start 10, end 20 and maximum 100 give factor 10, so 25 scales to 150 and is capped at
/// 100.
/// </summary>
internal sealed class LinearScaler
{
    private int inputStart;
    private int inputEnd;
    private double outputMaximum;

    public LinearScaler(int start, int end, double maximum)
    {
        inputStart = start;
        inputEnd = end;
        outputMaximum = maximum;
    }

    public double Scale(int value)
    {
        double factor = outputMaximum / (inputEnd - inputStart);
        double scaled = (value - inputStart) * factor;
        // The negated test also sends NaN to the lower bound, as when start equals end.
        if (!(scaled > EmbeddedData.GetDouble(0)))
        {
            return EmbeddedData.GetDouble(0);
        }
        return scaled <= outputMaximum ? scaled : outputMaximum;
    }
}
