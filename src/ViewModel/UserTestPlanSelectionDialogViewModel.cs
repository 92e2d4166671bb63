using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Cascade.Model.Testplans;
using Cascade.Model;
using Cascade.ViewModel.Commands;

namespace Cascade.ViewModel
{
    public partial class UserTestPlanSelectionDialogViewModel : DialogViewModel
    {
        public CrManufacturer UserData;

        private IList<CrManufacturer> visibleManufacturers;

        public string _searchString;
        public string searchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                OnPropertyChanged(nameof(searchString));
                // The reload is started but not awaited. Each keystroke starts its own load, and
                // only the last load started sets the grid.
                LoadInjectorsAsync();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UserTestPlanSelectionDialogViewModel(IList<CrManufacturer> visible_manufacturers)
        {
            this.visibleManufacturers = visible_manufacturers;
            Title = "User Test Plans";

            //construct Datagrid
            UserInjectors = new ObservableCollection<TestPlanDataGridItemViewModel>();
            // Bosch user data is the default until a plan is chosen or loaded.
            UserData = new CrManufacturerUserBosch();

            DisplayAllCommand = new RelayCommand(DisplayAllCommand_Executed);
            OpenTestPlanEditorCommand = new RelayCommand(ExecuteOpenTestPlanEditorCommand);
            EditSelectedTestPlanCommand = new RelayCommand(ExecuteEditSelectedTestPlanCommand);
            EditTestPlanFileCommand = new RelayCommand(ExecuteEditTestPlanFileCommand);
            OpenSelectedTestPlanCommand = new RelayCommand(ExecuteOpenSelectedTestPlanCommand);
            OpenTestPlanFileCommand = new RelayCommand(ExecuteOpenTestPlanFileAction);
            CloseCommand = new RelayCommand(CloseCommand_Executed);
        }


        #region Commands

        #region DisplayAllCommand

        public ICommand DisplayAllCommand { get; private set; }

        #endregion


        #region OpenTestPlanEditorCommand

        public ICommand OpenTestPlanEditorCommand { get; private set; }

        private async void ExecuteOpenTestPlanEditorCommand(object parameter)
        {
            var dialog = new TestPlanEditViewModel(EditorManufacturer());
            // The grid is reloaded when the editor closes, so new or changed plans appear.
            dialog.Closed += OnTestPlanEditorClosed;

            await dialog.FetchPulseProfiles();

            ShowDialog(dialog);
        }

        /// <summary>
        /// The UIS and Petrol tabs' editors list their own user profiles and make their own user
        /// plans (UIS first, as the grid's list); the others take the common rail user maker.
        /// </summary>
        private CrManufacturer EditorManufacturer()
        {
            if (visibleManufacturers.OfType<CrManufacturerUserUIS>().Any()) return new CrManufacturerUserUIS();
            return visibleManufacturers.OfType<PrManufacturerUser>().Any() ? new PrManufacturerUser() : null;
        }

        #endregion


        #region OpenSelectedTestPlanCommand

        public ICommand OpenSelectedTestPlanCommand { get; private set; }

        private void ExecuteOpenSelectedTestPlanCommand(object a)
        {
            if (SelectedInjector == null) return;

            // The chosen plan is written into UserData, which the caller reads after the dialog
            // closes. A Valderia user object left by editing a Valderia plan takes only a Valderia
            // plan; any other plan gets the default Bosch user data again.
            if (UserData is CrManufacturerUserValderia && !(SelectedInjector.Injector is CrInjectorValderia))
                UserData = new CrManufacturerUserBosch();
            UserData.SetInjector(SelectedInjector.Injector);
            Close();
        }

        #endregion

        #region EditSelectedTestPlanCommand

        public ICommand EditSelectedTestPlanCommand { get; private set; }

