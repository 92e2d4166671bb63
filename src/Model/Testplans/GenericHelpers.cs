using System;
using System.Globalization;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Reading typed values from database cells and text flags.
    /// </summary>
    public static class GenericHelpers
    {
        /// <summary>
        /// The cell's value as T; an empty cell (null or DBNull) gives T's default.
        /// </summary>
        public static T GetValue<T>(this object value)
        {
            if (value == null || value is DBNull) return default(T);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "1" and "true" (any case) are true; anything else is false.
        /// </summary>
        public static bool ToBool(this string value)
        {
            return value != null && (value.Trim() == "1" || value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
        }

        public static double ToDouble(this object value) => value.GetValue<double>();

        public static int ToInt(this object value) => value.GetValue<int>();

        public static string String(this object value) => value.GetValue<string>() ?? "";

        /// <summary>
        /// A column name quoted for SQL (names such as Duration that the database may reserve).
        /// </summary>
        public static string F(this string name) => "[" + name + "]";
    }
}
