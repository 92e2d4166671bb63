/*
 * Maker-filter and navigation commands for the factory test plan dialog. Each filter command
 * narrows Codes from the full Manufacturers list with a FilterCache predicate and then clears
 * SelectedCategory. The switch command raises the handlers attached through
 * SwitchToUserTestplansEvent, passing the current Manufacturer. Other commands set the sort column
 * from a clicked header and copy a factory plan into the user plans.
 */
using System;
using System.Windows.Controls.Primitives;
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Testplans;
using Cascade.View;

namespace Cascade.ViewModel
{
   public partial class FactoryTestPlanSelectionDialogViewModel:DialogViewModel
    {
        /// <summary>
        /// Subscribers are stored in selectionChangedHandler, the same delegate that switchtoplans
        /// invokes.
        /// </summary>
        public event EventHandler SwitchToUserTestplansEvent
        {
            add { this.selectionChangedHandler += value; }
            remove { this.selectionChangedHandler -= value; }
        }

        private void FilterPetrolManufacturers(object obj)
        {
            // Each filter picks from all makers, as the other maker buttons do. The category is
            // reset afterwards.
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsPetrol);
            this.SelectedCategory = "";
        }

        private void FilterUserManufacturers(object obj)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsUser);
            this.SelectedCategory = "";
        }

        private void HandleColumnHeaderClick(object obj)
        {
            // obj must be a DataGridColumnHeader; for any other object the cast gives null and
            // reading Column throws NullReferenceException.
            this.SortColumn = (obj as DataGridColumnHeader).Column.SortMemberPath;
        }

        #pragma warning disable VSTHRD100 // Avoid async void methods

        /// <summary>
        /// SelectedInjector is passed as CrInjector, so a selection of any other type reaches the
        /// copy helper as null.
        /// </summary>
        public async void OpenAsUserTestplan(object o)
        {
            // Copies the selected injector's factory plan into the user plans. An exception from
            // this await in an async void method is not returned to the caller.
            await Cascade.Helpers.HelperClass.FactoryTpCopyAsUserTp(this.Manufacturer, this.SelectedInjector as CrInjector);
        }

        #pragma warning restore VSTHRD100 // Avoid async void methods

        public void switchtoplans(object o)
        {
            SwitchToPlansEventArgs k = new SwitchToPlansEventArgs();
            k.Manufacturer = this.Manufacturer;
            // With no subscriber attached the command returns without raising anything.
            if (this.selectionChangedHandler == null)
                return;
            this.selectionChangedHandler(this, k);
        }

        public void setbosch(object o)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsBosch);
            this.SelectedCategory = "";
        }

        public void setboschnew(object o)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsBoschNew);
            this.SelectedCategory = "";
        }

        public void setboschuis(object o)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsBoschUis);
            this.SelectedCategory = "";
        }

        public void setdelphiuis(object o)
        {
            // This command filters with FilterCache's IsBridelixUis predicate.
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsBridelixUis);
            this.SelectedCategory = "";
        }
    }
}
