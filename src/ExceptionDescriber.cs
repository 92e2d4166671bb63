using System;

/// <summary>
/// Text of an exception for the log: its type, message and stack.
/// </summary>
internal static class ExceptionDescriber
{
    internal static string Describe(Exception ex) => ex.ToString();
}
