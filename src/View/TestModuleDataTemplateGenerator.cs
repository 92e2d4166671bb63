/*
 * Builds a data template whose visual tree creates the given user control, making it on the first
 * request and returning that same instance afterwards.
 */
namespace Cascade.View
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Xaml;

    public class TestModuleDataTemplateGenerator<TUserControl>
        where TUserControl : UserControl
    {
        /// <summary>
        /// Being static in a generic class, each control type gets its own cached template.
        /// </summary>
        private static DataTemplate _dataTemplate;

        public static DataTemplate GetDataTemplate()
        {
            if (_dataTemplate == null)
            {
                _dataTemplate = new DataTemplate();
                _dataTemplate.VisualTree = new FrameworkElementFactory(typeof(TUserControl));
            }

            return _dataTemplate;
        }
    }
}
