/*
 * Chooses the template for a test module view model from its runtime type, using the generator's
 * cached template for the matching control; items of any other type fall back to the base
 * selector.
 */
namespace Cascade.View
{
    using Cascade.ViewModel;
    using Cascade.View.CpTester;
    using System.Windows;
    using System.Windows.Controls;

    public class TestModuleDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Checks run top to bottom and the first match wins, so an item that matches several
            // types gets the earliest one's control.
            if (item is PrModuleViewModel)
            {
                return TestModuleDataTemplateGenerator<PrModuleControl>.GetDataTemplate();
            }
            else if (item is CrUISModuleViewModel)
            {
                return TestModuleDataTemplateGenerator<CrUISModuleControl>.GetDataTemplate();
            }
            else if (item is CrModuleViewModel)
            {
                return TestModuleDataTemplateGenerator<CrModuleControl>.GetDataTemplate();
            }
            else if (item is CpModuleViewModel)
            {
                return TestModuleDataTemplateGenerator<CpModuleControl>.GetDataTemplate();
            }

            // Null also lands here, since every type test above is false for null.
            return base.SelectTemplate(item, container);
        }
    }
}
