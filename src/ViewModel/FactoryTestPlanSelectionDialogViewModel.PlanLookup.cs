using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    /// <summary>
    /// The search, the maker groups, the reference injector fields and the commands of the factory
    /// plan dialog that the other parts use.
    /// </summary>
    public partial class FactoryTestPlanSelectionDialogViewModel : DialogViewModel
    {
        private List<CrManufacturer> codes;
        private IList<ICrInjector> filteredInjectors;
        private CrManufacturer listedManufacturer;
        private string listedSearch;

        public ICommand FilterBoschNewManufacturersCommand { get; set; }
        public ICommand FilterBoschDci2ManufacturersCommand { get; set; }
        public ICommand Filter4PinUisManufacturersCommand { get; set; }
        public ICommand ClearSearchAndFilterCommand { get; set; }
        public ICommand FilterPetrolManufacturersCommand { get; set; }
        public ICommand FilterUserManufacturersCommand { get; set; }
        public ICommand ExportCommand { get; set; }
        public ICommand CheckInjectorCommand { get; set; }
        public ICommand SelectionChangedCommand { get; set; }

        /// <summary>
        /// The search text; a change lists the plans of the maker again.
        /// </summary>
        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                OnPropertyChanged(nameof(SearchString));
                this.injectorChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// The makers a maker button leaves visible.
        /// </summary>
        public List<CrManufacturer> Codes
        {
            get => codes ?? (codes = new List<CrManufacturer>(Manufacturers ?? new List<CrManufacturer>()));
            set
            {
                codes = value;
                OnPropertyChanged(nameof(Codes));
            }
        }

        public string SelectedCategory { get; set; }

        /// <summary>
        /// The column the reference injectors are sorted by.
        /// </summary>
        public string SortColumn { get; set; }

        /// <summary>
        /// The reference injectors left by the batch, year, week and lot fields.
        /// </summary>
        public IList<ICrInjector> FilteredInjectors
        {
            get => filteredInjectors;
            set
            {
                filteredInjectors = value;
                OnPropertyChanged(nameof(FilteredInjectors));
            }
        }

        public InjectorSearchField InjectorRelatedBatch { get; } = new InjectorSearchField();
        public InjectorSearchField InjectorRelatedYear { get; } = new InjectorSearchField();
        public InjectorSearchField InjectorRelatedWeek { get; } = new InjectorSearchField();
        public InjectorSearchField InjectorRelatedObjectType { get; } = new InjectorSearchField();

        /// <summary>
        /// The plan chosen in the dialog, handed to the module when the dialog closes.
        /// </summary>
        public object UserData { get; set; }

        private bool IsBridelixManufacturer => Manufacturer is CrManufacturerBridelix;

        private FactoryTestplanDataProvider DataProvider => new FactoryTestplanDataProvider(Manufacturers);

        /// <summary>
        /// Lists the plans of the selected maker (of every maker when none is selected) whose
        /// part number, identification, name, code, information, maker's part number, Bosch ISA
        /// code, serial number or Bridelix IQ code holds the search text. A change of the selected
        /// injector alone keeps the list.
        /// </summary>
        private async void HandleSelectionChanged(object sender, EventArgs e)
        {
            if (Manufacturer == listedManufacturer && SearchString == listedSearch && FactoryInjectors != null)
                return;
            listedManufacturer = Manufacturer;
            listedSearch = SearchString;
            FactoryInjectors = new InjectorListingObject(await FindPlansAsync(Manufacturer, SearchString));
        }

        internal async Task<List<ICrInjector>> FindPlansAsync(CrManufacturer manufacturer, string search)
        {
            var makers = manufacturer != null ? new List<CrManufacturer> { manufacturer } : (Manufacturers ?? new List<CrManufacturer>());
            var found = new List<ICrInjector>();
            foreach (CrManufacturer maker in makers)
            {
                foreach (ICrInjector injector in await maker.GetInjectorsList())
                {
                    if (Matches(injector, search)) found.Add(injector);
                }
            }
            return found;
        }

        private static bool Matches(ICrInjector injector, string search)
        {
            if (string.IsNullOrWhiteSpace(search)) return true;
            var crInjector = injector as CrInjector;
            return new[] { injector.PartNumber, injector.Identificator, injector.Info, crInjector?.Name, crInjector?.Code, crInjector?.ManufacturerPartNumber,
                (injector as CrInjectorBosch)?.BarCode, crInjector?.SerialNumber, (injector as CrInjectorBridelix)?.Q_IqCode }
                .Any(text => text != null && text.IndexOf(search.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Enables the buttons for the injector CheckInjectorAsync has loaded.
        /// </summary>
        private void InitLimits()
        {
            var bridelix = SelectedInjector as CrInjectorBridelix;
            LoadButtonEnabled = SelectedInjector?.Testplan != null;
            CodeButtonEnabled = SelectedInjector != null && SelectedInjector.CodingPlanPresent;
            EnabledShortPlan = bridelix != null && bridelix.ShortTestplanExists;
            CodeWithUserTargetButtonEnabled = bridelix != null && bridelix.UserTargetExists;
            CodeWithFactoryTargetButtonEnabled = bridelix != null && bridelix.FactoryTargetExists;
            MakeUserTargetButtonEnabled = bridelix != null;
            OnPropertyChanged("");
        }

        private void OpenSelectedFactoryTestPlan(object o) => ApplySearch();

        /// <summary>
        /// Opens the selected Bridelix injector's coding plan against its user or factory target.
        /// </summary>
        private void CodeWithTarget(TargetType target)
        {
            (SelectedInjector as CrInjectorBridelix)?.SetTargetType(target);
            OpenSelectedFactoryCodingTestPlan(this);
        }

        /// <summary>
        /// Opens the selected injector with its coding plan.
        /// </summary>
        private async void OpenSelectedFactoryCodingTestPlan(object o)
        {
            if (SelectedInjector != null && await SelectedInjector.SetTestplanType(TestPlanType.TESTPLAN_TYPE_CODING))
                ApplySearch();
        }

        /// <summary>
        /// Exports the selected plan as a user plan file the user chooses; a cancelled choice
        /// writes nothing.
        /// </summary>
        private async void RunAsyncAction(object o)
        {
            SaveFileDialogViewModel save = new SaveFileDialogViewModel();
            save.Title = "Export test plan";
            save.Filter = Cascade.Resources.Strings.SaveTestPlanFileFilter;
            save.FileName = (SelectedInjector as CrInjector)?.Name + Cascade.Resources.Strings.TestPlanFileExtension;
            ShowDialog(save);
            if (save.DialogResult != true)
                return;
            await Cascade.Helpers.HelperClass.FactoryTpCopyAsUserTp(this.Manufacturer, this.SelectedInjector as CrInjector, save.FileName);
        }

        private void FastClose()
        {
            UserData = Manufacturer;
            Close();
        }

        private void EditProperty(string name, object value)
        {
            GetType().GetProperty(name).SetValue(this, value);
            OnPropertyChanged(name);
        }

        private void EditObject<T>(ref T field, T value, [CallerMemberName] string name = "")
        {
            field = value;
            OnPropertyChanged(name);
        }
    }

    /// <summary>
    /// A text field of the reference injector search.
    /// </summary>
    public class InjectorSearchField
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// One injector of each plan of every maker, optionally sorted by one of its properties.
    /// </summary>
    public class FactoryTestplanDataProvider
    {
        private readonly List<CrManufacturer> manufacturers;

        public FactoryTestplanDataProvider(List<CrManufacturer> manufacturers)
        {
            this.manufacturers = manufacturers ?? new List<CrManufacturer>();
        }

        public IEnumerable<ICrInjector> GetFactoryTestplanInjectorDatasets(string sortingKey = null)
        {
            var injectors = manufacturers.SelectMany(m => m.GetInjectorsList().GetAwaiter().GetResult()).ToList();
            PropertyInfo key = string.IsNullOrEmpty(sortingKey) ? null : typeof(CrInjector).GetProperty(sortingKey);
            return key == null ? injectors : injectors.OrderBy(i => key.GetValue(i)).ToList();
        }
    }
}
