/// <summary>
/// Holds the bounds of a plot area
/// </summary>
internal sealed class PlotBounds
{
    /// <summary>
    /// Lower X bound
    /// </summary>
    public double MinX;

    /// <summary>
    /// Lower Y bound
    /// </summary>
    public double MinY;

    /// <summary>
    /// Upper X bound
    /// </summary>
    public double MaxX;

    /// <summary>
    /// Upper Y bound
    /// </summary>
    public double MaxY;
}
