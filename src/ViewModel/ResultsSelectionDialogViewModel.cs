/*
 * Backs a dialog that lists saved test results and lets the user pick one, open one from a file,
 * or cancel, leaving the outcome in UserData for the caller. The list is rebuilt by
 * loadManufacturers, which picks a result source from the kinds of manufacturer in
 * VisibleManufacturers, fetches its results, filters them by search text and by the runtime type
 * of SelectedOriginalManufacturer, and wraps each in a grid row. It runs once the file provider is
 * set and again whenever the search text or selected manufacturer changes. A version counter lets
 * only the newest run publish its rows. The open and cancel commands set UserData and then close
 * the dialog.
 */
using Cascade.ViewModel.Commands;
using Cascade.Model.Testplans;
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Cascade.ViewModel
{
    public partial class ResultsSelectionDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Result for the caller: starts as a new CrManufacturerUserBridelix, is replaced by the
        /// chosen result on open, and is null after cancel.
        /// </summary>
        public CrManufacturer UserData;

        public string _searchString;
        public string searchString
        {
            get => _searchString;
            // Each change starts a new list load without awaiting it; a null value turns off text
            // filtering.
            set
            {
                _searchString = value;
                OnPropertyChanged( nameof(searchString) );
                loadManufacturers();
            }
        }

        /// <summary>
        /// VisibleManufacturers must be non-null before any load runs, because loadManufacturers
        /// queries it for its type checks.
        /// </summary>
        public ResultsSelectionDialogViewModel(IList<CrManufacturer> visible_manufacturers)
        {
            Title = "Results";
            UserData = new CrManufacturerUserBridelix();
            UserInjectors = new ObservableCollection<TestPlanDataGridItemViewModel>();

            DisplayAllCommand = new RelayCommand(
                execute: displayAll );

            OpenSelectedTestPlanCommand = new RelayCommand(
                execute: openSelectedTestPlan );

            OpenTestPlanFileCommand = new RelayCommand(
                execute: openTestPlanFile );

            CloseCommand = new RelayCommand(
                execute: cancel );

            VisibleManufacturers = visible_manufacturers;
        }

        public ICommand DisplayAllCommand { get; private set; }
        public ICommand OpenSelectedTestPlanCommand { get; private set; }
        public RelayCommand OpenTestPlanFileCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// After the first load, raising a change with an empty property name tells WPF bindings
        /// that every property may have changed.
        /// </summary>
        protected override async void OnFileIOProviderSet()
        {
            await loadManufacturers();
            onManufacturersLoaded();
        }

        private CrManufacturer _selectedOriginalManufacturer;
        public CrManufacturer SelectedOriginalManufacturer
        {
            get => _selectedOriginalManufacturer;
            // Null shows results of every type; otherwise only results whose runtime type equals
            // this one's are kept, and each change reloads the list.
            set
            {
                _selectedOriginalManufacturer = value;
                OnPropertyChanged( nameof(SelectedOriginalManufacturer) );
                loadManufacturers();
            }
        }

        private List<CrManufacturer> _originalManufacturers;
        public List<CrManufacturer> OriginalManufacturers
        {
            get => _originalManufacturers;
            set => _originalManufacturers = value;
        }

        private IList<CrManufacturer> _visibleManufacturers;
        public IList<CrManufacturer> VisibleManufacturers
        {
            get => _visibleManufacturers;
            set => _visibleManufacturers = value;
        }

        /// <summary>
        /// Counts started loads, so a slower earlier load cannot overwrite the rows of a later one.
        /// </summary>
        private int _loadVersion;

        private async Task loadManufacturers()
        {
            int version = ++_loadVersion;
            CrManufacturerUser userdb = null;

            // The data source follows the first matching type in the visible list. UIS takes
            // precedence over Pr, and anything else falls back to Bridelix.
            bool is_uis = VisibleManufacturers.OfType<CrManufacturerUserUIS>().Count() > 0;
            bool is_pr = VisibleManufacturers.OfType<PrManufacturerUser>().Count() > 0;

            if (is_uis)
                userdb = new CrManufacturerUserUIS();
            else if (is_pr)
                userdb = new PrManufacturerUser();
            else
                userdb = new CrManufacturerUserBridelix();

            // Rows are gathered in a fresh collection and published whole, so the grid never shows
            // a half-built list.
            ObservableCollection<TestPlanDataGridItemViewModel> injectors =
                new ObservableCollection<TestPlanDataGridItemViewModel>();

            // The items come from the chosen source; VisibleManufacturers decides only which
            // source is used, not which items are shown.
            IList<ICrManufacturer> inj = await userdb.GetResultsList();

            // An empty search string keeps every item, since IndexOf with an empty string returns
            // 0.
            if (searchString != null)
                inj = inj.ToList().FindAll(matchesSearchString);

            foreach (CrManufacturer manufacturer in inj)
            {
                // Compares exact runtime types, so a subclass of the selected type is skipped too.
                if (SelectedOriginalManufacturer != null
                    && SelectedOriginalManufacturer.GetType() != manufacturer.GetType())
                    continue;

                TestPlanDataGridItemViewModel inj_model =
                    new TestPlanDataGridItemViewModel();
                // The test plan is loaded before the name, correction and descriptor are read from
                // the injector; a saved result keeps the steps it was saved with.
                if (manufacturer.Injector.Testplan.Steps == null)
                    await manufacturer.Injector.Testplan.LoadStepsAsync();

                inj_model.Item = manufacturer;
                inj_model.testplan_type_descriptor = manufacturer.Injector.Name;
                inj_model.Correction = manufacturer.Injector.Correction;
                inj_model.Injector = manufacturer.Injector;

                injectors.Add(inj_model);
            }

            // Example: loads start with versions 1 and 2; if load 1 finishes last, 1 no longer
            // equals _loadVersion and its rows are dropped.
            if (version == _loadVersion)
                UserInjectors = injectors;
        }

        private async void openTestPlanFile(object args)
        {
            Tuple<object, string> loaded = Common.OpenTestPlan(new DialogHandler(this), FileIOProvider, CrInjector.GetCrJsonResultFolder());
            // A null result leaves the dialog open and UserData unchanged.
            if (loaded == null)
                return;

            // If the loaded object is not a CrManufacturer, UserData becomes null.
            UserData = loaded.Item1 as CrManufacturer;
            // The Bridelix injector data is loaded before Close(), so the caller gets a fully
            // populated record.
            if (UserData is CrManufacturerBridelix)
            {
                CrManufacturerBridelix bridelix = UserData as CrManufacturerBridelix;
                await (bridelix.Injector as CrInjectorBridelix).LoadTargetFiles();
            }

            Close();
        }

        private void displayAll(object args)
        {
            // Going through the property setter clears the type filter and also triggers a reload.
            SelectedOriginalManufacturer = null;
        }

        private async void openSelectedTestPlan(object args)
        {
            // With no row selected the command does nothing and the dialog stays open.
            if (SelectedInjector == null)
                return;

            UserData = SelectedInjector.Item;
            // The Bridelix injector data is loaded before Close(), so the caller gets a fully
            // populated record.
            if (UserData is CrManufacturerBridelix)
                await (UserData.Injector as CrInjectorBridelix).LoadTargetFiles();

            Close();
        }

        private ObservableCollection<TestPlanDataGridItemViewModel> userInjectors;
        
        public ObservableCollection<TestPlanDataGridItemViewModel> UserInjectors
        {
            get => userInjectors;
            // Replacing the whole collection raises the change, so the grid rebinds to the new
            // rows.
            set
            {
                userInjectors = value;
                OnPropertyChanged( "UserInjectors" );
            }
        }

        private TestPlanDataGridItemViewModel selectedInjector;

        public TestPlanDataGridItemViewModel SelectedInjector
        {
            get => selectedInjector;
            set
            {
                selectedInjector = value;
                OnPropertyChanged( "SelectedInjector" );
            }
        }

        private object resultInjector;
        public object ResultInjector
        {
            get => resultInjector;
        }

        private void cancel(object args)
        {
            // Clearing UserData before closing leaves no result for the caller to read.
            UserData = null;
            Close();
        }

        private void onManufacturersLoaded() => OnPropertyChanged(string.Empty);

        /// <summary>
        /// A result matches when its injector's name, serial or part number holds the search text.
        /// </summary>
        private bool matchesSearchString(ICrManufacturer item)
        {
            CrInjector injector = (item as CrManufacturer)?.Injector;
            // Name, serial and part number are joined with spaces and searched case-insensitively;
            // e.g. "Pump", "S123" and "P9" give "Pump S123 P9", which matches "p s1" because a
            // match can span a separator. Items that are not CrManufacturer, or that have no
            // injector, never match.
            return injector != null && (injector.Name + " " + injector.SerialNumber + " " + injector.PartNumber).IndexOf(searchString, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
