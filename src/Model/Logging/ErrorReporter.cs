using System.Text;

/// <summary>
/// Collects report text piece by piece; Flush writes what was collected as one log entry.
/// </summary>
public static class ErrorReporter
{
    private static readonly StringBuilder pending = new StringBuilder();

    public static void Report(string text)
    {
        lock (pending) pending.Append(text);
    }

    public static void Flush()
    {
        string text;
        lock (pending)
        {
            text = pending.ToString();
            pending.Clear();
        }
        if (text.Length > 0) ErrorLogger.Log(text);
    }
}
