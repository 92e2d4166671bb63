/*
 * Shared title-bar values for the test module views.
 */
namespace Cascade.View
{
    using System.Windows;
    using System.Windows.Media;

    public class UIConstants
    {
        /// <summary>
        /// Created once and returned by every read of the brush property.
        /// </summary>
        private static readonly Brush _testModuleTitleBarBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 61, 94, 135));

        public static GridLength TestModuleTitleBarHeight
        {
            get
            {
                // A new star value on each read, so the title bar takes 20 shares of the space
                // star rows divide.
                return new GridLength(20, GridUnitType.Star);
            }
        }

        public static Brush TestModuleTitleBarBrush
        {
            get
            {
                return _testModuleTitleBarBrush;
            }
        }
    }
}
