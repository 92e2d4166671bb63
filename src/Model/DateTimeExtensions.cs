namespace Cascade.Model
{
    /// <summary>
    /// How dates and times are written to the program's SQLite files.
    /// </summary>
    public static class DateTimeExtensions
    {
        public const string DatabaseDateTimeFormatString = "yyyy-MM-dd HH:mm:ss.FFFFFFF";
    }
}
