using System;

namespace Cascade.Model
{
    public enum LogLevel
    {
        Warning,
        Error
    }

    public static class LogService
    {
        /// <summary>
        /// Errors are always written; lower levels only to the debug log.
        /// </summary>
        public static void Log(LogLevel level, string message, Exception ex)
        {
            string text = level + " " + message + (ex == null ? "" : ": " + ex);
            if (level >= LogLevel.Error)
                ErrorLogger.LogError(text);
            else
                ErrorLogger.Log(text);
        }
    }
}
