namespace Cascade.Model
{
    /// <summary>
    /// Limits the plan readers compare database values with.
    /// </summary>
    public static class Constants
    {
        /// <summary>A limit below this counts as not given.</summary>
        public const double DBL_MIN_LIMIT = 1e-6;

        public const double DBL_ZERO = 0.0;

        /// <summary>The tester's state text for its error state.</summary>
        public const string THERE_S_ERROR = "There's an error";
    }
}
