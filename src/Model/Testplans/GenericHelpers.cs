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
    }
}
