/*
 * Sends test commands to the device for a CrTester. One path uploads a test configuration and then
 * a start or reset command. The other releases flow measurement. Both build a DeviceCommand and
 * treat a null reply or a nonzero Code as failure. The start path reports the failing step through
 * CommandErrorResult. Only after both sends succeed does it mark the test active, start a device
 * session and re-enable polling at flowRateLow.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.ViewModel;

namespace Cascade.Model
{
    public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
    {
        public enum CommandErrorResult
        {
            SEND_OK = 0,
            CONFIG_SEND_ERROR = 1,
            START_SEND_ERROR = 2,
            OTHER_ERROR = 3,
            NoControl = 4,
            Busy = 5,
            TestNotReady = 6,
            /// <summary>
            /// NoError is an alias with the value 0, so it compares equal to SEND_OK.
            /// </summary>
            NoError = SEND_OK
        }

        public async Task<CommandErrorResult> SendTestConfigurationCommandAsync(CrTestConfiguration testconfig, bool isResetting)
        {
            // The sequence counter and test state are reset before the null check, so even a null
            // configuration clears them.
            sequenceId = 0;
            ResetTestState();

            if (testconfig == null)
            {
                return CommandErrorResult.OTHER_ERROR;
            }
            // Polling stays off on every early return below; only the success path turns it back
            // on.
            IsDevicePollingEnabled = false;
            var confok = await SendTestconfigurationAsync(testconfig, false);
            {
                if (!confok)
                {
                    return CommandErrorResult.CONFIG_SEND_ERROR;
                }
                SetCorrectionConfigMode(0);
            }
            try
            {
                var cmd = new DeviceCommand();
                cmd.Command = "TEST_COMMAND";
                // The command name is the same either way; only the action tells the device to
                // reset or start.
                cmd.Action = isResetting ? "RESET" : "START";

                dbg.Log("Sending Start Test Command");

                var devicerespons = await Communicator.SendCommandWaitForResultAsync(cmd, 5000);
                if (devicerespons == null || devicerespons.Code != 0)
                {
                    return CommandErrorResult.START_SEND_ERROR;
                }
            }

            catch
            {
                dbg.Log("Exception when sending Activate Test Command to Device.");
                return CommandErrorResult.OTHER_ERROR;
            }
            IsTestActive = true;
            StartDeviceSession();
            PollingFrequency = flowRateLow;
            TestDoneAllowedToTrigger = true;
            IsDevicePollingEnabled = true;
            return CommandErrorResult.SEND_OK; 
        }




        public async Task<bool> SendReleaseFlowMeasurementCommandAsync()
        {
            if (!IsConnected)
            {
                return false;
            }
            // IsTestActive is cleared before sending, so it stays false even when the release
            // fails.
            IsTestActive = false;
            {
                var cmd = new DeviceCommand();
                cmd.Command = "RELEASE_FLOW_MEASUREMENT";
                cmd.Action = "RELEASE";

                var deviceResponse = await Communicator.SendCommandWaitForResultAsync(cmd, 5000);
                if (deviceResponse == null || deviceResponse.Code != 0)
                {
                    return false;
                }
            }

            IsDevicePollingEnabled = false;
            StartDeviceSession();
            return true;
        }

    }
}
