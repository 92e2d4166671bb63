using System;
using Cascade.Model;

/// <summary>
/// Static log used where no logger instance is at hand. Messages go to the program's debug log;
/// errors are written whether or not debug logging is on.
/// </summary>
public static class ErrorLogger
{
    public static void Log(string message) => DebugLogger.Logger?.DebugLog(message);
    public static void Write(string message) => Log(message);

    public static void LogError(string message)
    {
        DebugLogger.WriteToFile(new Tuple<string, string, DateTime>("error", message, DateTime.Now));
    }
}
