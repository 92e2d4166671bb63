using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Resources;
using System;
using System.Windows.Threading;
using Cascade.Model.Coding;
using System.Windows;
using System.Windows.Interop;
using Cascade.View;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        public double ActualHighVoltageLevel { get { return highVoltageLevel2; } private set { highVoltageLevel2 = value; NotifyPropertyChanged(nameof(ActualHighVoltageLevel)); } }

        public double ActualLowVoltageLevel { get { return lowVoltageLevel2; } private set { lowVoltageLevel2 = value; NotifyPropertyChanged(nameof(ActualLowVoltageLevel)); } }

        public String CrTesterConnectionPort { get { return connectionMessage; } set { connectionMessage = value; NotifyPropertyChanged(nameof(CrTesterConnectionPort)); } }
        public ConnectionStateEnum CrTesterConnectionState { get { return connectionState; } set { connectionState = value; NotifyPropertyChanged(nameof(CrTesterConnectionState)); } }
        /// <summary>
        /// async void, so exceptions thrown after an await are not returned to the event raiser;
        /// only the CONNECTED state is acted on, other states fall through with nothing done.
        /// </summary>
        protected virtual async void On_comms_established(object sender, EventArgs e)
        {
            Int32 versionValue;
            // The communicator raises plain EventArgs; crTester is the one the constructor made for it.
            switch (communicator.ConnectionState)
            {
                case ConnectionStateEnum.CONNECTED:

                    //Get the firmware version number
                    InterfaceVersionCommand crTesterFwVersionCommand = new InterfaceVersionCommand { DeviceName = CrTester.DeviceName };
                    // The version query must finish before the adjustments so the two reach the
                    // tester in this order.
                    DeviceResponse info = await communicator.SendCommandWaitForResultAsync(crTesterFwVersionCommand);
                    if (info != null && info.Code == 0)
                    {
                        // A parsed version goes into a local that is not kept, so only a parse
                        // failure has any visible effect, a log line.
                        if (!Int32.TryParse(info.Response, out versionValue))
                            debuglogger.LogMessage("Warning! Couldn't parse FirmwareVersion = \"" + info.Response + "\"");
                    }
                    else debuglogger.LogMessage("Warning! Couldn't get FirmwareVersion");

                    // Adjustments are applied even when the version query failed or did not parse.
                    ApplyStoredAdjustments(this, EventArgs.Empty);
                    // The licences are read once the tester answers; the coding gate follows them.
                    await LicenseManagerViewModel.ReadLicensesStatus();
                    // The screen takes the connected tester on the UI thread.
                    uiDispatcher.BeginInvoke(new Action(On_connect), DispatcherPriority.Normal);
                    break;
            }
        }
        private void ShowPulse()
        {
            // The default profile is assigned before the early return, so CrUISModuleViewModel
            // instances also end up with a non-null CurrentPulseProfile.
            if (CurrentPulseProfile == null)
                CurrentPulseProfile = new CrPulseProfileBoschSolenoid();
            if (this is CrUISModuleViewModel)
                return;
            PulseSimpleGraphDialogViewModel pulseVm = new PulseSimpleGraphDialogViewModel(communicator, CurrentPulseProfile, crTester.Injectors);
            // Non-modal, so the graph stays open alongside the module view.
            pulseVm.ShowModal = false;
            ShowDialog(pulseVm);
        }
    }
}
