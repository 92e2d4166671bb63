using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Settings;
using Cascade.Model.Testplans;
using Cascade.View;
using Cascade.ViewModel.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Cascade.Resources;
using MessageBox = System.Windows.MessageBox;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        #region Properties

        public ICommand FKeyProcess
        {
            get { return fKeyProcess; }
            private set { fKeyProcess = value; }
        }

        public RelayCommand OpenOrCloseTestPlanCommand
        {
            get { return openOrCloseTestPlanCommand; }
            private set { openOrCloseTestPlanCommand = value; }
        }

        public ICommand EditCorrectionsCommand
        {
            get { return editCorrectionsCommand; }
            private set { editCorrectionsCommand = value; }
        }

        public ICommand AddResultCommand
        {
            get { return addResultCommand; }
            private set { addResultCommand = value; }
        }

        public ICommand DeleteResultCommand
        {
            get { return deleteResultCommand; }
            private set { deleteResultCommand = value; }
        }

        public ICommand SaveResultCommand
        {
            get { return saveResultCommand; }
            private set { saveResultCommand = value; }
        }

        public ICommand OpenReportPrintingWindow
        {
            get { return openReportPrintingWindow; }
            private set { openReportPrintingWindow = value; }
        }

        public RelayCommand RunTestCommand
        {
            get { return runTestCommand; }
            private set { runTestCommand = value; }
        }

        public RelayCommand StopTestCommand
        {
            get { return stopTestCommand; }
            private set { stopTestCommand = value; }
        }

        public RelayCommand PauseTestCommand
        {
            get { return pauseTestCommand; }
            private set { pauseTestCommand = value; }
        }

        public RelayCommand PreviousTestCommand
        {
            get { return previousTestCommand; }
            private set { previousTestCommand = value; }
        }

        public RelayCommand NextTestCommand
        {
            get { return nextTestCommand; }
            private set { nextTestCommand = value; }
        }

        public RelayCommand ExitCommand
        {
            get { return exitCommandField; }
            private set { exitCommandField = value; }
        }

        public RelayCommand PowerCommand
        {
            get { return powerCommandField; }
            private set { powerCommandField = value; }
        }

        public RelayCommand PumpCommand
        {
            get { return pumpCommandField; }
            private set { pumpCommandField = value; }
        }

        public RelayCommand HelpCommand
        {
            get { return helpCommandField; }
            private set { helpCommandField = value; }
        }

        public RelayCommand TestInfoCommand
        {
            get { return testInfoCommandField; }
            private set { testInfoCommandField = value; }
        }

        public RelayCommand FlowMeterDrainCommand
        {
            get { return flowMeterDrainCommandField; }
            private set { flowMeterDrainCommandField = value; }
        }

        public RelayCommand FlowMeterResetCommand
        {
            get { return flowMeterResetCommandField; }
            private set { flowMeterResetCommandField = value; }
        }

        public RelayCommand NextInjectorCommand
        {
            get { return nextInjectorCommandField; }
            private set { nextInjectorCommandField = value; }
        }

        public int PumpVol
        {
            get { return pumpVolumeValue; }
            set
            {
                // Writes happen only when the value actually changes. Setting the same number
                // again touches neither the settings nor the stored entry, and raises no change
                // notification.
                if (value != pumpVolumeValue)
                {
                    pumpVolumeValue = value;
                    // The new volume goes to two places, the live Settings and the stored entry,
                    // so both hold the same number after each change.
                    Settings.FlowMeterPreconditionVolume = value;
                    // The stored settings must already hold an entry named "PumpVol", because its
                    // Value is written straight away without a check. The name comes from nameof,
                    // so renaming this property also changes the key it looks up.
                    SoftwareSetting setting = settingsStore.StoredSettings.Find(s => s.Name == nameof(PumpVol));
                    setting.Value = value;
                    OnPropertyChanged(nameof(PumpVol));
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Rebuilds the F-key button view model, then binds each button by its header to one of the
        /// commands created in SubscribeViewActions.
        /// </summary>
        private void RefreshCommandButtons()
        {
            fbuttons = new FCommandButtonsViewModel();

            foreach (var button in fbuttons.FCommandButtonsCollection)
            {
                // Each button is found by its key; it takes the caption and the command of that
                // key. Keys past F12 keep their disabled placeholder command.
                switch (button.FKeyName)
                {
                    case "F1":
                        button.CommandText = "帮助";
                        button.SetCommand(HelpCommand);
                        break;
                    case "F2":
                        button.CommandText = "品名";
                        button.SetCommand(TestInfoCommand);
                        break;
                    case "F3":
                        button.CommandText = "新建";
                        button.SetCommand(AddResultCommand);
                        break;
                    case "F4":
                        button.CommandText = "保存";
                        button.SetCommand(SaveResultCommand);
                        break;
                    case "F5":
                        button.CommandText = "打印";
                        button.SetCommand(OpenReportPrintingWindow);
                        break;
                    case "F6":
                        button.CommandText = "删除";
                        button.SetCommand(DeleteResultCommand);
                        break;
                    case "F7":
                        button.CommandText = "电源";
                        button.SetCommand(PowerCommand);
                        // The power button is the only one that starts out checked.
                        button.IsChecked = true;
                        break;
                    case "F8":
                        button.CommandText = "引导";
                        button.SetCommand(OpenOrCloseTestPlanCommand);
                        break;
                    case "F9":
                        button.CommandText = "校正";
                        button.SetCommand(EditCorrectionsCommand);
                        break;
                    case "F10":
                        button.CommandText = "泵";
                        button.SetCommand(PumpCommand);
                        break;
                    case "F11":
                        button.CommandText = "排液";
                        button.SetCommand(FlowMeterDrainCommand);
                        break;
                    case "F12":
                        button.CommandText = "复位";
                        button.SetCommand(FlowMeterResetCommand);
                        break;
                }
            }
        }

        /// <summary>
        /// Creates the F-key handler and all commands exposed by this screen. It has to run before
        /// RefreshCommandButtons, which hands these commands to the buttons.
        /// </summary>
        private void SubscribeViewActions()
        {
            FKeyProcess = new RelayCommand(delegate (object key)
            {
                // Key presses are ignored while a dialog is open, so an F-key cannot start a
                // command behind a modal dialog.
                if (DialogViewModel != null) return;
                ProcessKeys(key);
            });
            // The F-key buttons look these properties up when the headers are matched. If the
            // buttons are bound before this method has run, they receive null commands.
            OpenOrCloseTestPlanCommand = new RelayCommand(new Action<object>(OpenOrCloseTestPlan));
            EditCorrectionsCommand = new RelayCommand(new Action<object>(OpenCorrectionDialog));
            AddResultCommand = new RelayCommand(new Action<object>(UpdateInjectorState));
            SaveResultCommand = new RelayCommand(new Action<object>(ExportResults));
            DeleteResultCommand = new RelayCommand(new Action<object>(SelectStepMeasure));
            OpenReportPrintingWindow = new RelayCommand(new Action<object>(PrintTestReport));
            RunTestCommand = new RelayCommand(parameter => CheckInjectorsAndStart());
            StopTestCommand = new RelayCommand(new Action<object>(StopTest));
            PauseTestCommand = new RelayCommand(new Action<object>(PauseTest));
            PreviousTestCommand = new RelayCommand(new Action<object>(SelectPreviousTest));
            NextTestCommand = new RelayCommand(new Action<object>(SelectNextTest));
            ExitCommand = new RelayCommand(new Action<object>(Close));
            PowerCommand = new RelayCommand(new Action<object>(TogglePower));
            PumpCommand = new RelayCommand(new Action<object>(ToggleRelay));
            HelpCommand = new RelayCommand(new Action<object>(Help));
            TestInfoCommand = new RelayCommand(new Action<object>(ShowTestInfoDialog));
            FlowMeterDrainCommand = new RelayCommand(new Action<object>(FlowMeterDrain));
            FlowMeterResetCommand = new RelayCommand(new Action<object>(FlowMeterReset));
            NextInjectorCommand = new RelayCommand(new Action<object>(HandleInjectorChange));
            StartFullQsCommand = new RelayCommand(parameter => CheckInjectorsAndStart());
            AnalyzeInjectorCommand = new RelayCommand(new Action<object>(ApplyInput));
            AnalyzeInjectorCancelCommand = new RelayCommand(new Action<object>(StopTest));
            PowerOnAndStart = new RelayCommand(parameter => { if (!PowerOn) TogglePower(parameter); CheckInjectorsAndStart(); });
            InjectorCommand = new RelayCommand(new Action<object>(SelectPreviousTest));
            ResetCommand = new RelayCommand(new Action<object>(FlowMeterReset));
            // The test commands, by name: the settings and the coding tools, which have no F-key.
            testCommandLibrary["Settings"] = new RelayCommand(Configure);
            testCommandLibrary["Pulse"] = new RelayCommand(parameter => ShowPulse());
            testCommandLibrary["Code"] = new RelayCommand(async parameter => await ShowCodeDialog());
            testCommandLibrary["Decode code"] = new RelayCommand(parameter => Open_Offset_Files_Tool("Command24"));
            testCommandLibrary["Bridelix code"] = new RelayCommand(parameter => EnterBridelixCode());
            testCommandLibrary["Target parameters"] = new RelayCommand(parameter => EditTargetParameters());
            // The engineers' commands, by name: the device jobs that have no F-key.
            engineersCommandLibrary["Firmware update"] = new RelayCommand(parameter => FirmwareUpdate());
            engineersCommandLibrary["Calibration"] = new RelayCommand(parameter => ShowDialog(new CalibrationViewModel(communicator)));
            engineersCommandLibrary["Diagnostics"] = new RelayCommand(RunDiagnostics);
            engineersCommandLibrary["Licences"] = new RelayCommand(parameter => ShowDialog(LicenseManagerViewModel));
            engineersCommandLibrary["Debug options"] = new RelayCommand(parameter =>
            {
                // Made once, when first opened: the PID sets read the device as they are made.
                dbgOptions ??= new DebugOptionsViewModel(this) { communicator = communicator, crtester = crTester };
                dbgOptions.GetData();
                ShowDialog(dbgOptions);
            });
            // Until the tester connects, the commands that need it are refused.
            UpdateCommands();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets which test commands the module's state allows: a run needs a connected bench and
        /// an open test plan, and while it runs only stop and pause are offered.
        /// </summary>
        private void UpdateCommands()
        {
            bool ready = isConnected && IsTestPlanOpen && !isRunning;
            RunTestCommand.IsEnabled = ready;
            PreviousTestCommand.IsEnabled = ready;
            NextTestCommand.IsEnabled = ready;
            NextInjectorCommand.IsEnabled = ready;
            StopTestCommand.IsEnabled = isRunning;
            PauseTestCommand.IsEnabled = isRunning;
            OpenOrCloseTestPlanCommand.IsEnabled = !isRunning;
            PowerCommand.IsEnabled = isConnected;
            PumpCommand.IsEnabled = isConnected;
        }

        private async Task RunTestAsync()
        {
            isRunning = true;
            UpdateCommands();
            await crTester.RunTestAsync(testConfig, false);
        }

        /// <summary>
        /// The tester finished the selected step and recorded its result on it: the result is
        /// listed under its step, as an opened plan lists them, and the next step runs; after the
        /// last step the run ends. The step list is bound to the view, so this runs on its thread.
        /// </summary>
        private void HandleTestDone(object sender, EventArgs e) => uiDispatcher.InvokeAsync(async () =>
        {
            if (!isRunning) return;
            TestPlanStepViewModel step = CurrentTestPlanItem;
            if (step.TestPlanStep is CrTestPlanStepMeasure measure)
            {
                CrTestPlanStepResult result = measure.Results.Last();
                var resultViewModel = new TestPlanStepResultViewModel { Name = StringTable.Get(35900) + result.ResultNumber.ToString(), ResultNumber = result.ResultNumber, TestPlanStep = step };
                resultViewModel.Channels.AddRange(result.Channels);
                TestPlanItems.Insert(TestPlanItems.IndexOf(step) + 1 + TestPlanItems.OfType<TestPlanStepResultViewModel>().Count(r => r.TestPlanStep == step), resultViewModel);
            }
            if (await SelectTestPlanStepAsync((uint)CurrentTestPlanStepsNumber))
                await RunTestAsync();
            else
                EndRun();
        });

        private async void StopTest(object parameter)
        {
            EndRun();
            await crTester.StopTestAsync();
        }

        /// <summary>
        /// Leaves the running state: the commands follow and the live readings, held while the
        /// test ran, go on.
        /// </summary>
        private void EndRun()
        {
            isRunning = false;
            IsTestPaused = false;
            UpdateCommands();
            pollingTimer.Start();
        }

        /// <summary>
        /// The same command pauses a running test and continues a paused one.
        /// </summary>
        private async void PauseTest(object parameter)
        {
            if (IsTestPaused)
                await crTester.RunTestAsync(testConfig, false);
            else
                await crTester.PauseTestAsync();
            IsTestPaused = !IsTestPaused;
        }

        private async void SelectPreviousTest(object parameter)
        {
            int current = CurrentTestPlanStepsNumber - 1;
            if (current > 0)
                await SelectTestPlanStepAsync((uint)(current - 1));
        }

        private async void SelectNextTest(object parameter)
        {
            int current = CurrentTestPlanStepsNumber - 1;
            if (current + 1 < CurrentTestPlanStepsCount)
                await SelectTestPlanStepAsync((uint)(current + 1));
        }

        /// <summary>
        /// The step at the index among the plan's steps; an index past the end keeps the current
        /// step.
        /// </summary>
        private TestPlanStepViewModel GetTestPlanStep(TestPlanStepViewModel current, uint stepIndex)
        {
            return TestPlanItems.OfType<TestPlanStepViewModel>().ElementAtOrDefault((int)stepIndex) ?? current;
        }

        private async void HandleInjectorChange(object parameter)
        {
            await crTester.SelectNextInjectorAsync();
        }

        /// <summary>
        /// Opens the plan selection when no plan is open, else closes the open plan. Pr and CrUIS
        /// offer their own selection.
        /// </summary>
        public virtual async void OpenOrCloseTestPlan(object parameter)
        {
            if (IsTestPlanOpen)
            {
                ResetTestPlan();
                IsTestPlanOpen = false;
                UpdateCommands();
                return;
            }
            OpenTestPlanSelection(parameter);
        }

        private void Close(object parameter)
        {
            OnRequestShutdow();
        }

        private void Help(object parameter)
        {
            InformationDialogViewModel about = new InformationDialogViewModel();
            about.Message = MainWindowViewModel.VersionString;
            ShowDialog(about);
        }

        /// <summary>
        /// A running test keeps the program open.
        /// </summary>
        public override bool CanShutdown => !isRunning;

        public override async Task ShutdownAsync()
        {
            if (communicator != null)
                await communicator.CloseAsync();
        }

        /// <summary>
        /// Called once by the module's view when it first has a size: the bench is connected then.
        /// </summary>
        public async void Initialize(object sender, EventArgs e)
        {
            if (isInitialized) return;
            isInitialized = true;
            await ConnectCommunicatorAsync();
        }

        /// <summary>
        /// A newly attached view shows the commands as the module's state allows them.
        /// </summary>
        public void onInit()
        {
            UpdateCommands();
        }

        private void PrintTestReport(object sender)
        {
            // F5 opens the report set-up for the results of the test.
            GenerateReport(sender);
        }

        private void OpenCorrectionDialog(object sender)
        {
            // Nothing happens without a tester or with no injectors loaded. The dialog needs
            // CurrentInjector further down.
            if (crTester == null || crTester.Injectors.Count() < 1) return;
            // The screen button passes the selected item, the keys and the F-key bar none: then
            // the selection is meant. Anything but a step is silently ignored.
            if (!((sender as TestPlanItemViewModel ?? SelectedTestPlanItem) is TestPlanStepViewModel tpsvm)) return;
            // A step without a corrections object gets one here, before the dialog opens, so the
            // dialog always edits a non-null object on the step.
            if (tpsvm.TestPlanStep.CorrectionsObject == null) tpsvm.TestPlanStep.CreateCorrectionObject(null);
            var checkCorrectionsDVM = new CorrectionDialogViewModel();
            checkCorrectionsDVM.StepName = tpsvm.TestPlanStep.Name;
            checkCorrectionsDVM.CorrectionsTarget = tpsvm.TestPlanStep;
            checkCorrectionsDVM.CorrectionsObject = tpsvm.TestPlanStep.CorrectionsObject;
            ShowDialog(checkCorrectionsDVM);
        }

        private void ShowTestInfoDialog(object obj)
        {
            // With no current injector there is nothing to show, so the dialog is not opened.
            if (CurrentInjector == null)
                return;

            string title = Strings.TestInfoTitle;
            // The list order sets the order the dialog receives them in: the injector's own info
            // first, then the info of its test plan.
            List<TestPlanInfo> objects = new List<TestPlanInfo>
            {
                CurrentInjector.TestPlanInfo,
                CurrentInjector.Testplan?.TestplanInfo
            };
            InformationDialogWithTestInfoViewModel informationDialogWithTestInfoViewModel = new InformationDialogWithTestInfoViewModel(title, objects);
            ShowDialog(informationDialogWithTestInfoViewModel);
        }

        #endregion
    }
}
