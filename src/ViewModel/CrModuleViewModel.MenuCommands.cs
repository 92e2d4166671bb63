/*
 * Handles the CR module's menu commands and holds its relaxed-tolerance flags. ProcessMenuCommand
 * maps each menu item either to a dialog, which is queued on the UI dispatcher, or to writing
 * results through the tester. Of the tolerance flags, only AllowRelaxedTolerances changes the
 * Coder's calculation options; the other two just store the value and notify.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        public bool AllowRelaxedTolerances
        {
            get => allowRelaxedTolerances;
            set
            {
                allowRelaxedTolerances = value;
                // Turning the flag on adds ALLOW_WIDER_TOLERANCES to the Coder's options, and
                // turning it off removes it, so the list follows the flag.
                if (value)
                {
                    // The Contains check stops duplicates: setting true twice still leaves one
                    // entry.
                    if (!Coder.CalculationOptions.Contains(CodeCalulationOptions.ALLOW_WIDER_TOLERANCES))
                    {
                        Coder.CalculationOptions.Add(CodeCalulationOptions.ALLOW_WIDER_TOLERANCES);
                    }
                }
                else
                {
                    // RemoveAll drops every copy, so the option is gone even if something else
                    // added it more than once.
                    Coder.CalculationOptions.RemoveAll(a => a.Equals(CodeCalulationOptions.ALLOW_WIDER_TOLERANCES));
                }
                OnPropertyChanged(nameof(AllowRelaxedTolerances));
            }
        }
        public bool BoschRelaxedTolerances
        {
            get => boschRelaxedTolerances;
            set
            {
                // Unlike AllowRelaxedTolerances, this setter does not touch
                // Coder.CalculationOptions.
                boschRelaxedTolerances = value;
                OnPropertyChanged(nameof(BoschRelaxedTolerances));
            }
        }
        public bool ValderiaRelaxedTolerances
        {
            get => valderiaRelaxedTolerances;
            set
            {
                valderiaRelaxedTolerances = value;
                OnPropertyChanged(nameof(ValderiaRelaxedTolerances));
            }
        }

        public override void ProcessMenuCommand(object sender)
        {
            // Items not handled below fall to default and do nothing.
            switch ((CrModuleMenuItems)sender)
            {
                // BeginInvoke queues the dialog on the UI thread and returns at once, so
                // ProcessMenuCommand does not wait for the dialog.
                case CrModuleMenuItems.Tasks: uiDispatcher.BeginInvoke(new Action(this.ShowTaskList), DispatcherPriority.Normal); break;
                case CrModuleMenuItems.Response: uiDispatcher.BeginInvoke(new Action(this.ShowResponse), DispatcherPriority.Normal); break;
                case CrModuleMenuItems.Options: uiDispatcher.BeginInvoke(new Action(this.OpenOptionsWindow), DispatcherPriority.Normal); break;
                // This item bypasses the dispatcher and starts the write on the calling thread.
                case CrModuleMenuItems.Generatec3iresults: this.Generatec3iresults(); break;
                default: return;
            }
        }
        private void ShowTaskList()
        {
            TaskListViewModel taskListViewModel = new TaskListViewModel(this.modelRoot);
            taskListViewModel.ShowModal = true;
            ShowDialog(taskListViewModel);
        }
        private void ShowResponse()
        {
            // The settings of the device that drives the injectors, as read at connect; First
            // throws if that device gave none.
            EEPROMDeviceViewModel injector = Settings.AllSettings.First(a => a.DeviceInstance == crTester.StimulationDevice);
            ResponseGraphDialogViewModel responseGraphDialogViewModel = new ResponseGraphDialogViewModel(communicator, crTester.Injectors, injector);
            responseGraphDialogViewModel.ShowModal = true;
            ShowDialog(responseGraphDialogViewModel);
        }
        private void OpenOptionsWindow()
        {
            // With no settings store there is nothing to edit, so no window opens.
            if (settingsStore == null)
            {
                return;
            }
            SoftwareOptionsViewModel shiftViewModel = new SoftwareOptionsViewModel(settingsStore.StoredSettings);
            ShowDialog(shiftViewModel);
        }

        private async void Generatec3iresults()
        {
            // The write is awaited, so the menu handler returns before the device write finishes.
            int result = await this.crTester.WriteC3IResults(communicator);
        }
    }
}