        private async void ExecuteEditSelectedTestPlanCommand(object a)
        {
            if (SelectedInjector == null) return;

            var tp = new TestPlanEditViewModel(EditorManufacturer());
            tp.Closed += OnTestPlanEditorClosed;

            await tp.FetchPulseProfiles();

            // A Valderia plan swaps UserData for a Valderia instance. Any other plan gets a fresh
            // instance of the default Bosch user data, which receives the injector.
            if (SelectedInjector.Injector is CrInjectorValderia)
                UserData = new CrManufacturerUserValderia();
            else
                UserData = new CrManufacturerUserBosch();
            UserData.SetInjector(SelectedInjector.Injector);

            // The editor gets the selected plan's file path, so the edit is tied to that file.
            tp.ShowTestPlan(UserData, SelectedInjector.SourceFilePath);
            ShowDialog(tp);
        }

        #endregion


        #region EditTestPlanFileCommand

        public RelayCommand EditTestPlanFileCommand { get; private set; }

        private async void ExecuteEditTestPlanFileCommand(object a)
        {
            var tuple = Common.OpenTestPlan(new DialogHandler(this), FileIOProvider, CrInjector.GetCrJsonUserFolder());
            // A null tuple means no plan was loaded, and nothing else happens.
            if (tuple == null) return;

            var dialog = new TestPlanEditViewModel(EditorManufacturer());
            // No Closed handler is attached here, so the grid is not reloaded after editing a plan
            // taken from a file.
            await dialog.FetchPulseProfiles();

            // The "as" cast passes null when the loaded object is not a CrManufacturer.
            dialog.ShowTestPlan(tuple.Item1 as CrManufacturer, tuple.Item2);
            ShowDialog(dialog);
        }

        #endregion

        #region OpenTestPlanFileCommand

        public RelayCommand OpenTestPlanFileCommand { get; private set; }

        private async void ExecuteOpenTestPlanFileAction(object a)
        {
            var tuple = Common.OpenTestPlan(new DialogHandler(this), FileIOProvider, CrInjector.GetCrJsonUserFolder());
            if (tuple == null) return;

            // UserData becomes null when the loaded object is not a CrManufacturer. The dialog
            // still closes with that value.
            UserData = tuple.Item1 as CrManufacturer;
            if (UserData is CrManufacturerBridelix)
            {
                var bridelix = UserData as CrManufacturerBridelix;
                // The Bridelix codes are imported before Close, so they are in place when the caller
                // reads UserData.
                await TestPlanManager.ImportBridelixCodesAsync(new DialogHandler(this), bridelix.Injector as CrInjectorBridelix);
            }
            Close();
        }

        #endregion


        #region CloseCommand

        public ICommand CloseCommand { get; private set; }

        #endregion

        #endregion


        #region Properties

        #region OriginalManufacturers

        /// <summary>
        /// Property bound to Combobox for Manufacturer selection
        /// </summary>
        public List<CrManufacturer> OriginalManufacturers { get; set; }

        #endregion


        #region SelectedOriginalManufacturer

        private CrManufacturer selectedOriginalManufacturer;
        public CrManufacturer SelectedOriginalManufacturer
        {
            get { return selectedOriginalManufacturer; }
            set
            {
                selectedOriginalManufacturer = value;
                OnPropertyChanged(nameof(SelectedOriginalManufacturer));
                // Like the search string, this starts an unawaited reload; overlapping loads can
                // finish in any order, and only the last one started sets the grid.
                LoadInjectorsAsync();
            }
        }

        #endregion


        #region UserInjectors 

        /// <summary>
        /// Property bound to DataGrid for user presentation
        /// </summary>
        private ObservableCollection<TestPlanDataGridItemViewModel> userInjectors;
        public ObservableCollection<TestPlanDataGridItemViewModel> UserInjectors
        {
            get { return userInjectors; }
            set
            {
                userInjectors = value;
                OnPropertyChanged(nameof(UserInjectors));
            }
        }
        #endregion


        #region SelectedInjector

        private TestPlanDataGridItemViewModel selectedInjector;
        public TestPlanDataGridItemViewModel SelectedInjector
        {
            get { return selectedInjector; }
            set
            {
                selectedInjector = value;
                OnPropertyChanged(nameof(SelectedInjector));
            }
        }
        #endregion


