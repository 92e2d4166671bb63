/*
 * Edits the ordered steps of an injector test plan and saves them as a user injector file.
 * ShowTestPlan does the loading: it maps the given manufacturer to the one being edited, picks a
 * pulse profile from PulseProfiles and turns each plan step into a TestPlanStepViewModel row.
 * FetchPulseProfiles must run first, because most branches of ShowTestPlan add to PulseProfiles or
 * search it. The commands add, delete, move and reset rows, and any collection change or row
 * property change sets HasChanged. Saving builds a new injector and plan with CreateInjector,
 * serializes it into memory and only then writes the file, after which HasChanged is cleared.
 */
using Cascade.Model;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.CatepillarUIS;
using Cascade.Model.Testplans.BridelixUIS;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Cascade.ViewModel
{
    public partial class TestPlanEditViewModel : DialogViewModel
    {
        /// <summary>
        /// Holds the step kind of the selected row. The SelectedTestPlanItem setter writes this
        /// field directly, so the conversion in the SelectedStepType setter does not run when a row
        /// is only selected.
        /// </summary>
        private CrTestPlanStep selectedStepType;
        /// <summary>
        /// Holds one instance of each step kind the editor offers. Lookups match these by runtime
        /// type, never by reference.
        /// </summary>
        private List<CrTestPlanStep> stepTypes;
        /// <summary>
        /// Backs selectedPulseProfile. FetchPulseProfiles clears it, and the save commands refuse
        /// to run while it is null.
        /// </summary>
        private CrPulseProfile currentPulseProfile;
        /// <summary>
        /// Filled by FetchPulseProfiles. ShowTestPlan may append a profile to this same list
        /// instance, so that the added profile can be selected.
        /// </summary>
        private List<CrPulseProfile> pulseProfiles;
        private ICommand addTestPlanItemCommand;
        private ICommand deleteItemCommand;
        private ICommand moveSelectedItemDownCommand;
        private ICommand moveSelectedItemUpCommand;
        private ICommand resetCommand;
        private ICommand openTestPlanCommand;
        private ICommand saveTestPlanCommand;
        private ICommand saveTestPlanAsCommand;
        private ICommand closeCommand;
        /// <summary>
        /// This is the manufacturer being edited. ShowTestPlan replaces it with a mapped one, so it
        /// can differ from the manufacturer that was opened.
        /// </summary>
        private CrManufacturer manufacturer;
        /// <summary>
        /// Starts false. Rows copy the value when they are created or loaded. The setter does not
        /// pass a new value on to rows that are already in the list.
        /// </summary>
        private bool codingEnabled = false;
        /// <summary>
        /// Set to true only in the piezo branch of ShowTestPlan. Nothing in this class sets it back
        /// to false.
        /// </summary>
        private bool codingPossible;
        /// <summary>
        /// Null means the plan has no file yet, so Save goes through Save As to ask for one.
        /// </summary>
        private string currentPlanFilePath;
        /// <summary>
        /// Cleared after a load or a successful save. Set by row edits and by list changes.
        /// </summary>
        private bool hasChanged;
        private string typeNumber;
        private string info;
        private DateTime date;
        /// <summary>
        /// Starts false. Only GenerateSampleTestPlan sets it, and it sets it to true.
        /// </summary>
        private bool hasPrepareSteps = false;
        private ObservableCollection<TestPlanStepViewModel> testPlanItems;
        /// <summary>
        /// Set only through SelectedTestPlanItem, which keeps each row's IsSelected flag in step
        /// with this field.
        /// </summary>
        private TestPlanStepViewModel selectedTestPlanItem;

        /// <summary>
        /// Commands are created first. The item list is created next and its change handler
        /// attached, so every later insert, remove or move marks the plan changed.
        /// </summary>
        public TestPlanEditViewModel(CrManufacturer manufacturer = null) : base()
        {
            InitializeCommands();
            TestPlanItems = new ObservableCollection<TestPlanStepViewModel>();
            TestPlanItems.CollectionChanged += HandleCollectionChanged;
            // One instance of each selectable step kind, in the order the editor offers them.
            // StepMeasureRamp, which new rows use, is not in this list.
            StepTypes = new List<CrTestPlanStep>
            {
                new StepNoDelta(),
                new StepMeasureFlowOpen(),
                new StepMeasureFlowClosed(),
                new StepToComeBack(),
                new StepLeakage(),
                new StepLeakageVacuum(),
                new StepCoding()
            };
            // The setter runs OnManufacturerChanged, so a manufacturer is always set before
            // ShowTestPlan replaces it. The UIS and Petrol tabs give their user makers, for their plans.
            Manufacturer = manufacturer ?? new CrManufacturerUser();
            // Only the date part of today is kept, so the time is midnight.
            Date = DateTime.Now.Date;
            Title = Strings.TestPlanEditTitle;
        }

        /// <summary>
        /// Setting this converts the selected row's step to the chosen kind. Reading it gives the
        /// kind last stored by either setter.
        /// </summary>
        public CrTestPlanStep SelectedStepType
        {
            get => selectedStepType;
            set
            {
                selectedStepType = value;
                OnPropertyChanged(nameof(SelectedStepType));
                // This branch needs a selected row. A row that has a step converts that step, and
                // a row without a step is given one built from the chosen kind.
                if (SelectedTestPlanItem.TestPlanStep != null)
                {
                    // The conversion is taken from the old step, and the item is reloaded from the
                    // converted step, so it shows the new kind's values.
                    CrTestPlanStep convertedStep = SelectedTestPlanItem.TestPlanStep.ConvertTo(value);
                    SelectedTestPlanItem.LoadInformationFromTestPlanStep(convertedStep);
                    SelectedTestPlanItem.TestPlanStep = convertedStep;
                }
                else
                {
                    // The stored instance with the same runtime type as the chosen value does the
                    // conversion of the value.
                    CrTestPlanStep stepType = StepTypes.Find(s => s.GetType() == value.GetType());
                    SelectedTestPlanItem.TestPlanStep = stepType.ConvertTo(value);
                }
            }
        }

        /// <summary>
        /// The constructor assigns the list once. The setter raises no notification.
        /// </summary>
        public List<CrTestPlanStep> StepTypes { get => stepTypes; set => stepTypes = value; }

        #region "Pulse profiles"

        /// <summary>
        /// Reads the list of pulse profiles that matches the edited manufacturer's kind. The checks
        /// run in order and the first match wins. A manufacturer that matches none of them leaves
        /// PulseProfiles as it was.
        /// </summary>
        public async Task FetchPulseProfiles()
        {
            if (Manufacturer is CrManufacturerUserUIS)
            {
                PulseProfiles = await new CrInjectorUserUIS().GetProfilesList();
            }
            else if (Manufacturer is PrManufacturerUser)
            {
                PulseProfiles = await new PrInjectorUser().GetProfilesList();
            }
            else if (Manufacturer is CrManufacturerUser)
            {
                PulseProfiles = await new CrInjectorUser().GetProfilesList();
            }
            // The selection is cleared after every fetch. ShowTestPlan relies on this: for makes
            // other than UIS, Bridelix and Valderia, a null selection makes it create a user
            // profile.
            selectedPulseProfile = null;
        }

        /// <summary>
        /// The three profile flags below are computed from this value, so the setter raises a
        /// notification for each of them as well.
        /// </summary>
        public CrPulseProfile selectedPulseProfile
        {
            get => currentPulseProfile;
            set
            {
                currentPulseProfile = value;
                OnPropertyChanged(nameof(selectedPulseProfile));
                OnPropertyChanged(nameof(PulseProfileIsPiezoType));
                OnPropertyChanged(nameof(PulseProfileIsUISType));
                OnPropertyChanged(nameof(PulseProfileIsUIS4pinType));
            }
        }

        /// <summary>
        /// Replacing the list raises a notification. Adding to the list that is already here does
        /// not.
        /// </summary>
        public List<CrPulseProfile> PulseProfiles
        {
            get => pulseProfiles;
            set
            {
                pulseProfiles = value;
                OnPropertyChanged(nameof(PulseProfiles));
            }
        }

        #endregion

        #region "Commands"

        /// <summary>
        /// Each handler receives the command parameter. Only DeleteItem uses it, as the row to
        /// remove.
        /// </summary>
        private void InitializeCommands()
        {
            AddTestPlanItemCommand = new RelayCommand(HandleAddTestPlanItem);
            DeleteItemCommand = new RelayCommand(DeleteItem);
            MoveSelectedItemDownCommand = new RelayCommand(HandleMoveSelectedItemDown);
            MoveSelectedItemUpCommand = new RelayCommand(HandleMoveSelectedItemUp);
            ResetCommand = new RelayCommand(HandleReset);
            OpenTestPlanCommand = new RelayCommand(HandleOpenTestPlan);
            SaveTestPlanCommand = new RelayCommand(HandleSaveTestPlan);
            SaveTestPlanAsCommand = new RelayCommand(HandleSaveTestPlanAs);
            CloseCommand = new RelayCommand(HandleClose);
        }

        public ICommand AddTestPlanItemCommand { get => addTestPlanItemCommand; private set => addTestPlanItemCommand = value; }
        public ICommand DeleteItemCommand { get => deleteItemCommand; private set => deleteItemCommand = value; }
        public ICommand MoveSelectedItemDownCommand { get => moveSelectedItemDownCommand; private set => moveSelectedItemDownCommand = value; }
        public ICommand MoveSelectedItemUpCommand { get => moveSelectedItemUpCommand; private set => moveSelectedItemUpCommand = value; }
        public ICommand ResetCommand { get => resetCommand; private set => resetCommand = value; }
        public ICommand OpenTestPlanCommand { get => openTestPlanCommand; private set => openTestPlanCommand = value; }
        public ICommand SaveTestPlanCommand { get => saveTestPlanCommand; private set => saveTestPlanCommand = value; }
        public ICommand SaveTestPlanAsCommand { get => saveTestPlanAsCommand; private set => saveTestPlanAsCommand = value; }
        public ICommand CloseCommand { get => closeCommand; private set => closeCommand = value; }

        #endregion

        /// <summary>
        /// This is always the opposite of InjectorIsUISType.
        /// </summary>
        public bool InjectorIsNOTUISType
        {
            get
            {
                return !InjectorIsUISType;
            }
        }

        public bool InjectorIsUISType
        {
            get
            {
                // True for the user UIS manufacturer, which ShowTestPlan assigns for every UIS
                // make. Also true for any manufacturer whose type is Bosch UIS.
                if (Manufacturer is CrManufacturerUserUIS || (Manufacturer != null && Manufacturer.ManufacturerType == ManufacturerType.MANUFACTURER_BOSCH_UIS))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gives the same value as InjectorIsNOTUISType.
        /// </summary>
        public bool InjectorIsNormalType
        {
            get
            {
                bool isUIS = InjectorIsUISType;
                if (isUIS)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Private. Every assignment, the constructor's included, raises the injector kind flags
        /// again.
        /// </summary>
        private CrManufacturer Manufacturer
        {
            get => manufacturer;
            set
            {
                manufacturer = value;
                // The notification follows the assignment, so the flags are read from the new
                // manufacturer.
                OnManufacturerChanged();
            }
        }

        /// <summary>
        /// Loads a plan for editing. This method is async void, so callers cannot await it, and the
        /// steps after each await (the profile load, the clone, the step load) finish later. The
        /// pulse profile list must already be filled. A null manufacturer throws before any state
        /// changes.
        /// </summary>
        public async void ShowTestPlan(CrManufacturer manufacturer, string filePath)
        {
            if (manufacturer == null)
            {
                throw new ArgumentNullException(Strings.MsgManufacturerIsUndefined);
            }

            // All UIS makes and UIS user plans share the user UIS manufacturer, Valderia is kept as
            // passed and a Petrol user plan gets the Petrol user maker. Every other make becomes the
            // generic user manufacturer, and each of these assignments runs OnManufacturerChanged.
            if (manufacturer.ManufacturerType == ManufacturerType.MANUFACTURER_BOSCH_UIS ||
                manufacturer is CrManufacturerUserUIS || manufacturer.Injector is CrInjectorUserUIS ||
                manufacturer.ManufacturerType == ManufacturerType.MANUFACTURER_BRIDELIX_UIS ||
                manufacturer is CrManufacturerCatepillarUIS ||
                manufacturer.ManufacturerType == ManufacturerType.MANUFACTURER_VDO_UIS)
            {
                Manufacturer = new CrManufacturerUserUIS();
            }
            else if (manufacturer.ManufacturerType == ManufacturerType.MANUFACTURER_VALDERIA)
            {
                Manufacturer = manufacturer;
            }
            else if (manufacturer.Injector is PrInjectorUser)
            {
                Manufacturer = new PrManufacturerUser();
            }
            else
            {
                Manufacturer = new CrManufacturerUser();
            }

            CrInjector injector = manufacturer.Injector;
            // The injector comes from the manufacturer that was passed in and is attached to the
            // mapped one. CodingEnabled and later saves read it there.
            Manufacturer.Injector = injector;
            CurrentPlanFilePath = filePath;
            // The type number and the date come from the injector, so a loaded plan shows the
            // injector's own values and not today's date.
            TypeNumber = injector.Name;
            Date = injector.CreationDate;

            // A piezo profile is added to the list and selected. This branch is the only one that
            // sets CodingPossible.
            if (injector.PulseProfile != null && new CrPulseProfileTypes().PiezoProfiles.Contains(injector.PulseProfile.PulseProfileType))
            {
                if (injector.PulseProfile != null)
                {
                    selectedPulseProfile = injector.PulseProfile;
                    // A profile of the database (an Id other than 0) is read again from it.
                    if (selectedPulseProfile.Id != 0)
                        await selectedPulseProfile.LoadAsync();
                    if (!(manufacturer.Injector.Testplan is CrTestPlanUser))
                    {
                        // A profile taken from a plan that is not a user plan gets the prefix and
                        // suffix added around its name. This tells it apart from the other entries
                        // in the list.
                        selectedPulseProfile.Name = Strings.PulseProfileNamePrefix + selectedPulseProfile.Name + Strings.PulseProfileNameSuffix;
                    }
                    PulseProfiles.Add(selectedPulseProfile);
                }
                CodingPossible = true;
            }
            else if (Manufacturer is CrManufacturerUserUIS && manufacturer.ManufacturerType != ManufacturerType.MANUFACTURER_BRIDELIX_UIS)
            {
                // The user UIS manufacturer, except for Bridelix, selects the first listed profile
                // of the same type as the injector's. First throws if the list has no profile of
                // that type.
                selectedPulseProfile = PulseProfiles.First(p => p.PulseProfileType == manufacturer.Injector.PulseProfile.PulseProfileType);
            }
            else if (manufacturer.ManufacturerType == ManufacturerType.MANUFACTURER_BRIDELIX_UIS)
            {
                // Bridelix UIS always uses the first Bridelix profile in the list, whatever the
                // injector holds.
                selectedPulseProfile = PulseProfiles.First(p => p.PulseProfileType == CrPulseProfileType.PULSE_TYPE_BRIDELIX);
            }
            else
            {
                if (manufacturer.ManufacturerType == ManufacturerType.MANUFACTURER_VALDERIA)
                {
                    try
                    {
                        // Valderia matches by Id. If there is no match, or the injector has no
                        // profile, an exception is thrown and caught, and the selection is
                        // cleared. That makes the block below create a user profile.
                        selectedPulseProfile = PulseProfiles.First(p => p.Id == injector.PulseProfile.Id);
                    }
                    catch (Exception)
                    {
                        selectedPulseProfile = null;
                    }
                }
                // Non-Valderia types come straight here. They get the selection left by
                // FetchPulseProfiles, or create a new user profile when it is null.
                if (selectedPulseProfile == null)
                {
                    List<CrPulseProfile> profiles = PulseProfiles;
                    // The injector's profile is cloned as a user profile. When the injector has no
                    // profile, an empty user profile is made. It is appended to the list and then
                    // selected as its last entry.
                    CrPulseProfileUser crPulseProfileUser = injector.PulseProfile != null ? await injector.PulseProfile.CloneAsUserProfile() : new CrPulseProfileUser();
                    profiles.Add(crPulseProfileUser);
                    profiles = null;
                    crPulseProfileUser = null;
                    selectedPulseProfile = PulseProfiles.Last();
                }
            }

            // Only user injectors set Info. For any other injector the previous Info stays.
            if (injector is CrInjectorUser userInjector)
            {
                // A null InjectorInfo shows as an empty string.
                Info = userInjector.InjectorInfo != null ? userInjector.InjectorInfo : "";
            }
            // Clear raises CollectionChanged, which sets HasChanged. Both endings of this method
            // set it back to false.
            TestPlanItems.Clear();
            // A manufacturer without a plan is shown the sample plan instead. The sample also
            // resets the type number and the file path.
            if (injector.Testplan == null)
            {
                GenerateSampleTestPlan();
                return;
            }
            if (injector.Testplan.Steps == null)
            {
                // Steps are loaded on demand. The await fills injector.Testplan.Steps before the
                // loop reads it.
                await injector.Testplan.LoadStepsAsync();
            }

            // Null steps are skipped. Each row takes the current CodingEnabled and listens to
            // HandleChanged, so that any edit marks the plan changed.
            foreach (CrTestPlanStep crTestPlanStep in injector.Testplan.Steps)
            {
                if (crTestPlanStep != null)
                {
                    TestPlanStepViewModel tsvm = new TestPlanStepViewModel();
                    tsvm.LoadInformationFromTestPlanStep(crTestPlanStep);
                    tsvm.CodingEnabled = CodingEnabled;
                    tsvm.PropertyChanged += HandleChanged;
                    TestPlanItems.Add(tsvm);
                }
            }
            if (TestPlanItems.Count > 0)
            {
                // Selecting the first row also sets the displayed step kind from that row's step.
                SelectedTestPlanItem = TestPlanItems.First();
            }
            // This comes last because the clearing, the adding and the loading of rows have all
            // set HasChanged along the way.
            HasChanged = false;
        }

        /// <summary>
        /// Replaces the rows with a fixed sample of five StepNoDelta steps whose numbers are read
        /// from EmbeddedData. The file path is cleared, so the next save asks for a file name. The
        /// rows are added without the HandleChanged subscription that loaded rows receive.
        /// </summary>
        public void GenerateSampleTestPlan()
        {
            TestPlanItems.Clear();
            HasPrepareSteps = true;
            TypeNumber = Strings.SampleTypeNumber;
            CurrentPlanFilePath = null;
            TestPlanItems.Add(new TestPlanStepViewModel { TestPlanStep = new StepNoDelta(), DescriptionOfStep = Strings.SampleStepName1, AutomaticStart = true, StepTimeout = EmbeddedData.GetInt(100), Code = 0, Delta = EmbeddedData.GetInt(58), NumberOfAttempts = EmbeddedData.GetInt(36), SaveResult = false, ShowResult = true, FlowLowerBound = EmbeddedData.GetDouble(53), FlowUpperBound = EmbeddedData.GetDouble(7), CodingEnabled = this.CodingEnabled });
            TestPlanItems.Add(new TestPlanStepViewModel { TestPlanStep = new StepNoDelta(), DescriptionOfStep = Strings.SampleStepName2, StepTimeout = EmbeddedData.GetInt(102), Code = EmbeddedData.GetInt(103), Delta = EmbeddedData.GetInt(58), NumberOfAttempts = EmbeddedData.GetInt(36), SaveResult = true, MinimiumAllowablePressure = EmbeddedData.GetDouble(53), MaximumAllowablePressure = EmbeddedData.GetDouble(59), ShowResult = false, FlowLowerBound = EmbeddedData.GetDouble(53), FlowUpperBound = EmbeddedData.GetDouble(7), CodingEnabled = this.CodingEnabled });
            TestPlanItems.Add(new TestPlanStepViewModel { TestPlanStep = new StepNoDelta(), DescriptionOfStep = Strings.SampleStepName3, StepTimeout = EmbeddedData.GetInt(34), Code = EmbeddedData.GetInt(33), Delta = EmbeddedData.GetInt(58), NumberOfAttempts = EmbeddedData.GetInt(36), SaveResult = true, MinimiumAllowablePressure = EmbeddedData.GetDouble(53), MaximumAllowablePressure = EmbeddedData.GetDouble(59), ShowResult = false, FlowLowerBound = EmbeddedData.GetDouble(53), FlowUpperBound = EmbeddedData.GetDouble(7), CodingEnabled = this.CodingEnabled });
            TestPlanItems.Add(new TestPlanStepViewModel { TestPlanStep = new StepNoDelta(), DescriptionOfStep = Strings.SampleStepName4, StepTimeout = EmbeddedData.GetInt(101), Code = EmbeddedData.GetInt(58), Delta = EmbeddedData.GetInt(58), NumberOfAttempts = EmbeddedData.GetInt(36), SaveResult = true, MinimiumAllowablePressure = EmbeddedData.GetDouble(53), MaximumAllowablePressure = EmbeddedData.GetDouble(59), ShowResult = true, FlowLowerBound = EmbeddedData.GetDouble(53), FlowUpperBound = EmbeddedData.GetDouble(7), CodingEnabled = this.CodingEnabled });
            TestPlanItems.Add(new TestPlanStepViewModel { TestPlanStep = new StepNoDelta(), DescriptionOfStep = Strings.SampleStepName5, StepTimeout = EmbeddedData.GetInt(34), Code = EmbeddedData.GetInt(16), Delta = EmbeddedData.GetInt(58), NumberOfAttempts = EmbeddedData.GetInt(36), SaveResult = true, MinimiumAllowablePressure = EmbeddedData.GetDouble(53), MaximumAllowablePressure = EmbeddedData.GetDouble(59), ShowResult = false, FlowLowerBound = EmbeddedData.GetDouble(53), FlowUpperBound = EmbeddedData.GetDouble(7), CodingEnabled = this.CodingEnabled });
            // The first sample row is selected. HasChanged is then cleared, because the clearing
            // and adding above set it.
            SelectedTestPlanItem = TestPlanItems[0];
            HasChanged = false;
        }

        /// <summary>
        /// A new CrPulseProfileTypes is created on each read to look up the piezo types. Null
        /// selection gives false.
        /// </summary>
        public bool PulseProfileIsPiezoType
        {
            get
            {
                return selectedPulseProfile != null &&
                    new CrPulseProfileTypes().PiezoProfiles.Contains(selectedPulseProfile.PulseProfileType);
            }
        }

        public bool PulseProfileIsUISType
        {
            get
            {
                // True for the six UIS profile types listed here, and false when nothing is
                // selected.
                return selectedPulseProfile != null &&
                    (selectedPulseProfile.PulseProfileType == CrPulseProfileType.PULSE_TYPE_BOSCH_UIS ||
                    selectedPulseProfile.PulseProfileType == CrPulseProfileType.PULSE_TYPE_SIMPLE_UIS ||
                    selectedPulseProfile.PulseProfileType == CrPulseProfileType.PULSE_TYPE_UIS_PIEZO ||
                    selectedPulseProfile.PulseProfileType == CrPulseProfileType.PULSE_TYPE_UIS_PIEZO_CHARGE ||
                    selectedPulseProfile.PulseProfileType == CrPulseProfileType.PULSE_TYPE_UIS_4PIN ||
                    selectedPulseProfile.PulseProfileType == CrPulseProfileType.PULSE_TYPE_UIS_4PIN_SIMPLE);
            }
        }

        public bool PulseProfileIsUIS4pinType
        {
            get
            {
                // True only for the two 4-pin UIS profile types.
                return (selectedPulseProfile != null) ? (selectedPulseProfile.PulseProfileType == CrPulseProfileType.PULSE_TYPE_UIS_4PIN || selectedPulseProfile.PulseProfileType == CrPulseProfileType.PULSE_TYPE_UIS_4PIN_SIMPLE) : false;
            }
        }

        /// <summary>
        /// The profile types of this program have no common rail 4-pin coding plug type, so no
        /// profile is one.
        /// </summary>
        public bool PulseProfileIsCR4pinType
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Asks for a file. The dialog opens in the user JSON folder with a name built from the
        /// type number. Cancelling, or a save that fails, leaves the path and HasChanged as they
        /// were.
        /// </summary>
        private void HandleSaveTestPlanAs(object obj)
        {
            SaveFileDialogViewModel saveFileDialogViewModel = new SaveFileDialogViewModel();
            saveFileDialogViewModel.Filter = Strings.SaveTestPlanFileFilter;
            saveFileDialogViewModel.Title = Strings.SaveTestPlanTitle;
            string fileName = GetDefaultFileName();
            // The folder is set after the file name is built. Neither step depends on the other.
            saveFileDialogViewModel.InitialDirectory = CrInjector.GetCrJsonUserFolder();
            saveFileDialogViewModel.FileName = fileName;
            ShowDialog(saveFileDialogViewModel);
            if (saveFileDialogViewModel.DialogResult != true)
            {
                return;
            }
            // The new path is remembered only after the file has been written, so later plain
            // saves reuse it.
            if (SaveTestPlan(saveFileDialogViewModel.FileName))
            {
                CurrentPlanFilePath = saveFileDialogViewModel.FileName;
                HasChanged = false;
            }
        }

        /// <summary>
        /// Works in two phases. First the injector is built and serialized into memory. Then the
        /// bytes go to the file. A failure while building or serializing therefore never creates or
        /// truncates the file. Each failure shows a message and returns false.
        /// </summary>
        private bool SaveTestPlan(string filePath)
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                // The edited manufacturer's injector is replaced by the freshly built one before
                // it is serialized.
                Manufacturer.Injector = CreateInjector(Manufacturer);
                // A null injector returns false without showing any message.
                if (Manufacturer.Injector == null)
                {
                    return false;
                }
                Manufacturer.Save(memoryStream);
            }
            catch (Exception ex)
            {
                // Errors from showing the message are swallowed. The method still reports failure.
                try
                {
                    InformationDialogViewModel informationDialogViewModel = new InformationDialogViewModel();
                    informationDialogViewModel.Message = Strings.MsgCreateTestPlanFailed + ex.Message;
                    ShowDialog(informationDialogViewModel);
                }
                catch (Exception)
                {
                }
                return false;
            }

            try
            {
                using (Stream fileStream = File.Create(filePath))
                {
                    // Save leaves the stream at its end. Without rewinding, CopyTo would copy
                    // nothing and the file would be empty.
                    memoryStream.Position = 0;
                    memoryStream.CopyTo(fileStream);
                }
                return true;
            }
            catch (Exception ex)
            {
                InformationDialogViewModel informationDialogViewModel = new InformationDialogViewModel();
                informationDialogViewModel.Message = Strings.MsgWriteTestPlanFailed + ex.Message;
                ShowDialog(informationDialogViewModel);
                return false;
            }
        }

        /// <summary>
        /// Builds a file name from the type number. The number is cut to a length read from
        /// EmbeddedData, each character that is not valid in a file name is replaced, and the
        /// extension is added. For example, "A/B" becomes "A", the replacement, "B", then the
        /// extension. An empty or null type number gives the default name.
        /// </summary>
        private string GetDefaultFileName()
        {
            string fileName;
            if (!string.IsNullOrEmpty(TypeNumber))
            {
                string name = TypeNumber;
                if (name.Length > EmbeddedData.GetInt(30))
                {
                    name = name.Substring(0, EmbeddedData.GetInt(30));
                }
                // The invalid characters go into a set, so each character of the name is looked up
                // once.
                HashSet<char> invalidChars = new HashSet<char>(Path.GetInvalidFileNameChars());
                fileName = "";
                for (int i = 0; i < name.Length; i++)
                {
                    char c = name[i];
                    if (invalidChars.Contains(c))
                    {
                        fileName += Strings.InvalidFileNameCharReplacement;
                    }
                    else
                    {
                        fileName += c.ToString();
                    }
                }
                fileName += Strings.TestPlanFileExtension;
            }
            else
            {
                fileName = Strings.DefaultTestPlanFileName;
            }
            return fileName;
        }

        /// <summary>
        /// Opens a plan file in the editor; a cancelled or refused file leaves the plan as it is.
        /// </summary>
        private void HandleOpenTestPlan(object obj)
        {
            // A null tuple means nothing is opened. Otherwise Item1 is the manufacturer and Item2
            // is its file path.
            Tuple<object, string> tuple = Common.OpenTestPlan(new DialogHandler(this), Cascade.Model.FileIOProvider.GetInstance(), CrInjector.GetCrJsonUserFolder());
            if (tuple == null)
            {
                return;
            }
            // An Item1 that is not a CrManufacturer arrives here as null, and ShowTestPlan throws
            // for it.
            ShowTestPlan(tuple.Item1 as CrManufacturer, tuple.Item2);
        }

        /// <summary>
        /// A pulse profile is required. A plan without a file goes through Save As. Only a
        /// successful write clears HasChanged.
        /// </summary>
        private void HandleSaveTestPlan(object obj)
        {
            if (selectedPulseProfile == null)
            {
                InformationDialogViewModel informationDialogViewModel = new InformationDialogViewModel();
                informationDialogViewModel.Message = Strings.MsgNoPulseProfileSelected;
                informationDialogViewModel.ShowModal = true;
                ShowDialog(informationDialogViewModel);
                return;
            }
            if (CurrentPlanFilePath == null)
            {
                HandleSaveTestPlanAs(null);
                return;
            }
            if (SaveTestPlan(CurrentPlanFilePath))
            {
                HasChanged = false;
            }
        }

        /// <summary>
        /// Only Yes replaces the rows with the sample plan. That also clears the file path, so the
        /// next save asks for a file.
        /// </summary>
        private void HandleReset(object obj)
        {
            ConfirmationDialogViewModel confirmationDialogViewModel = new ConfirmationDialogViewModel();
            confirmationDialogViewModel.Message = Strings.MsgResetTestPlan;
            ShowDialog(confirmationDialogViewModel);
            if (confirmationDialogViewModel.Result == ConfirmationDialogResult.Yes)
            {
                GenerateSampleTestPlan();
            }
        }

        /// <summary>
        /// Closing itself is done by the base dialog class.
        /// </summary>
        private void HandleClose(object obj)
        {
            Close();
        }

        /// <summary>
        /// Unchanged plans close at once. After Yes, the window closes only once the plan is saved.
        /// No closes without saving, and any other answer keeps the window open.
        /// </summary>
        public override bool CanClose()
        {
            if (!HasChanged)
            {
                return true;
            }
            ConfirmationDialogViewModel confirmationDialogViewModel = new ConfirmationDialogViewModel();
            confirmationDialogViewModel.Message = Strings.MsgSaveChanges;
            ShowDialog(confirmationDialogViewModel);
            if (confirmationDialogViewModel.Result == ConfirmationDialogResult.Yes)
            {
                HandleSaveTestPlan(null);
                // A failed write, or a cancelled Save As, leaves HasChanged true. In that case
                // false is returned and the window stays open.
                return !HasChanged;
            }
            return confirmationDialogViewModel.Result == ConfirmationDialogResult.No;
        }

        /// <summary>
        /// Only Valderia injectors take this setting. For any other injector the set is ignored and no
        /// notification is raised. The injector of a Valderia maker keeps its code in its Code
        /// text.
        /// </summary>
        public bool CodingEnabled
        {
            get => codingEnabled;
            set
            {
                // Reads the edited manufacturer. ShowTestPlan keeps a Valderia maker as it was
                // passed, so its injector is the one loaded.
                CrInjector valderiaInjector = Manufacturer.Injector;
                if (Manufacturer.ManufacturerType != ManufacturerType.MANUFACTURER_VALDERIA || valderiaInjector == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(valderiaInjector.Code))
                {
                    codingEnabled = value;
                    OnPropertyChanged(nameof(CodingEnabled));
                    return;
                }
                InputDialogViewModel inputDialogViewModel = new InputDialogViewModel();
                inputDialogViewModel.Message = Strings.MsgEnterValderiaCode;
                inputDialogViewModel.ShowModal = true;
                ShowDialog(inputDialogViewModel);
                // On cancel both the flag and the code stay unchanged, and so they do for input
                // shorter than two characters or not in hex.
                if (inputDialogViewModel.Result != InputDialogResult.OK || inputDialogViewModel.Text.Length < 2
                    || !byte.TryParse(inputDialogViewModel.Text.Substring(0, 2), NumberStyles.HexNumber, null, out byte code))
                {
                    return;
                }
                // The flag changes only after a valid code has been read.
                codingEnabled = value;
                // Only the first two characters of the input are read, as a hex byte. For example,
                // "3F" gives 63, kept as "3F".
                valderiaInjector.Code = code.ToString("X2");
                OnPropertyChanged(nameof(CodingEnabled));
            }
        }

        /// <summary>
        /// Raises a notification on every set, whether or not the value changed.
        /// </summary>
        public bool CodingPossible
        {
            get => codingPossible;
            set
            {
                codingPossible = value;
                OnPropertyChanged(nameof(CodingPossible));
            }
        }

        /// <summary>
        /// The make decides which injector kind the plan is for, so the kind flags are raised
        /// again.
        /// </summary>
        private void OnManufacturerChanged()
        {
            OnPropertyChanged(nameof(InjectorIsUISType));
            OnPropertyChanged(nameof(InjectorIsNOTUISType));
            OnPropertyChanged(nameof(InjectorIsNormalType));
        }

        /// <summary>
        /// The user injector the edited plan makes: its type number, info and date, the selected
        /// pulse profile and a user plan of the items' steps in their order.
        /// </summary>
        private CrInjector CreateInjector(CrManufacturer manufacturer)
        {
            // A UIS user manufacturer is checked first, then Petrol, and any other manufacturer
            // gets the generic kind. The plan class below follows the same choice.
            bool uis = manufacturer is CrManufacturerUserUIS, petrol = manufacturer is PrManufacturerUser;
            CrInjectorUser injector = uis ? new CrInjectorUserUIS() : petrol ? new PrInjectorUser() : new CrInjectorUser();
            injector.Name = TypeNumber;
            injector.InjectorInfo = Info;
            injector.CreationDate = Date;
            injector.PulseProfile = selectedPulseProfile;
            CrTestPlanUser plan = uis ? new CrTestPlanUserUIS() : petrol ? new PrTestPlanUser() : new CrTestPlanUser();
            plan.Name = TypeNumber;
            // The plan type comes from CodingEnabled at the time of saving.
            plan.TestPlanType = CodingEnabled ? TestPlanType.TESTPLAN_TYPE_CODING : TestPlanType.TESTPLAN_TYPE_CHECK;
            plan.Steps = new List<CrTestPlanStep>();
            // Steps are added in the order of the rows, so the saved order is the order shown.
            foreach (TestPlanStepViewModel item in TestPlanItems)
            {
                // The step view model builds the measure and prepare kinds from its values; a user
                // step kind is saved as a copy of its step (an added row shares its source row's
                // step) with the row's description, pressure, width and bounds.
                CrTestPlanStep step = item.GetTestPlanStep();
                if (step == null)
                {
                    step = item.TestPlanStep.ConvertTo(item.TestPlanStep);
                    step.Pressure = item.Pressure;
                    step.PulseWidth = item.PulseDuration;
                    // The nominal value is the midpoint of the bounds and the tolerance is half
                    // their spread. For example, flow bounds 10 and 14 give a nominal of 12 and a
                    // tolerance of 2. The overflow bounds are treated the same way.
                    step.NominalFlow = (item.FlowLowerBound + item.FlowUpperBound) / 2.0;
                    step.FlowTolerance = (item.FlowUpperBound - item.FlowLowerBound) / 2.0;
                    step.NominalOverflow = (item.OverflowLowerBound + item.OverflowUpperBound) / 2.0;
                    step.OverflowTolerance = (item.OverflowUpperBound - item.OverflowLowerBound) / 2.0;
                }
                // The row's description is written onto every step, whichever way the step was
                // built.
                step.DescriptionOfStep = item.DescriptionOfStep;
                plan.Steps.Add(step);
            }
            injector.Testplan = plan;
            return injector;
        }

        /// <summary>
        /// Notifies on each set. A null value sends the next save through Save As.
        /// </summary>
        public string CurrentPlanFilePath
        {
            get => currentPlanFilePath;
            set
            {
                currentPlanFilePath = value;
                OnPropertyChanged(nameof(CurrentPlanFilePath));
            }
        }

        /// <summary>
        /// Every row property marks the plan changed except IsSelected. IsSelected flips whenever
        /// the selection moves, and that is not an edit.
        /// </summary>
        private void HandleChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IsSelected")
            {
                HasChanged = true;
            }
        }

        /// <summary>
        /// Inserts, removals, moves and Clear all mark the plan changed.
        /// </summary>
        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HasChanged = true;
        }

        /// <summary>
        /// Only this class can set it. Each set raises a notification, which lets the view show
        /// unsaved changes.
        /// </summary>
        public bool HasChanged
        {
            get => hasChanged;
            private set
            {
                hasChanged = value;
                OnPropertyChanged(nameof(HasChanged));
            }
        }

        /// <summary>
        /// Also used to name the saved injector and plan, and to build the default file name.
        /// </summary>
        public string TypeNumber
        {
            get => typeNumber;
            set
            {
                typeNumber = value;
                OnPropertyChanged(nameof(TypeNumber));
            }
        }

        /// <summary>
        /// Saved as the injector info. ShowTestPlan sets it only for user injectors.
        /// </summary>
        public string Info
        {
            get => info;
            set
            {
                info = value;
                OnPropertyChanged(nameof(Info));
            }
        }

        /// <summary>
        /// Saved as the creation date. It starts as today and is replaced by the injector's date
        /// when a plan is loaded.
        /// </summary>
        public DateTime Date
        {
            get => date;
            set
            {
                date = value;
                OnPropertyChanged(nameof(Date));
            }
        }

        public bool HasPrepareSteps
        {
            get => hasPrepareSteps;
            set
            {
                hasPrepareSteps = value;
                OnPropertyChanged(nameof(HasPrepareSteps));
            }
        }

        /// <summary>
        /// The constructor attaches the collection handler to the first instance. An instance
        /// assigned later through this setter does not get that handler.
        /// </summary>
        public ObservableCollection<TestPlanStepViewModel> TestPlanItems
        {
            get => testPlanItems;
            set
            {
                testPlanItems = value;
                OnPropertyChanged(nameof(TestPlanItems));
            }
        }

        /// <summary>
        /// Clears IsSelected on the old row and sets it on the new one. The step kind field is then
        /// updated directly, so no conversion runs.
        /// </summary>
        public TestPlanStepViewModel SelectedTestPlanItem
        {
            get => selectedTestPlanItem;
            set
            {
                if (selectedTestPlanItem != null)
                {
                    selectedTestPlanItem.IsSelected = false;
                }
                selectedTestPlanItem = value;
                if (selectedTestPlanItem != null)
                {
                    selectedTestPlanItem.IsSelected = true;
                }
                OnPropertyChanged(nameof(SelectedTestPlanItem));
                // A null row, or a row without a step, throws NullReferenceException here. The
                // exception is caught and the step kind is set to null.
                try
                {
                    selectedStepType = StepTypes.Find(a => a.GetType() == SelectedTestPlanItem.TestPlanStep.GetType());
                }
                catch (NullReferenceException)
                {
                    selectedStepType = null;
                }
                // Raised even when the kind is unchanged, so the view shows the kind of the new
                // row.
                OnPropertyChanged(nameof(SelectedStepType));
            }
        }

        /// <summary>
        /// Adds a row and selects it. An empty list gets a new StepMeasureRamp row. With no
        /// selection, a copy of the last row goes at the end. Otherwise a copy of the selected row
        /// goes right after it. For example, with three rows and the second selected, the copy is
        /// inserted at index 2.
        /// </summary>
        private void HandleAddTestPlanItem(object obj)
        {
            TestPlanStepViewModel tSVM;
            int index;

            if (TestPlanItems.Count == 0)
            {
                tSVM = new TestPlanStepViewModel
                {
                    TestPlanStep = new StepMeasureRamp(),
                    DescriptionOfStep = Strings.NewStepName,
                    AutomaticStart = true,
                    Code = 0,
                    Delta = EmbeddedData.GetInt(58),
                    NumberOfAttempts = EmbeddedData.GetInt(36),
                    SaveResult = false,
                    ShowResult = true,
                    FlowLowerBound = EmbeddedData.GetDouble(53),
                    FlowUpperBound = EmbeddedData.GetDouble(7),
                    CodingEnabled = this.CodingEnabled,
                    Pressure = (int)EmbeddedData.GetDouble(14),
                    Tolerance = EmbeddedData.GetDouble(5)
                };
                index = 0;
            }
            else if (SelectedTestPlanItem == null)
            {
                // The copy comes from Clone on the row, so it keeps that row's values.
                tSVM = TestPlanItems.Last().Clone();
                index = TestPlanItems.Count;
            }
            else
            {
                tSVM = SelectedTestPlanItem.Clone();
                index = TestPlanItems.IndexOf(SelectedTestPlanItem) + 1;
            }

            // The new row takes the current coding flag and is subscribed to HandleChanged, like
            // loaded rows are.
            tSVM.CodingEnabled = CodingEnabled;
            tSVM.PropertyChanged += HandleChanged;
            // Insert raises CollectionChanged, which sets HasChanged.
            TestPlanItems.Insert(index, tSVM);
            SelectedTestPlanItem = tSVM;
        }

        /// <summary>
        /// Removes the row passed as the command parameter. Then the row that moved into its place
        /// is selected, or the new last row. For example, deleting index 2 of five rows leaves
        /// four, and since 2 is less than 3 the old fourth row is selected. Deleting index 4
        /// selects the new last row, at index 3.
        /// </summary>
        private void DeleteItem(object obj)
        {
            TestPlanStepViewModel tSVM;
            int index;

            // A null parameter, or a row that is not in the list, changes nothing.
            if (obj == null)
            {
                return;
            }

            tSVM = (TestPlanStepViewModel)obj;
            // The index is read before the removal, because the removed row can no longer be found
            // afterwards.
            index = TestPlanItems.IndexOf(tSVM);
            if (index < 0)
            {
                return;
            }

            TestPlanItems.Remove(tSVM);
            if (TestPlanItems.Count == 0)
            {
                return;
            }

            // An emptied list selects nothing and keeps the old selection reference.
            if (index < TestPlanItems.Count - 1)
            {
                SelectedTestPlanItem = TestPlanItems[index];
            }
            else
            {
                SelectedTestPlanItem = TestPlanItems.Last();
            }
        }

        /// <summary>
        /// Moves the selected row one place up. The first row stays where it is, and the selection
        /// stays on the moved row, because Move keeps the same object.
        /// </summary>
        private void HandleMoveSelectedItemUp(object obj)
        {
            if (SelectedTestPlanItem == null)
            {
                return;
            }

            int index = TestPlanItems.IndexOf(SelectedTestPlanItem);
            if (index > 0)
            {
                TestPlanItems.Move(index, index - 1);
            }
        }

        /// <summary>
        /// Moves the selected row one place down. The last row stays where it is. A selected row
        /// that is not in the list gives an index of -1 and is ignored.
        /// </summary>
        private void HandleMoveSelectedItemDown(object obj)
        {
            if (SelectedTestPlanItem == null)
            {
                return;
            }

            int index = TestPlanItems.IndexOf(SelectedTestPlanItem);
            if (index >= 0 && index < TestPlanItems.Count - 1)
            {
                TestPlanItems.Move(index, index + 1);
            }
        }
    }
}
