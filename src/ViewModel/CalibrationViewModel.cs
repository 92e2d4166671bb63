/*
 * Drives a device calibration dialog by turning status events from a Root object into a bindable
 * status string. The constructor creates the Root, passes it the device communicator, subscribes
 * to its status event and starts it. The calibration command runs StartCalibrationAsync, and the
 * close command cancels the Root and drops it. Each status event is read according to
 * Root.StageNum: PRECONDITIONING reads GetCalibrationStatus, and CALIBRATION reads
 * GetFlowMeterCalibrationStatus. A success that follows a running state switches StageNum to the
 * other stage.
 */
namespace Cascade.ViewModel
{
    using Cascade.Model;
    using Cascade.Model.DeviceCommunication;
    using System;
    using System.Windows.Input;
    using DeviceCalibrationStatus = Cascade.Model.DeviceCommunication.CalibrationStatus;

    public class CalibrationViewModel : DialogViewModel
    {
        private Root calibrationRoot;
        private ICommand closeCommand;
        private ICommand calibrationCommand;
        private string calibrationStatus;
        /// <summary>
        /// Each flag is set when its stage reports RUNNING and cleared when a later SUCCESSFUL
        /// moves the stage on. This means success counts as completion only after a measurement was
        /// seen.
        /// </summary>
        private bool injectorCalibrationHandled;
        private bool flowMeterCalibrationHandled;

        public ICommand CloseCommand
        {
            get => closeCommand;
            private set => closeCommand = value;
        }

        public ICommand CalibrationCommand
        {
            get => calibrationCommand;
            private set => calibrationCommand = value;
        }

        public string CalibrationStatus
        {
            get => calibrationStatus;
            set
            {
                calibrationStatus = value;
                // Raised on every assignment, even when the text is unchanged, so bound views
                // always refresh.
                RaisePropertyChanged(nameof(CalibrationStatus));
            }
        }

        public CalibrationViewModel(DeviceCommunicator com)
        {
            injectorCalibrationHandled = false;
            flowMeterCalibrationHandled = false;

            calibrationRoot = Root.Create();
            calibrationRoot.SetMainFlowStartAsync(com);
            // The handler is attached before Start, so status changes raised once the root starts
            // are received.
            calibrationRoot.CalibrationStatusChanged += CalibrationRootCalibrationStatusChanged;
            calibrationRoot.Start();
            CloseCommand = new RelayCommand(OnCloseCommand);
            CalibrationCommand = new RelayCommand(OnCalibrationCommand);
        }

        public override async void Close()
        {
            // Cancels the root's work before the reference is dropped and the base dialog closes.
            calibrationRoot.Cancel();
            calibrationRoot = null;
            base.Close();
        }

        private async void RunCalibration()
        {
            await calibrationRoot.StartCalibrationAsync();
        }

        private void CalibrationRootCalibrationStatusChanged(object sender, EventArgs e)
        {
            // The stage selects which device status is read. Handlers in one stage may change
            // StageNum, so the next event goes to the other branch.
            if (calibrationRoot.StageNum == CalibrationStage.PRECONDITIONING)
            {
                var status = calibrationRoot.GetCalibrationStatus();

                switch (status)
                {
                    case DeviceCalibrationStatus.CALIBRATION_INITIAL_STATE:
                        CalibrationStatus = Texts.WaitingForDevice;
                        break;
                    case DeviceCalibrationStatus.CALIBRATION_RUNNING:
                        CalibrationStatus = Texts.MeasurementInProgress;
                        injectorCalibrationHandled = true;
                        break;
                    case DeviceCalibrationStatus.CALIBRATION_SUCCESSFUL:
                        // For example, the event sequence RUNNING then SUCCESSFUL sets the flag,
                        // shows the finished text and moves to CALIBRATION. SUCCESSFUL with no
                        // earlier RUNNING shows the error text and stays in PRECONDITIONING.
                        if (injectorCalibrationHandled)
                        {
                            CalibrationStatus = Texts.CalibrationFinished;
                            injectorCalibrationHandled = false;
                            calibrationRoot.StageNum = CalibrationStage.CALIBRATION;
                        }
                        else
                        {
                            CalibrationStatus = Texts.Eror;
                        }
                        break;
                    default:
                        // Any other status value is shown by its enum name.
                        CalibrationStatus = calibrationRoot.GetCalibrationStatus().ToString();
                        break;
                }
            }
            else if (calibrationRoot.StageNum == CalibrationStage.CALIBRATION)
            {
                switch (calibrationRoot.GetFlowMeterCalibrationStatus())
                {
                    // In this stage the flow meter's initial state shows the finished text rather
                    // than a waiting message.
                    case DeviceCalibrationStatus.CALIBRATION_INITIAL_STATE:
                        CalibrationStatus = Texts.CalibrationFinished;
                        break;
                    case DeviceCalibrationStatus.CALIBRATION_RUNNING:
                        CalibrationStatus = Texts.MeasurementInProgress;
                        flowMeterCalibrationHandled = true;
                        break;
                    case DeviceCalibrationStatus.CALIBRATION_SUCCESSFUL:
                        // Both branches show the finished text. Only a success seen after RUNNING
                        // resets the flag and returns StageNum to PRECONDITIONING.
                        if (flowMeterCalibrationHandled)
                        {
                            CalibrationStatus = Texts.CalibrationFinished;
                            flowMeterCalibrationHandled = false;
                            calibrationRoot.StageNum = CalibrationStage.PRECONDITIONING;
                        }
                        else
                        {
                            CalibrationStatus = Texts.CalibrationFinished;
                        }
                        break;
                    default:
                        CalibrationStatus = calibrationRoot.GetFlowMeterCalibrationStatus().ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// RunCalibration is async void, so the command returns before calibration completes.
        /// </summary>
        private void OnCalibrationCommand(object arg) => RunCalibration();

        private void OnCloseCommand(object arg) => Close();
    }
}
