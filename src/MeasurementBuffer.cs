/*
 * Carries one status byte plus a list of doubles that starts empty.
 */
using System.Collections.Generic;

internal sealed class MeasurementBuffer
{
    public byte Status;

    public List<double> Values;

    public MeasurementBuffer()
    {
        Values = new List<double>();
    }
}
