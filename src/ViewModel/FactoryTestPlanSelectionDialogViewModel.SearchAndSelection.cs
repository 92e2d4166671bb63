using System;
using System.Runtime.CompilerServices;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Coding.Valderia;
using Cascade.Model.Testplans;
using Cascade.Model.Settings;
using Cascade.Model.Coding;

namespace Cascade.ViewModel
{
    public partial class FactoryTestPlanSelectionDialogViewModel : DialogViewModel
    {
        private async void CheckInjectorAsync(object sender)
        {
            if (SelectedInjector == null)
                return;

            // The injector must be loaded before the target type and limits are set, so the limits
            // are computed from it.
            await SelectedInjector.GetTestplansList();

            if (IsBridelixManufacturer)
            {
                (SelectedInjector as CrInjectorBridelix).ResetTargetType();
                (SelectedInjector as CrInjectorBridelix).SetTargetType(TargetType.TARGET_TYPE_FACTORY);
            }
            InitLimits();
        }

        private async void ApplySearch()
        {
            // With no test plan there is nothing to open, so the dialog stays open and the last
            // search is not recorded.
            if (SelectedInjector.Testplan == null)
                return;

            // A plan found by a search over every maker opens with the maker that lists it.
            if (Manufacturer == null) Manufacturer = Manufacturers.Find(m => m.TestPlans.Contains(SelectedInjector));
            // The plan opens and the search is recorded before the dialog closes, so the module's
            // closing handler finds the opened plan and the search; a plan that fails to open
            // leaves the dialog open.
            SelectedInjector.Testplan.CrInjector = null;
            await Manufacturer.OpenTestPlan(SelectedInjector);
            // This search is kept so it can be restored the next time the dialog opens.
            this.LastSearch = new LastSearchObject
            {
                Manufacturer = this.Manufacturer,
                SearchString = this.SearchString
            };
            this.FastClose();
        }

        private void OnSelectionChanged(object sender) => HandleSelectionChanged(sender, EventArgs.Empty);

        private void OnCloseRequested(object sender) => this.FastClose();
    }
}
