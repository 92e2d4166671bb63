using Cascade.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Cascade.View
{
    public class ReportGraphDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // PulseGraphViewModel is tested first; both graph view model types get the simple
            // pulse graph template.
            if (item is PulseGraphViewModel)
            {
                return SimplePulseGraphStyles.GetGraphDataTemplate();
            }
            else if (item is GraphViewModel)
            {
                // Just copied and modifed the regular one, and it is fine so keep it simple
                return SimplePulseGraphStyles.GetGraphDataTemplate();
            }
            else
            {
                // Other items fall back to the default selection.
                return base.SelectTemplate(item, container);
            }
        }
    }
}
