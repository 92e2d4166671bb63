/*
 * Collects what a printed report needs: print visibility settings, test plan items with their
 * results, injector codes for a chosen result, injector serials, the owner record and the client
 * record. The constructor must get a non-empty result list and assigns the coder before choosing
 * the last result, which starts loading the four injector codes. OnFileIOProviderSet gives both
 * file databases their IO provider and loads the owner, which is saved again on every owner
 * property change. Clients are searched, created, edited and deleted through the client database,
 * with SelectedClient following the list and CurrentClient holding the record shown, edited and
 * printed. The print command copies all of this into a ReportPrintingViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cascade.Model;
using Cascade.Model.Testplans;
using Cascade.Model.Coding;

namespace Cascade.ViewModel
{
    /// <summary>
    /// View model for the report configuration dialog.
    /// </summary>
    public class ReportConfigurationViewModel : DialogViewModel
    {
        /// <summary>
        /// Created fresh in the constructor and passed to the report as the same instance, so its
        /// PrintAllTests flag decides at print time whether plan items are copied.
        /// </summary>
        ReportPrintingVisibilities printSettings;
        FileClientDatabase clientDatabase;
        /// <summary>
        /// Together with refetchRequested, keeps a single fetch loop running: a call that arrives
        /// during a fetch only sets refetchRequested, and the running loop goes round again with
        /// the newest search string.
        /// </summary>
        private bool isFetchingClients;
        private bool refetchRequested;
        /// <summary>
        /// For Bridelix plans other than RS this is a new filtered collection built by the setter;
        /// for other plans it is the very collection the caller passed in.
        /// </summary>
        ObservableCollection<TestPlanItemViewModel> planWithResults;
        /// <summary>
        /// Read by the PlanWithResults setter and by printing, so it has to be set before either of
        /// them is used.
        /// </summary>
        CrManufacturer Manufacturer;
        /// <summary>
        /// Item1 of each entry is the result number passed to GetInjectorCodes.
        /// </summary>
        List<Tuple<int, string>> resultSelectionList;
        Tuple <int, string> selectedResult;
        Coding coder;
        FileOwnerDatabase ownerDatabase;
        public GraphViewModel ResultsGraphContent;
        Owner owner;

        string clientSearchString;
        string injector1Code;
        string injector2Code;
        string injector3Code;
        string injector4Code;
        string injectorCodeIdentifier;
        string injector1Serial;
        string injector2Serial;
        string injector3Serial;
        string injector4Serial;
        ObservableCollection<Client> clients;
        /// <summary>
        /// SelectedClient follows the list selection, while CurrentClient is the record shown and
        /// printed; the two differ during editing, when CurrentClient can be a clone or a new,
        /// unsaved client.
        /// </summary>
        Client selectedClient;
        Client currentClient;
        bool isEditingClient;
        /// <summary>
        /// Button captions that IsEditingClient switches between the browse pair and the
        /// save/cancel pair.
        /// </summary>
        string newOrSaveButtonText;
        string editOrCancelClientButtonText;

        #region Properties

        public ReportPrintingVisibilities settings
        {
            get { return printSettings; }
            set { printSettings = value; }
        }

        public ObservableCollection<TestPlanItemViewModel> PlanWithResults
        {
            get
            {
                return planWithResults;
            }
            set
            {
                // Only Bridelix plans other than the RS variant are filtered. Manufacturer is read
                // here, so it must be assigned before this setter is first used.
                if ((Manufacturer.SelectedInjector.Testplan is CrTestPlanBridelix) && !(Manufacturer.SelectedInjector.Testplan is CrTestPlanBridelixRS))
                {
                    // A new collection is built, so the collection passed in is not changed and is
                    // not the one stored.
                    planWithResults = new ObservableCollection<TestPlanItemViewModel>();

                    // True while the last step seen is kept; results take this state from the step
                    // before them. It starts false, so results that come before any step are
                    // dropped. Items that are neither steps nor results are dropped too.
                    bool considered = false;
                    // Keep the steps and the results that belong to the kept steps
                    foreach (TestPlanItemViewModel viewModel in value)
                    {
                        if (viewModel.Name != "ExcludedStep" && viewModel is TestPlanStepViewModel)
                        {
                            considered = true;
                            planWithResults.Add(viewModel);
                        }
                        else
                        {
                            // Example: Step A, result a1, step ExcludedStep, result x1, step B,
                            // result b1 keeps A, a1, B, b1, because the step named ExcludedStep
                            // sets considered to false and x1 is skipped.
                            if (viewModel is TestPlanStepViewModel)
                            {
                                considered = false;
                            }
                        }

                        if ((viewModel is TestPlanStepResultViewModel) && considered)
                        {
                            planWithResults.Add(viewModel);
                        }
                    }

                    return;
                }

                planWithResults = value;
            }
        }

        public List<Tuple<int, string>> ResultSelectionList
        {
            get { return resultSelectionList; }
            set { resultSelectionList = value; }
        }


        public Tuple<int, string> SelectedResult
        {
            get { return selectedResult; }
            set
            {
                selectedResult = value;

                // The task is not awaited, so the setter returns before the codes arrive, and the
                // four code properties then fill in one after another. A null value throws here
                // when Item1 is read.
                GetInjectorCodes(SelectedResult.Item1);
            }
        }

        Coding Coder
        {
            get { return coder; }
            set { coder = value; }
        }
        #endregion Properties


        #region Constructors

        /// <summary>
        /// ResultSelectionList must not be empty, because Last() throws InvalidOperationException
        /// on an empty list. Coder is assigned before SelectedResult, because that setter calls
        /// GetInjectorCodes, which reads Coder.
        /// </summary>
        public ReportConfigurationViewModel(CrManufacturer manufacturer, Coding coder, GraphViewModel resultgraph, List<Tuple<int, string>> ResultSelectionList)
        {
            bool hasGraph = false;

            this.Manufacturer = manufacturer;
            this.Coder = coder;

            hasGraph = resultgraph != null;

            clientDatabase = new FileClientDatabase();
            ownerDatabase = new FileOwnerDatabase();

            this.ResultSelectionList = ResultSelectionList;
            // The last entry is the default choice, and its codes start loading straight away.
            SelectedResult = ResultSelectionList.Last();

            Title = Properties.Resources.dialoglabel_report_configuration;
            Clients = new ObservableCollection<Client>();

            // Commands are created before the button captions are set; the captions are set
            // directly here because IsEditingClient is not assigned during construction.
            InitializeCommands();

            NewOrSaveButtonText = Properties.Resources.dialogbutton_create_new;
            EditOrCancelClientButtonText = Properties.Resources.dialogbutton_edit_selected;

            if (hasGraph)
            {
                ResultsGraphContent = resultgraph;
            }

            settings = new ReportPrintingVisibilities();
        }
        #endregion Constructors


        /// <summary>
        /// Saves the owner whenever one of its properties changes.
        /// </summary>
        /// <param name="sender">Owner of the changed property.</param>
        /// <param name="e">Information about the changed property.</param>
        private void OnOwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Saves the whole current Owner, whichever property changed.
            ownerDatabase.SaveOwner(Owner);
        }

        void InitializeCommands()
        {
            SelectLogoFile = new RelayCommand(SelectLogoFileExecute);
            CloseCommand = new RelayCommand(CloseCommandExecute);
            PrintCommand = new RelayCommand(PrintCommandExecute);
            CreateNewOrSaveClientCommand = new RelayCommand(CreateNewOrSaveClientCommandExecute);
            EditOrCancelClientCommand = new RelayCommand(EditOrCancelClientCommandExecute);
            DeleteClientCommand = new RelayCommand(DeleteClientCommandExecute);
        }

        /// <summary>
        /// Fetches <b>Owner</b>s.
        /// </summary>
        public async void FetchOwnerAsync()
        {
            // The handler is attached only after the owner has been loaded, so values set while
            // loading do not cause a save. Owner is null until this await finishes.
            Owner = await ownerDatabase.GetOwner();

            Owner.PropertyChanged += OnOwnerPropertyChanged;
        }

        /// <summary>
        /// Fetches Clients asyncronously
        /// </summary>
        public async void FetchClientsAsync()
        {
            // A second call during a running fetch does not start another query; it asks the
            // running loop for one more pass.
            if (isFetchingClients)
            {
                refetchRequested = true;
                return;
            }

            do
            {
                // Both flags are set at the start of each pass, so a request made during this
                // pass's await makes the loop run again.
                isFetchingClients = true;
                refetchRequested = false;

                try
                {
                    var toSelect = await clientDatabase.GetClientsAsync(ClientSearchString);

                    // Read before the list is cleared, so the client to select again is the one
                    // that was current when the query came back, even if clearing the list changes
                    // the selection.
                    var targetClient = CurrentClient;

                    Clients.Clear();
                    foreach (var client in toSelect)
                    {
                        Clients.Add(client);
                    }

                    if (targetClient != null)
                    {
                        Client toCheck = null;
                        // A saved client is found again by its Id. An unsaved one is
                        // matched by its exact Name. If there is no match, the selection is
                        // left as it is.
                        if (targetClient.Id.HasValue)
                        {
                            toCheck = toSelect.FirstOrDefault(c => c.Id == targetClient.Id);
                        }
                        else if (!string.IsNullOrEmpty(targetClient.Name))
                        {
                            toCheck = toSelect.FirstOrDefault(c => string.Equals(c.Name, targetClient.Name));
                        }

                        // While editing, this changes only the list selection, because the
                        // SelectedClient setter then leaves CurrentClient unchanged.
                        if (toCheck != null) SelectedClient = toCheck;
                    }
                }
                catch (Exception exception)
                {
                    var information = new InformationDialogViewModel();
                    information.Message = "An error occured. The Client database file may not be the correct format or does not exist. Please open another client file and try again." + "\n Error message: " + exception.Message;
                    ShowDialog(information);
                }
                finally
                {
                    // Runs on success and on error alike, so a failed pass still lets later calls
                    // start a fetch, and a pending refetch request still loops.
                    isFetchingClients = false;
                }
            }
            while (refetchRequested);
        }

        public async Task GetInjectorCodes(int resultNo)
        {
            // Set before any code is requested, so all four codes are produced with this flag on.
            Coder.ValderiaReverseCode = true;

            // Injectors 1 to 4 are fetched one at a time for the same result number, and each
            // property raises its change notice as soon as its own code arrives.
            Injector1Code = await Coder.GetCodeAsync(1, resultNo);
            Injector2Code = await Coder.GetCodeAsync(2, resultNo);
            Injector3Code = await Coder.GetCodeAsync(3, resultNo);
            Injector4Code = await Coder.GetCodeAsync(4, resultNo);

            // Read only after all four codes, so it matches the state the coder is in after the
            // last request.
            InjectorCodeIdentifier = Coder.CodeIdentifierString;
        }

        public string Injector1Code
        {
            get { return injector1Code; }
            set
            {
                injector1Code = value;
                OnPropertyChanged(nameof(Injector1Code));
            }
        }

        public string Injector2Code
        {
            get { return injector2Code; }
            set
            {
                injector2Code = value;
                OnPropertyChanged(nameof(Injector2Code));
            }
        }

        public string Injector3Code
        {
            get { return injector3Code; }
            set
            {
                injector3Code = value;
                OnPropertyChanged(nameof(Injector3Code));
            }
        }

        public string Injector4Code
        {
            get { return injector4Code; }
            set
            {
                injector4Code = value;
                OnPropertyChanged(nameof(Injector4Code));
            }
        }


        public string InjectorCodeIdentifier
        {
            get { return injectorCodeIdentifier; }
            set
            {
                injectorCodeIdentifier = value;
                OnPropertyChanged(nameof(InjectorCodeIdentifier));
            }
        }

        public string Injector1Serial
        {
            get { return injector1Serial; }
            set
            {
                injector1Serial = value;
                OnPropertyChanged(nameof(Injector1Serial));
            }
        }

        public string Injector2Serial
        {
            get { return injector2Serial; }
            set
            {
                injector2Serial = value;
                OnPropertyChanged(nameof(Injector2Serial));
            }
        }

        public string Injector3Serial
        {
            get { return injector3Serial; }
            set
            {
                injector3Serial = value;
                OnPropertyChanged(nameof(Injector3Serial));
            }
        }

        public string Injector4Serial
        {
            get { return injector4Serial; }
            set
            {
                injector4Serial = value;
                OnPropertyChanged(nameof(Injector4Serial));
            }
        }

        #region Client

        public ObservableCollection<Client> Clients
        {
            get { return clients; }
            set
            {
                clients = value;
                OnPropertyChanged(nameof(Clients));
            }
        }

        public Client SelectedClient
        {
            get { return selectedClient; }
            set
            {
                selectedClient = value;
                OnPropertyChanged(nameof(SelectedClient));

                // During editing the list selection may move without replacing the record being
                // edited; outside editing, the selection becomes the current client.
                if (IsEditingClient)
                    return;

                CurrentClient = value;
            }
        }

        public Client CurrentClient
        {
            get { return currentClient; }
            set
            {
                currentClient = value;
                OnPropertyChanged(nameof(CurrentClient));
            }
        }

        public bool IsEditingClient
        {
            get { return isEditingClient; }
            set
            {
                isEditingClient = value;
                OnPropertyChanged(nameof(IsEditingClient));

                // true shows save and cancel captions; false restores create and edit captions.
                if (value)
                {
                    NewOrSaveButtonText = Properties.Resources.button_save;
                    EditOrCancelClientButtonText = Properties.Resources.button_no;
                }
                else
                {
                    NewOrSaveButtonText = Properties.Resources.dialogbutton_create_new;
                    EditOrCancelClientButtonText = Properties.Resources.dialogbutton_edit_selected;
                }
            }
        }

        public string NewOrSaveButtonText
        {
            get { return newOrSaveButtonText; }
            set
            {
                newOrSaveButtonText = value;
                OnPropertyChanged(nameof(NewOrSaveButtonText));
            }
        }

        public string EditOrCancelClientButtonText
        {
            get { return editOrCancelClientButtonText; }
            set
            {
                editOrCancelClientButtonText = value;
                OnPropertyChanged(nameof(EditOrCancelClientButtonText));
            }
        }

        public string ClientSearchString
        {
            get { return clientSearchString; }
            set
            {
                clientSearchString = value;
                OnPropertyChanged(nameof(ClientSearchString));
                // Every change starts a fetch, including setting the string to empty after a save;
                // changes made while a fetch runs are folded into one extra pass.
                FetchClientsAsync();
            }
        }

        
        #endregion Client


        public Owner Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                OnPropertyChanged(nameof(Owner));
            }
        }

        #region Methods
        /// <summary>
        /// Both databases need the provider before their first use, and the owner is loaded only
        /// from here, so Owner stays null until this has run and the fetch has completed.
        /// </summary>
        protected override void OnFileIOProviderSet()
        {
            ownerDatabase.SetFileIOProvider(FileIOProvider);
            clientDatabase.SetFileIOProvider(FileIOProvider);

            FetchOwnerAsync();
        }

        #region Commands

        public ICommand SelectLogoFile { get; private set; }

        void SelectLogoFileExecute(object obj)
        {
            var dialog = new OpenFileDialogViewModel();
            dialog.Filter = "Image files|*.png;*.jpg;*.jpeg;*.bmp";
            ShowDialog(dialog);
            // Anything other than true, including null, counts as cancelled and leaves the logo
            // unchanged.
            if (dialog.DialogResult != true)
            {
                return;
            }
            // Changing the owner also saves it through OnOwnerPropertyChanged when Owner raises
            // PropertyChanged for this property; the notice below refreshes views bound through
            // Owner.
            Owner.LogoPath = dialog.FileName;

            OnPropertyChanged(nameof(Owner));
        }



        public ICommand CloseCommand { get; private set; }

        void CloseCommandExecute(object obj)
        {
            Close();
        }



        public ICommand PrintCommand { get; private set; }

        void PrintCommandExecute(object obj)
        {
            // A half-edited CurrentClient could be a clone or an unsaved new client, so printing
            // waits until editing ends.
            if (IsEditingClient)
            {
                var information = new InformationDialogViewModel();
                information.Message = "Please save or cancel the changes of the client before printing.";
                ShowDialog(information);
                return;
            }

            ReportPrintingViewModel report = new ReportPrintingViewModel();

            // CurrentClient may be null when no client is chosen, and it is passed on as null.
            report.Client = CurrentClient;
            report.Owner = Owner;
            report.Injector1Code = Injector1Code;
            report.Injector2Code = Injector2Code;
            report.Injector3Code = Injector3Code;
            report.Injector4Code = Injector4Code;
            report.InjectorCodeIdentifier = InjectorCodeIdentifier;
            report.Injector1Serial = Injector1Serial;
            report.Injector2Serial = Injector2Serial;
            report.Injector3Serial = Injector3Serial;
            report.Injector4Serial = Injector4Serial;
            report.Corrections = Manufacturer.SelectedInjector.Corrections;
            report.InjectorManufacturer = Manufacturer.Name;

            //Generic report parts

            ObservableCollection<TestPlanItemViewModel> plan = new ObservableCollection<TestPlanItemViewModel>();
            // Copies are made, so the dialog's own plan items keep their state.
            // Otherwise the report shares this same collection.
            if (settings.PrintAllTests)
            {
                // Steps and results are cloned one by one; any other item type in the plan is left
                // out of the copy.
                foreach (var stepItem in PlanWithResults.OfType<TestPlanItemViewModel>())
                {
                    if (stepItem is TestPlanStepViewModel)
                    {
                        plan.Add((stepItem as TestPlanStepViewModel).Clone());
                    }

                    if (stepItem is TestPlanStepResultViewModel)
                    {
                        plan.Add((stepItem as TestPlanStepResultViewModel).Clone());
                    }
                }
            }
            else
            {
                // No copy here: the report gets the same collection instance as PlanWithResults.
                plan = PlanWithResults;
            }


            report.ReportItems = plan;

            report.Manufacturer = Manufacturer;

            report.ResultsGraphContent = ResultsGraphContent;

            report.Visibilities = settings;

            ShowDialog(report);
        }


        public ICommand CreateNewOrSaveClientCommand { get; private set; }

        void CreateNewOrSaveClientCommandExecute(object obj)
        {
            // The first press starts a new client. Clearing the selection while not yet editing
            // also sets CurrentClient to null; the new Client then replaces it, and editing is
            // switched on last.
            if (!IsEditingClient)
            {
                SelectedClient = null;
                CurrentClient = new Client();
                IsEditingClient = true;
                return;
            }

            // Nothing to save, so the command just leaves editing mode.
            if (CurrentClient == null)
            {
                IsEditingClient = false;
                return;
            }

            if (string.IsNullOrEmpty(CurrentClient.Name))
            {
                var information = new InformationDialogViewModel();
                information.Message = "Please enter a name for the client.";
                ShowDialog(information);
                return;
            }

            // The duplicate-name check runs only for clients without an Id; a client that already
            // has an Id is saved straight away.
            if (!CurrentClient.Id.HasValue)
            {
                long? existingId = clientDatabase.GetClientIdByName(CurrentClient.Name);
                if (existingId.HasValue)
                {
                    var confirmation = new ConfirmationDialogViewModel();
                    confirmation.Message = "A client named " + CurrentClient.Name + " already exists. Do you want to save it anyway?";
                    ShowDialog(confirmation);
                    // Any answer other than Yes leaves editing on, so the user can rename the
                    // client or cancel.
                    if (confirmation.Result != ConfirmationDialogResult.Yes)
                    {
                        return;
                    }
                }
            }

            SaveCurrentClient();
        }

        public ICommand EditOrCancelClientCommand { get; private set; }

        void EditOrCancelClientCommandExecute(object obj)
        {
            if (!IsEditingClient)
            {
                if (SelectedClient == null)
                {
                    return;
                }

                // Edits go to a clone, so the list entry is untouched until the client is saved.
                CurrentClient = SelectedClient.Clone();
                IsEditingClient = true;
                return;
            }

            if (CurrentClient != null)
            {
                // Cancel restores the saved client from whatever SelectedClient now holds (the
                // entry the clone came from, unless the selection moved during editing), while an
                // unsaved new client is dropped to null.
                if (CurrentClient.Id.HasValue)
                {
                    CurrentClient = SelectedClient;
                }
                else
                {
                    CurrentClient = null;
                }
            }

            IsEditingClient = false;
        }

        public ICommand DeleteClientCommand { get; private set; }

        void DeleteClientCommandExecute(object obj)
        {
            // Cannot remove client if no client has been defined.
            if (IsEditingClient || SelectedClient == null)
            {
                // The command is also ignored while editing, so the record being edited cannot be
                // deleted from under it.
                return;
            }

            try
            {
                // Removed from the file first, then from the list, and the fetch reloads the list
                // to match the database.
                clientDatabase.DeleteClient(SelectedClient);
                Clients.Remove(SelectedClient);
                FetchClientsAsync();
            }
            catch (Exception exception)
            {
                var information = new InformationDialogViewModel();
                information.Message = "Error removing client.\n Error message: " + exception.Message;
                ShowDialog(information);
            }
        }

        void SaveCurrentClient()
        {
            try
            {
                // After a successful save, clearing the search string starts a fetch that reloads
                // all clients and selects the current one again by Id, or by Name when it has no
                // Id. If the save throws, editing stays on so the user can try again.
                clientDatabase.SaveClient(CurrentClient);

                ClientSearchString = "";
                IsEditingClient = false;
            }
            catch (Exception e)
            {
                var information = new InformationDialogViewModel();
                information.Message = "Clients could not be saved to database.\n Error message: " + e.Message;
                ShowDialog(information);
            }
        }

        #endregion Commands

        #endregion Methods
    }
}
