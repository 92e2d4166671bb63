using Cascade.Model.Testplans;
using System.Collections.ObjectModel;

namespace Cascade.ViewModel
{
    public partial class FactoryTestPlanSelectionDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Allows the setting of the short plan setting for Bridelix.
        /// </summary>
        public bool EnabledShortPlan
        {
            get => isSearching;
            set
            {

                isSearching = value;
                this.RaisePropertyChanged(nameof(EnabledShortPlan));
            }
        }

        /// <summary>
        /// Indicates whether the button allowing to select an injector "Code with user target" is 
        /// enabled.
        /// </summary>
        public bool CodeWithUserTargetButtonEnabled
        {
            get => codeWithUserTargetButtonEnabled;
            private set { codeWithUserTargetButtonEnabled = value; RaisePropertyChanged(nameof(CodeWithUserTargetButtonEnabled)); }
        }

        /// <summary>
        /// Indicates whether the button allowing to select an injector "Code with factory target" is
        /// enabled.
        /// </summary>
        public bool CodeWithFactoryTargetButtonEnabled
        {
            get => codeWithFactoryTargetButtonEnabled;
            private set { codeWithFactoryTargetButtonEnabled = value; RaisePropertyChanged(nameof(CodeWithFactoryTargetButtonEnabled)); }
        }

        /// <summary>
        /// In the case the current protocol is Bridelix, indicates on whether or not a custom user target may 
        /// be built or not.
        /// </summary>
        public bool MakeUserTargetButtonEnabled
        {
            get => isFiltering;
            private set { isFiltering = value; RaisePropertyChanged(nameof(MakeUserTargetButtonEnabled)); }
        }

        /// <summary>
        /// Retrieves the CRInjector current selection of the user inside the uppermost list
        /// of injectors (the ones available with the checkbox option).
        /// </summary>
        public CrInjector SelectedInjector { 
            get { return selectedInjector; } 
            set
            {
                // The reference comparison skips the event, the reset and the notification when
                // the same injector, or null again, is assigned.
                if (value != selectedInjector)
                {
                    selectedInjector = value;

                    // A new injector disables every coding option until they are enabled again.
                    // Each flag raises its own change notification.
                    EnabledShortPlan = false;
                    CodeWithUserTargetButtonEnabled = false;
                    CodeWithFactoryTargetButtonEnabled = false;
                    MakeUserTargetButtonEnabled = false;

                    // Handlers run after the four flags above are cleared, so any flag a handler
                    // sets here is kept. The event arguments are null, so handlers
                    // must not read them.
                    injectorChanged?.Invoke(this, null);

                    // This is raised last, so bindings read the injector and the cleared flags
                    // together.
                    RaisePropertyChanged("SelectedInjector");
                }
                
            }
        }

        /// <summary>
        /// The Bridelix test plans available in the factory.
        /// </summary>
        public ObservableCollection<CrTestPlanBridelix> FactoryTestplansBridelix
        {
            get => _FactoryTestplansBridelix;
            set
            {
                // This replaces the whole collection and notifies even when the same instance or
                // null is assigned.
                _FactoryTestplansBridelix = value;
                RaisePropertyChanged(nameof(FactoryTestplansBridelix));
            }
        }

        /// <summary>
        /// The injectors available in the factory.
        /// </summary>
        public InjectorListingObject FactoryInjectors
        {
            get => _FactoryInjectors;
            set
            {
                _FactoryInjectors = value;
                RaisePropertyChanged(nameof(FactoryInjectors));
            }
        }

        /// <summary>
        /// The Bridelix injectors available in the factory.
        /// </summary>
        public ObservableCollection<CrInjectorBridelix> BridelixFactoryInjectors
        {
            get => _BridelixFactoryInjectors;
            set
            {
                _BridelixFactoryInjectors = value;
                RaisePropertyChanged(nameof(BridelixFactoryInjectors));
            }
        }

    }
}
