/*
 * Handles module lifecycle and device events: deactivation or closing stops the polling timer,
 * closing writes test data back to the tester, communication errors raise a modal dialog, and each
 * status report resends the stored static settings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;
using Cascade.Resources;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        public async void OnIsActiveChanged(object sender, EventArgs e)
        {
            // Only the switch to inactive does work here; becoming active again does not restart
            // polling.
            if (!isActive)
            {
                debuglogger.LogMessage(string.Concat(StringTable.rnf(35072), isActive.ToString()));
                pollingTimer.Stop();
                await ShutdownAsync();
            }
        }

        public async Task DisableAdjustments()
        {
            await crTester.SetTestDataAsync(testConfig, false);
        }

        public async void OnCommunicationErrorCodeEventArgsReceived(object sender, EventArgs e)
        {
            var args = e as CommunicationErrorCodeEventArgs;
            var dialog = new InformationDialogViewModel();
            dialog.Message = string.Concat("Device Name: ", args.DeviceName, "\r\nCommand: ", args.Command, "\r\nCode: ", args.Code);
            dialog.ShowModal = true;

            // The dialog's text is replaced and the current run cancelled only when all three
            // conditions hold together.
            if (args.DeviceName != "Osprey HS Calibration Unit" && args.Command != "TakeStableMeasurement" && args.Code == EmbeddedData.GetInt(69))
            {
                dialog.Message = StringTable.rnf(35868);
                cancellationSource.Cancel();
            }

            ShowDialog(dialog);
        }

        public async void OnClosed(object sender, EventArgs e)
        {
            pollingTimer.Stop();
            // Closing writes with the collected property infos and true, unlike
            // DisableAdjustments, which passes false.
            await crTester.SetTestDataAsync(testConfig, propertyInfos, true);
            // The list is emptied only after the write completes.
            propertyInfos.Clear();
        }

        public async void OnCrStatusReceived(object sender, EventArgs e)
        {
            await crTester.SendStaticSettings(settingsStore.StoredSettings);
        }
    }
}
