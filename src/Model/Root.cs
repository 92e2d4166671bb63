/*
 * Mirrors the state of the device addressed as "root". Each Poll awaits three reads in turn: the
 * calibration status, the task list, then heap and stack. It caches the results and raises an
 * event only when a cached value changes. Start, startIO and Cancel switch polling through
 * IsDevicePollingEnabled, and the constructor sets PollingFrequency to 500 with both calibration
 * statuses undefined. StartCalibrationAsync stands apart from polling and sends one float
 * reference chosen by StageNum. Failures in the calibration and task list reads are logged and
 * swallowed, while an exception from the memory read leaves Poll.
 */
using Cascade.Model.DeviceCommunication;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Cascade.Model
{
    public class Root : DevicePollerBase
    {
        public event EventHandler CalibrationStatusChanged;
        public event EventHandler HeapFreeChanged;
        public event EventHandler MemoryStatusChanged;
        public const string DeviceName = "root";
        /// <summary>
        /// Public field that StartCalibrationAsync reads to choose the start reference; the
        /// constructor sets it to PRECONDITIONING.
        /// </summary>
        public CalibrationStage StageNum;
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
            // Copying the delegate to a local means an unsubscribe on another thread between the
            // null check and the call cannot leave a null to invoke.
            var handler = CalibrationStatusChanged;
            if (handler == null) return;
            handler(this, null);
        }

        /// <summary>
        /// A heap change raises both HeapFreeChanged and MemoryStatusChanged, while a change in
        /// stack alone raises neither.
        /// </summary>
        private void OnHeapFreeChanged()
        {
            var handler = HeapFreeChanged;
            if (handler != null)
                handler(this, null);
            var handler2 = MemoryStatusChanged;
            if (handler2 == null) return;
            handler2(this, null);
        }

        public void EnableStatusPolling()
        {
            // Both methods register or unregister this instance with the communicator's polling.
            IsDevicePollingEnabled = true;
        }
        public void DisableStatusPolling()
        {
            IsDevicePollingEnabled = false;
        }

        public Root()
        {
            StageNum = CalibrationStage.PRECONDITIONING;
            CalibrationStatus = CalibrationStatus.CALIBRATION_NOT_DEFINED;
            CalibrationStatus2 = CalibrationStatus.CALIBRATION_NOT_DEFINED;
            PollingFrequency = 500;
        }



        /// <summary>
        /// Each poll refreshes calibration status, the task list and the free heap and stack.
        /// </summary>
        public override async Task Poll()
        {
            // The three reads run one after another, and each is awaited before the next command
            // is sent.
            await ReadCalibrationStatus();
            await GetTaskList();
            await GetMemoryStatus();
        }

        /// <summary>
        /// Starts the status polling of the root device.
        /// </summary>
        public void startIO() => EnableStatusPolling();

        /// <summary>
        /// A root of its own, as a calibration dialog uses while it is open.
        /// </summary>
        public static Root Create() => new Root();

        /// <summary>
        /// Sets the link the calibration runs over.
        /// </summary>
        public void SetMainFlowStartAsync(DeviceCommunicator com) => Communicator = com;

        public void Start() => EnableStatusPolling();

        public void Cancel() => DisableStatusPolling();

        /// <summary>
        /// Status of the first (injector) stage, as last polled.
        /// </summary>
        public CalibrationStatus GetCalibrationStatus() => CalibrationStatus;

        /// <summary>
        /// Status of the second (flow meter) stage, as last polled.
        /// </summary>
        public CalibrationStatus GetFlowMeterCalibrationStatus() => CalibrationStatus2;

        public int DpsGetFreeHeap() => HeapFree;

        public int DpsGetFreeStack() => StackFree;

        /// <summary>
        /// This is null until the first GetTaskList. After that, the same list instance is cleared
        /// and refilled on every poll, so anyone holding the reference sees its contents change.
        /// </summary>
        public List<TaskListTask> TaskList;

        public event EventHandler TaskListChanged;

        private void OnTaskListUpdated() => TaskListChanged?.Invoke(this, null);

        private async Task GetMemoryStatus()
        {
            DeviceCommand heapCmd = new DeviceCommand { DeviceName = DeviceName, Command = "HeapFree" };
            DeviceCommand stackCmd = new DeviceCommand { DeviceName = DeviceName, Command = "StackFree" };
            HeapFreeResponse heap = await Communicator.SendCommandWaitForResultAsync<HeapFreeResponse>(heapCmd);
            StackFreeResponse stack = await Communicator.SendCommandWaitForResultAsync<StackFreeResponse>(stackCmd);
            // The stack value is stored without an event, so readers only see it on their next
            // read of StackFree or DpsGetFreeStack.
            if (stack != null) _stackFree = stack.StackFree;
            // A null heap reply or an unchanged value returns without an event. For example, with
            // HeapFree still 0 from construction, a reply of 1200 stores 1200 and fires both
            // events, a later 1200 fires nothing, and a reply of 0 never fires.
            if (heap == null || heap.HeapFree == HeapFree) return;
            HeapFree = heap.HeapFree;
            OnHeapFreeChanged();
        }

        private async Task GetTaskList()
        {
            if (TaskList == null)
                TaskList = new List<TaskListTask>();
            DeviceCommand tasklist_cmd = new DeviceCommand();
            tasklist_cmd.Initialize();
            tasklist_cmd.WriteUnsignedShort(0x0A);
            // Clearing happens before the send, so if the reply is null or the send throws,
            // TaskList is left empty and TaskListChanged is not raised.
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
                    // This is raised once per non-null reply, even when the tasks match the
                    // previous poll.
                    OnTaskListUpdated();
                }
            }
            catch (Exception ex)
            {
                LogService.Log(LogLevel.Error, "Failed to get task list", ex);
            }


        }

        public async Task StartCalibrationAsync()
        {
            
            DeviceCommand Calibration_cmd = new DeviceCommand();
            Calibration_cmd.Initialize();
            
            // StageNum 0 (CALIBRATION) selects the second stage's start reference; any other value, including
            // the default 1, uses ref_start.
            if (StageNum == 0)
            {
                Calibration_cmd.WriteFloat(Cascade.Model.Settings.AppSettings.Instance.ref_start_stage2);
            }
            else Calibration_cmd.WriteFloat(Cascade.Model.Settings.AppSettings.Instance.ref_start);

            try
            {
                // The reply is not inspected, and failures are logged but not rethrown, so the
                // returned task completes normally either way.
                DeviceResponse response = await this.SendCommandWaitForResultAsync<DeviceResponse>(Calibration_cmd, 5000);
            }
            catch (Exception ex)
            {
                LogService.Log(LogLevel.Error, "Failed to start calibration", ex);
            }

        }



        private async Task ReadCalibrationStatus()
        {
            DeviceCommand cmd = new DeviceCommand();
            cmd.Initialize();
            cmd.WriteUnsignedShort(0x02);


            try
            {
                RootCalibrationStatusResponse resp = await this.SendCommandWaitForResultAsync<RootCalibrationStatusResponse>(cmd);
                bool currentHasChanged = false;
                // A null reply leaves both cached statuses as they were.
                if (resp != null)
                {
                    // Both stages are compared before notifying, so a poll in which one or both
                    // statuses change raises CalibrationStatusChanged exactly once.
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
                
                // The catch resets both stages without raising CalibrationStatusChanged, so
                // subscribers keep showing the last status until a later successful poll finds a
                // difference.
                CalibrationStatus = CalibrationStatus.CALIBRATION_NOT_DEFINED;
                CalibrationStatus2 = CalibrationStatus.CALIBRATION_NOT_DEFINED;
            }
        }
    }
}
