namespace Cascade.Model.Coding
{
    public static class MathUtilities
    {
        /// <summary>
        /// The one of the two values that lies farther from zero.
        /// </summary>
        public static double GetMaxAbs(double a, double b) => System.Math.Abs(a) >= System.Math.Abs(b) ? a : b;
    }
}
