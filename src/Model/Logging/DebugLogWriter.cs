using Cascade.Model;

/// <summary>
/// Writes a message to the given debug logger; a logger not yet handed on writes nothing.
/// </summary>
public static class DebugLogWriter
{
    public static void Write(DebugLogger logger, string message) => logger?.DebugLog(message);
}