        #region Result

        private object resultInjector = null;
        public object ResultInjector { get { return resultInjector; } }
        #endregion


        #endregion

        #region Command Handlers

        #region CloseCommand_Executed
        private void CloseCommand_Executed(object o)
        {
            // Closing through this command leaves UserData null, unlike a selection or a file
            // load.
            UserData = null;
            Close();
        }

        #endregion

        #region DisplayAllCommand_Executed
        void DisplayAllCommand_Executed(object obj)
        {
            searchString = null;
        }
        #endregion


        #endregion


        private int loadVersion;

        /// <summary>
        /// Filter user database on manufacturer of active selection and display in DataGrid
        /// </summary>
        private async Task LoadInjectorsAsync()
        {
            int version = ++loadVersion;
            // When both UIS and PR manufacturers are visible, UIS takes precedence when the user
            // data type is chosen below.
            bool isUIS = visibleManufacturers.OfType<CrManufacturerUserUIS>().Count() > 0;
            bool isPR = visibleManufacturers.OfType<PrManufacturerUser>().Count() > 0;

            // The manufacturer list is built only on the first load and reused afterwards: the
            // makes the module shows (none for the common rail module).
            if (OriginalManufacturers == null) { //not set
                OriginalManufacturers = new List<CrManufacturer>(visibleManufacturers);
            }

            //construct Datagrid
            var injectorItems = new ObservableCollection<TestPlanDataGridItemViewModel>();

            CrManufacturerUser userdata;
            if (isUIS)
                userdata = new CrManufacturerUserUIS();
            else if (isPR) userdata = new PrManufacturerUser(); else userdata = new CrManufacturerUserBosch();

            // The user data object only chooses which stored plans are fetched, and it is created
            // fresh for every load.
            var injectors = await userdata.GetInjectorsList();
            // A null search string means no filter; DisplayAllCommand sets it to null. An empty
            // string is not null, so it still goes through the filter.
            if (searchString != null) //filter
            {
                try
                {
                    // If the filter throws, the warning is logged and the unfiltered list is kept.
                    injectors = injectors.Where(match).ToList();
                }
                catch (Exception err) { ErrorLogger.Log("Error in filter expression. " + err.Message); }
            }
            foreach (CrInjector injector in injectors)
            {
                TestPlanDataGridItemViewModel item;
                item = new TestPlanDataGridItemViewModel();

                // An injector whose plan fails to load is left out of the grid without any
                // message.
                try
                {
                    await injector.Testplan.LoadStepsAsync();
                }
                catch (Exception)
                {
                    continue;
                }

                item.Injector = injector;
                item.TestPlan = injector.Testplan;
                item.InjectorIdentifier = injector.Name;
                item.SourceFilePath = injector.FileName;

                // With no manufacturer selected, every loaded injector is shown; otherwise the
                // plans of that make (the make a factory plan was copied from).
                if (this.SelectedOriginalManufacturer == null || injector.Testplan.TestPlanManufacturer == this.SelectedOriginalManufacturer.Name)
                {
                    injectorItems.Add(item);
                }
            }
            // The whole collection is replaced rather than changed in place, so the grid sees a
            // single property change.
            if (version == loadVersion)
                UserInjectors = injectorItems;
        }


        /// <summary>
        /// A plan matches when its injector's name, serial or part number holds the search text.
        /// </summary>
        private bool match(ICrInjector item)
        {
            CrInjector injector = item as CrInjector;
            return injector != null && (injector.Name + " " + injector.SerialNumber + " " + injector.PartNumber).IndexOf(searchString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private async void OnTestPlanEditorClosed(object sender, EventArgs e)
        {
            await LoadInjectorsAsync();
        }


        /// <summary>
        /// The view is refreshed before the first load of the list, which happens only once the
        /// file provider is set.
        /// </summary>
        protected async override void OnFileIOProviderSet()
        {
            OnPropertyChanged(string.Empty);
            await LoadInjectorsAsync();
        }

    }
}
