using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Cascade.Model.Coding;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    /// <summary>
    /// A <see cref="DialogViewModel"/> displaying a list of available factory testplans.
    /// </summary>
    public partial class FactoryTestPlanSelectionDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// A list containing one injector of each serial number of each valid testplan.
        /// </summary>
        public IList<ICrInjector> ReferenceInjectors
        {
            get { return this.injectorList; }
            set { this.EditObject(ref this.injectorList, value); }
        }

        /// <summary>
        /// Raised when the selection of the dialog changes.
        /// </summary>
        private event EventHandler SelectionChanged
        {
            add
            {
                EventHandler current = this.injectorChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    var combined = (EventHandler)Delegate.Combine(previous, value);
                    // Lock-free add: if another thread replaced the delegate between the read and
                    // the swap, CompareExchange returns the newer value and the loop retries with
                    // it, so no concurrent subscription is lost.
                    current = Interlocked.CompareExchange(ref this.injectorChanged, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = this.injectorChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    var reduced = (EventHandler)Delegate.Remove(previous, value);
                    // Same retry pattern as add; Delegate.Remove returns the list unchanged when
                    // the handler is not subscribed, so the loop still ends.
                    current = Interlocked.CompareExchange(ref this.injectorChanged, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Async void because it overrides a void hook; an exception thrown by the data provider
        /// cannot be awaited by the caller and surfaces on the UI synchronization context.
        /// </summary>
        protected override async void OnFileIOProviderSet()
        {
            // Retrieve testplans in background thread

            var injectorsFromTestplans = await Task.Run(() => this.DataProvider.GetFactoryTestplanInjectorDatasets());

            // This is the end of the async part of this method, after this the rest of this function is being executed on the UI thread!

            // Remove any previously selected injectors; the previously selected injectors might be from another testplan than the injectors that are about to be displayed.
            this.EditProperty(nameof(this.SelectedInjector), default(ICrInjector));

            // Update the reference injector serial numbers
            this.ReferenceInjectors = injectorsFromTestplans.ToArray();
            // Update the user targeted injector serial numbers as well. It may filter out some of the serial numbers the dialog may currently contain.
            this.MakeUserTarget(this);
        }

        /// <summary>
        /// Reloads the available testplans on the background thread.
        /// </summary>
        public Task ReloadFactoryTestplans()
        {
            return this.ReloadFactoryTestplans(default(string));
        }

        /// <summary>
        /// Reloads the available testplans on the background thread.
        /// </summary>
        /// <param name="sortingKey">The key passed to the sorting implementation in <see cref="IFileIOProvider.GetFactoryTestplanInjectorDatasets(string)"/>.</param>
        public async Task ReloadFactoryTestplans(string sortingKey)
        {
            // Retrieve testplans in background thread
            var injectorsFromTestplans = await Task.Run(() => this.DataProvider.GetFactoryTestplanInjectorDatasets(sortingKey));

            // This is the rest of the async part

            // Try to conserve the previously selected injector
            var lastSelection = this.SelectedInjector;
            
            // Remove any previously selected injectors; the previously selected injectors might be from another testplan than the injectors that are about to be displayed.
            this.EditProperty(nameof(this.SelectedInjector), default(ICrInjector));

            // Update the reference injector serial numbers
            this.EditProperty(nameof(this.ReferenceInjectors), injectorsFromTestplans.ToArray());
            // Update the user targeted injector serial numbers as well. It may filter out some of the serial numbers the dialog may currently contain.
            this.MakeUserTarget(this);

            // Search the last selection in the updated list
            var matchInNewList = injectorsFromTestplans.FirstOrDefault(x => x.Equals(lastSelection));

            // If this injector can still be found, adopt the corresponding testplan
            if (matchInNewList != null)
            {
                // Written through the property, so restoring the old selection raises the same
                // notifications as a user selection.
                this.EditProperty(nameof(this.SelectedInjector), matchInNewList);
            }
        }

        #region Event handlers for UI events

        /// <summary>
        /// Updates the user target injectors according to user input.
        /// </summary>
        public void MakeUserTarget(object sender)
        {
            // With no plans loaded yet, filtering starts from an empty array so every filter below
            // still runs and FilteredInjectors becomes empty rather than null.
            var files = this.ReferenceInjectors ?? new ICrInjector[0];
            // Chip and mc codes are both parsed from the same batch text; an unrecognised code
            // maps to the default value and that filter is skipped.
            var chips = InjectorTypeMapping.GetChips(InjectorTypeMapping.ParseChip(this.InjectorRelatedBatch.Text));
            var mc = InjectorTypeMapping.GetMc(InjectorTypeMapping.ParseMc(this.InjectorRelatedBatch.Text));

            // Filter for production year
            if (!string.IsNullOrWhiteSpace(this.InjectorRelatedYear.Text) && this.InjectorRelatedYear.Text.Length == 1)
            {
                // Only one digit is compared, so a typed "4" matches production years 2014, 2024
                // and so on via Year % 10. Length is checked first, but a non-digit character
                // would still make int.Parse throw.
                var year = int.Parse(this.InjectorRelatedYear.Text, NumberStyles.Integer);
                files = files.Where(x => x.Year % 10 == year).ToArray();
            }

            // Filter for production week
            if (!string.IsNullOrWhiteSpace(this.InjectorRelatedWeek.Text) && this.InjectorRelatedWeek.Text.Length == 2)
            {
                // The week filter applies only once two characters are typed, so "7" filters
                // nothing while "07" matches week 7.
                var week = int.Parse(this.InjectorRelatedWeek.Text, NumberStyles.Integer);
                files = files.Where(x => x.Week == week).ToArray();
            }
            
            // Filter for batch Bosch chip code
            if (chips != default(ChipFamily))
            {
                // HasFlag tests whether the injector's chip type is contained in the flags
                // returned for the batch code, so one code can match several chip families.
                files = files.Where(x => chips.HasFlag(x.ChipType) == true).ToArray();
            }
            
            // Filter for batch Bosch mc code
            if (mc != default(McVersion))
            {
                files = files.Where(x => mc.HasFlag(x.Mc) == true).ToArray();
            }

            // Filter for object type / lot
            if (!string.IsNullOrWhiteSpace(this.InjectorRelatedObjectType.Text))
            {
                // Lot matching is exact and case-sensitive, and surrounding spaces are not
                // trimmed.
                files = files.Where(x => x.Lot == this.InjectorRelatedObjectType.Text).ToArray();
            }

            // Update the user targeted serial numbers.
            this.FilteredInjectors = files.Cast<ICrInjector>().ToArray();
        }
        #endregion
    }
}
