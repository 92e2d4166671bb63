/*
 * Coordinates a fixed set of test-module view models for the main window. The constructor builds
 * the modules, subscribes to their dialog and shutdown events, and copies logging and report
 * settings into them. Setting the file provider later pushes it into each module. Key presses and
 * menu commands go only to the selected module, while dialogs raised by modules or by other
 * dialogs get the provider and are re-raised through NewDialog. Closing runs in steps: CanShutdown
 * polls the modules, UpdateDatabaseAsync saves CR layouts, and ShutdownAsync stops the modules one
 * after another.
 */
namespace Cascade.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Cascade.Model;
    using Cascade.ViewModel.Commands;

    public partial class MainWindowViewModel : ViewModel
    {
        private Cascade.Model.Coding.Coding _coder;
        private bool _codingOptionsVisible;
        private bool _boschCodingOptionsVisible;
        private ICommand _mainFKeyProcess;
        private ICommand _menuCommand;
        private ObservableCollection<TestModuleViewModel> _testModules;
        private TestModuleViewModel _selectedTestModule;

        public Cascade.Model.Coding.Coding Coder
        {
            get => _coder;
            set => _coder = value;
        }

        public bool CodingOptionsVisible
        {
            get => _codingOptionsVisible;
            set => _codingOptionsVisible = value;
        }

        public bool BoschCodingOptionsVisible
        {
            get => _boschCodingOptionsVisible;
            set => _boschCodingOptionsVisible = value;
        }

        public CrModuleViewModel CrTesterModule
        {
            get
            {
                // First throws InvalidOperationException when no module is a CrModuleViewModel.
                // With several matches, the earliest in list order wins.
                return TestModules.First(m => m is CrModuleViewModel) as CrModuleViewModel;
            }
        }

        public MainWindowViewModel()
        {
            CodingOptionsVisible = false;
            BoschCodingOptionsVisible = true;
            // The list starts with the CR module, so First() below always finds an entry when
            // called from here; the others are the kinds TestModuleDataTemplateSelector maps.
            TestModules = new ObservableCollection<TestModuleViewModel> { new CrModuleViewModel(), new CrUISModuleViewModel(), new PrModuleViewModel(), new CpModuleViewModel() };
            foreach (TestModuleViewModel mod in TestModules)
            {
                mod.NewDialog += this.DialogWasCreated;
                mod.RequestShutdown += this.HandleClosingRequest;
                // Logger and ReportContext are copied as they stand during construction, so
                // assigning those fields later does not reach modules that are already built.
                mod.DebugLoggingEnabled = DebugLoggingEnabled;
                mod.Logger = Logger;
                mod.ReportContext = ReportContext;
            }

            // Selects the CR module, which is first in the list, so key and menu routing have a
            // target from the start.
            SelectedTestModule = TestModules.First();
            MainFKeyProcess = new RelayCommand(obj => ForwardFKey(obj));
            MenuCommand = new RelayCommand(obj => HandleMenuCommand(obj));
        }

        protected override void OnFileIOProviderSet()
        {
            // The base runs first, then every module gets the same provider, replacing whatever
            // each one held.
            base.OnFileIOProviderSet();
            foreach (TestModuleViewModel mod in TestModules)
                mod.FileIOProvider = FileIOProvider;
        }

        private void DialogWasCreated(object sender, NewDialogEventArgs e)
        {
            DialogViewModel requestedDialog = e.Dialog;
            // Removing before adding keeps at most one subscription of this handler, even when the
            // same dialog is reported twice, because removing a handler that was never added does
            // nothing. The subscription lets dialogs opened from this dialog come back through
            // here as well.
            requestedDialog.NewDialog -= this.DialogWasCreated;
            requestedDialog.NewDialog += this.DialogWasCreated;
            // A provider the dialog already has is kept, and only a missing one is filled in.
            if (requestedDialog.FileIOProvider == null)
            {
                requestedDialog.FileIOProvider = FileIOProvider;
            }
            // Listeners see this view model as the sender, not the module or dialog that raised
            // the event.
            this.OnNewDialog(e.Dialog);
        }

        public ICommand MainFKeyProcess
        {
            get => _mainFKeyProcess;
            set => _mainFKeyProcess = value;
        }

        public ICommand MenuCommand
        {
            get => _menuCommand;
            set => _menuCommand = value;
        }

        private void ForwardFKey(object obj)
        {
            // Only the module on screen receives the key, as with the menu.
            foreach (TestModuleViewModel current in TestModules)
            {
                // If SelectedTestModule is null, no module matches and the key is dropped.
                if (current == SelectedTestModule)
                    current.ProcessKeys(obj);
            }
        }

        /// <summary>
        /// Menu entries go to the module on screen only, as the F-keys do.
        /// </summary>
        private void HandleMenuCommand(object obj)
        {
            SelectedTestModule?.ProcessMenuCommand(obj);
        }

        public DebugLogger Logger;

        public object ReportContext;

        public event EventHandler SizeChanged;

        /// <summary>
        /// Hands the window's file provider to this view model and, through OnFileIOProviderSet,
        /// to every module, then asks the view to lay itself out again.
        /// </summary>
        public void LoadComponents(IFileIOProvider fileIOProvider)
        {
            FileIOProvider = fileIOProvider;
            // Raised after the provider is assigned, so handlers can lay out with the provider in
            // place.
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The CR modules keep their column layout among the stored settings; it is written once,
        /// when the window closes.
        /// </summary>
        public bool IsDatabaseUpToDate { get; private set; }

        /// <summary>
        /// Runs synchronously and returns an already finished task. An exception from SaveLayout
        /// therefore reaches the caller directly instead of through the task, and
        /// IsDatabaseUpToDate keeps its previous value.
        /// </summary>
        public Task UpdateDatabaseAsync()
        {
            foreach (CrModuleViewModel module in TestModules.OfType<CrModuleViewModel>())
            {
                module.SaveLayout();
            }

            IsDatabaseUpToDate = true;
            return Task.CompletedTask;
        }

        public event EventHandler ShutDownMainWindow;

        private void HandleClosingRequest(object sender, EventArgs e)
        {
            EventHandler handler = ShutDownMainWindow;
            if (handler != null)
            {
                // Handlers receive null as the event data rather than EventArgs.Empty, so they
                // must not read from it.
                handler.Invoke(this, null);
            }
        }

        public bool CanShutdown
        {
            get
            {
                // Stops at the first module that refuses, and an empty list yields true.
                foreach (TestModuleViewModel current in TestModules)
                {
                    bool cannotTerminate = !current.CanShutdown;
                    if (cannotTerminate)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public async Task ShutdownAsync()
        {
            foreach (TestModuleViewModel current in TestModules)
            {
                // Modules shut down one at a time in list order. If one fails, the await rethrows
                // and the later modules are not shut down.
                await current.ShutdownAsync();
            }
        }

        public static string VersionString
        {
            get
            {
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                // The build number counts days from this base day, and the revision counts
                // two-second steps since midnight. For example, Build 3 with Revision 150 gives
                // three days past the base at 00:05:00.
                DateTime buildDate = new DateTime(2000, 1, 1);
                buildDate = buildDate.AddDays(version.Build);
                DateTime t = buildDate.AddSeconds(version.Revision * 2);
                // The timestamp uses the current culture's default date and time format.
                string result = string.Format("{0}.{1}.{2}.{3} build {4}", new object[]
                {
                    version.Major,
                    version.Minor,
                    version.Build,
                    version.Revision,
                    t
                });
                return result;
            }
        }

        public ObservableCollection<TestModuleViewModel> TestModules
        {
            get
            {
                return _testModules;
            }
            set
            {
                // Assigning a new collection does not subscribe to its modules' events or hand
                // them the provider or logger; only the list built in the constructor is wired
                // that way.
                _testModules = value;
                base.OnPropertyChanged("don't call this");
            }
        }

        public TestModuleViewModel SelectedTestModule
        {
            get
            {
                return _selectedTestModule;
            }
            set
            {
                // ForwardFKey and HandleMenuCommand read this to choose the module that receives
                // input.
                _selectedTestModule = value;
                base.OnPropertyChanged("don't call this");
            }
        }

        public event EventHandler<NewDialogEventArgs> NewDialog;

        protected virtual void OnNewDialog(DialogViewModel dialogViewModel)
        {
            // Copying to a local means a handler removed on another thread between the check and
            // the call cannot cause a null reference.
            EventHandler<NewDialogEventArgs> newDialogEvent = NewDialog;
            if (newDialogEvent != null)
            {
                newDialogEvent.Invoke(this, new NewDialogEventArgs(dialogViewModel));
            }
        }
    }
}
