/*
 * A view model for a firmware update dialog that shows two firmware dates, one read from the
 * product and one from the transfer service, runs an upload, and builds a running status text as
 * it goes. The constructor wraps the communicator in a transfer service, subscribes to its state
 * and message events, and starts the device date read without awaiting it. Start clears the
 * status, disables both commands and starts the upload. Each state event then appends a localized
 * line. Only the DONE and FAILED states enable the commands again.
 */
using System;
using System.Windows;

using Cascade.ViewModel;
using Cascade.ViewModel.Commands;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    internal sealed class FirmwareUpdateDialog : DialogViewModel
    {
        private RelayCommand _Start;
        private RelayCommand _CloseB;
        private DeviceTransferService _Communicator;
        private string _Status = "";
        /// <summary>
        /// Both dates hold the default DateTime until their property is set, and bindings see that
        /// value first.
        /// </summary>
        private DateTime _CurrentFirmwareDate = new DateTime();
        private DateTime _EmbeddedFirmwareDate = new DateTime();
        private Product product = null;

        public RelayCommand Start
        {
            get { return _Start; }
            set { _Start = value; }
        }

        public RelayCommand CloseB
        {
            get { return _CloseB; }
            set { _CloseB = value; }
        }

        public string Status
        {
            get { 
                return _Status; 
            }
            set
            {
                _Status = value;
                RaisePropertyChanged("Status");
            }
        }

        public DateTime CurrentFirmwareDate
        {
            get { return _CurrentFirmwareDate; }
            set 
            { 
                _CurrentFirmwareDate = value;
                RaisePropertyChanged("CurrentFirmwareDate");
            }
        }

        public DateTime EmbeddedFirmwareDate
        {
            get { return _EmbeddedFirmwareDate; }
            set
            {
                _EmbeddedFirmwareDate = value;
                RaisePropertyChanged("EmbeddedFirmwareDate");
            }
        }

        /// <summary>
        /// async void, so a date the device gives that cannot be read is shown in the status
        /// instead of escaping.
        /// </summary>
        private async void RetrieveCurrFwDateClick()
        {
            try
            {
                // When the read fails, the exception message replaces the whole status text.
                // CurrentFirmwareDate then keeps its default value.
                DateTime date = await product.GetFirmwareDate();
                CurrentFirmwareDate = date;
            }
            catch (Exception ex)
            {
                Status = ex.Message;
            }
        }

        public FirmwareUpdateDialog(DeviceCommunicator communicator, Product cprod) : base()
        {
            // The service wraps the communicator given here. Both handlers are attached before any
            // upload can start, so no state change goes unreported.
            _Communicator = new DeviceTransferService(communicator);
            product = cprod;
            Title = Localizer.GetLocalized("stdFirmwareUpdate");
            _Communicator.StateChanged += new EventHandler(FwuploadPropChanged);
            _Communicator.MessageReceived += new EventHandler(FwuploadMessage);
            // The embedded date is read once here and is not refreshed later.
            EmbeddedFirmwareDate = _Communicator.EmbeddedFirmwareDate;

            Start = new Commands.RelayCommand(StartUpload);
            CloseB = new Commands.RelayCommand(CloseDialog);

            // Not awaited, so the constructor returns before the device answers.
            // CurrentFirmwareDate changes later through its property-changed notification.
            RetrieveCurrFwDateClick();
        }

        private void FwuploadMessage(object sender, EventArgs e)
        {
            // Messages are joined with a space, not a newline, so they continue the current status
            // line.
            Status = Status + " " + _Communicator.LastMessage;
        }

        private void FwuploadPropChanged(object sender, EventArgs e)
        {
            // Each branch appends to the existing status text rather than replacing it. States not
            // listed here change nothing.
            switch (_Communicator.CurrentFwUploadState)
            {
                case ul_status.FIND_PORT:
                    Status = Status + Environment.NewLine + Localizer.GetLocalized("stdWaitingForProgrammingPort");
                    break;
                case ul_status.ENTER_BOOTLOADER:
                    // This is the only step added with no newline or space before it, so its text
                    // runs straight on from the previous text.
                    Status = Status + Localizer.GetLocalized("stdEnteringBootLoaderMode");
                    break;
                case ul_status.GET_CHIP_ID:
                    Status = Status + Environment.NewLine + Localizer.GetLocalized("stdReadingChipId");
                    break;
                case ul_status.UPLOAD_INIT:
                    Status = Status + Environment.NewLine + Localizer.GetLocalized("stdInitializingUpload");
                    break;
                case ul_status.WRITE_FW:
                    Status = Status + Environment.NewLine + Localizer.GetLocalized("stdWritingFirmware");
                    break;
                case ul_status.CHECK_FW:
                    Status = Status + Environment.NewLine + Localizer.GetLocalized("stdCheckingFirmware");
                    break;
                case ul_status.REBOOT:
                    Status = Status + Environment.NewLine + Localizer.GetLocalized("stdAttemptingReboot");
                    break;
                case ul_status.DONE:
                    Status = Status + Environment.NewLine + Localizer.GetLocalized("stdFirmwareUploadSucceeded");
                    // The Start and Close commands were disabled in StartUpload and are enabled
                    // again only here and in the FAILED branch.
                    Start.IsEnabled = true;
                    CloseB.IsEnabled = true;
                    break;
                case ul_status.FAILED:
                    Status = Status + Environment.NewLine + Localizer.GetLocalized("stdUploadFailed");
                    Start.IsEnabled = true;
                    CloseB.IsEnabled = true;
                    break;
            }
        }

        private void StartUpload(object obj)
        {
            // Clearing the status first means each run shows only its own progress. Both commands
            // are disabled before the upload starts, so neither can run again until the service
            // reports DONE or FAILED.
            Status = "";
            CloseB.IsEnabled = false;
            Start.IsEnabled = false;
            _Communicator.StartUpload();
        }

        private void CloseDialog(object obj)
        {
            Close();
        }

    }//class
}//ns
