using Cascade.Model.DeviceCommunication;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Cascade.Model
{
    public class Root : DevicePollerBase
    {
        public event EventHandler CalibrationStatuschanged;
        public event EventHandler HeapFreeChanged;
        public event EventHandler MemoryStatusChanged;
        public const string DeviceName = "root";
        public int StageNum;
        private CalibrationStatus _calibrationStatus;
        public CalibrationStatus CalibrationStatus
        {
            get { return _calibrationStatus; }
            private set { _calibrationStatus = value; }
        }
        private CalibrationStatus _calibrationStatus2;
        public CalibrationStatus CalibrationStatus2
        {
            get { return _calibrationStatus2; }
            private set { _calibrationStatus2 = value; }
        }
        private int _heapFree;
        public int HeapFree
        {
            get { return _heapFree; }
            private set { _heapFree = value; }
        }
        private int _stackFree;

        public int StackFree
        {
            get { return _stackFree; }
        }

        private void OnCalibrationStatusChanged()
        {
            // Copying the delegate first keeps a concurrent unsubscribe from nulling it between
            // the check and the call.
            var handler = CalibrationStatuschanged;
            if (handler == null) return;
            handler(this, null);
        }

        private void OnHeapFreeChanged()
        {
            var handler = HeapFreeChanged;
            if (handler != null)
                handler(this, null);
            // MemoryStatusChanged fires on every heap change, even when HeapFreeChanged has no
            // subscribers.
            var handler2 = MemoryStatusChanged;
            if (handler2 == null) return;
            handler2(this, null);
        }

        public void EnableStatusPolling()
        {
            // Both methods act on the poller registered for this instance in DevicePollerManager.
            var task = DevicePollerManager.GetDevicePoller(this);
            task.EnableForPolling();
        }
        public void DisableStatusPolling()
        {
            var task = DevicePollerManager.GetDevicePoller(this);
            task.DisableForPolling();
        }

        public Root()
        {
            StageNum = 1;
            CalibrationStatus = CalibrationStatus.CALIBRATION_NOT_DEFINED;
            CalibrationStatus2 = CalibrationStatus.CALIBRATION_NOT_DEFINED;
            // Poll interval for this device, read by the poller base.
            PollingFrequency = 500;
        }



        /// <summary>
        /// Each poll only refreshes calibration status; the task list is never read here.
        /// </summary>
        public override async Task Poll()
        {
            await GetCalibrationStatus();
        }

        public List<TaskListTask> TaskList;

        private async Task GetTaskList()
        {
            if (TaskList == null)
                TaskList = new List<TaskListTask>();
            DeviceCommand tasklist_cmd = new DeviceCommand();
            tasklist_cmd.Initialize();
            tasklist_cmd.WriteUnsignedShort(0x0A);
            // The list is cleared before sending, so a failed or null reply leaves it empty rather
            // than stale, and OnTaskListUpdated is then not raised.
            TaskList.Clear();
            try
            {
                TaskListResponse taskListResponse = await this.SendCommandWaitForResultAsync<TaskListResponse>(tasklist_cmd);
                if (taskListResponse != null)
                {
                    foreach (TaskListTask t in taskListResponse.Tasks)
                    {
                        TaskList.Add(t);
                    }
                    OnTaskListUpdated();
                }
            }
            catch (Exception ex)
            {
                LogService.Log(LogLevel.Error, "Failed to get task list", ex);
            }


        }

        public async Task StartCalibration()
        {
            
            DeviceCommand Calibration_cmd = new DeviceCommand();
            Calibration_cmd.Initialize();
            
            // StageNum 0 selects the second stage's start reference; any other value, including
            // the default 1, uses ref_start.
            if (StageNum == 0)
            {
                Calibration_cmd.WriteFloat(Settings.AppSettings.Instance.ref_start_stage2);
            }
            else Calibration_cmd.WriteFloat(Settings.AppSettings.Instance.ref_start);

            try
            {
                // Waits up to 5000 for the reply; the response is not inspected, so only an
                // exception marks the start as failed.
                DeviceResponse response = await this.SendCommandWaitForResultAsync<DeviceResponse>(Calibration_cmd, 5000);
            }
            catch (Exception ex)
            {
                LogService.Log(LogLevel.Error, "Failed to start calibration", ex);
            }

        }



        private async Task GetCalibrationStatus()
        {
            DeviceCommand cmd = new DeviceCommand();
            cmd.Initialize();
            cmd.WriteUnsignedShort(0x02);


            try
            {
                RootCalibrationStatusResponse resp = await this.SendCommandWaitForResultAsync<RootCalibrationStatusResponse>(cmd);
                // Both stages are compared before firing, so a poll where both change raises the
                // event once, not twice.
                bool currentHasChanged = false;
                // A null response leaves both statuses untouched and raises nothing.
                if (resp != null)
                {
                    if (CalibrationStatus != resp.State)
                    {
                        CalibrationStatus = resp.State;
                        currentHasChanged = true;
                    }
                    if (CalibrationStatus2 != resp.State2)
                    {
                        CalibrationStatus2 = resp.State2;
                        currentHasChanged = true;
                    }

                    if (currentHasChanged) OnCalibrationStatusChanged();
                }
            }
            catch (Exception ex)
            {
                LogService.Log(LogLevel.Error, "Failed to get device calibration status", ex);
                
                // The catch resets both stages without raising CalibrationStatuschanged, so
                // subscribers keep showing the last status until a later successful poll finds a
                // difference.
                CalibrationStatus = CalibrationStatus.CALIBRATION_NOT_DEFINED;
                CalibrationStatus2 = CalibrationStatus.CALIBRATION_NOT_DEFINED;
            }
        }
    }
}
