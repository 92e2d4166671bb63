/*
 * Uploads a test sequence to the device, starts the run and sets its speed. RunTestAsync uploads
 * through StartTestInternalAsync, then picks one of two run commands from the flag and
 * currentPulseTime. SendSpeedCommandAsync computes a speed and stores it in currentPulseTime. Both
 * methods use isPaused as a busy flag: they return early while it is set, set it themselves, and
 * clear it on each exit that follows.
 */
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Newtonsoft.Json;
using System;
using System.IO.Packaging;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Management;
using System.Net.Sockets;
using System.Resources;

namespace Cascade.Model
{
    public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
    {
        /// <summary>
        /// Passes the current test setting properties along; RunTestAsync stops when this returns
        /// false.
        /// </summary>
        protected override async Task<bool> StartTestInternalAsync(CrTestConfiguration config, bool useOxyBlade)
        {
            return await UploadTestSequenceAsync(config, GetTestSettingProperties(), useOxyBlade);
        }

        /// <summary>
        /// Sends the speed derived from the given value unless another command is pending
        /// </summary>
        /// <returns>Returns true if the speed was already set or the device answered</returns>
        public async Task<bool> SendSpeedCommandAsync(int retries)
        {
            // Another speed or run command holds the flag, so nothing is sent.
            if (isPaused)
                return false;

            isPaused = true;

            int attempt = EmbeddedData.GetInt(61);
            SpeedCommand command = new SpeedCommand();
            command.DeviceName = BaseDeviceName;
            command.Command = StringTable.GetString(52890);
            // The product is taken in int before the cast; for example 125 divided by 10 rounds to
            // 12.5.
            command.Speed = Math.Round((double)(EmbeddedData.GetInt(62) * retries) / attempt, 1);

            // Exact double comparison: an unchanged speed releases the flag without sending.
            if (currentPulseTime == command.Speed)
            {
                isPaused = false;
                return true;
            }

            // The lower bound applies only to the stored value, and the value is stored before the
            // send, so it stays even if no answer comes.
            currentPulseTime = command.Speed;
            if (currentPulseTime < EmbeddedData.GetDouble(5))
                currentPulseTime = EmbeddedData.GetDouble(5);

            DeviceResponse response = await SendCommandAndAwaitResponse(command, EmbeddedData.GetInt(58));
            isPaused = false;

            // A null response yields false.
            return response != null;
        }

        /// <summary>
        /// Configures the test sequence and sends the run command
        /// </summary>
        public async Task RunTestAsync(CrTestConfiguration config, bool flag)
        {
            // Returns before taking the flag, so a null config leaves it untouched.
            if (config == null)
                return;

            if (isPaused)
                return;

            isPaused = true;

            if (!await StartTestInternalAsync(config, false))
            {
                isPaused = false;
                return;
            }
            await Task.Run(() => { });

            DeviceCommand command = new DeviceCommand();
            command.DeviceName = BaseDeviceName;

            // This early return clears isPaused first, so later speed or run commands are still
            // accepted.
            if (RequestedPulseTime > EmbeddedData.GetDouble(0) && flag)
            {
                isPaused = false;
                return;
            }

            // A pulse time equal to the value at index 0 is replaced before the command is chosen.
            if (currentPulseTime == EmbeddedData.GetDouble(0))
                currentPulseTime = EmbeddedData.GetDouble(19);

            // The first command needs both the flag and a pulse time at or above the same lower
            // bound used for speeds.
            command.Command = (flag && currentPulseTime >= EmbeddedData.GetDouble(5)
                ? StringTable.GetString(62858)
                : StringTable.GetString(62864));

            DeviceResponse response = await SendCommandAndAwaitResponse(command, EmbeddedData.GetInt(58));
            // The started test reports its done once.
            TestDoneAllowedToTrigger = true;
            // Cleared whatever the response was.
            IsStopped = false;
            isPaused = false;
        }

        private async void SendDeviceCommand(bool enable)
        {
            DeviceCommand command = new DeviceCommand();
            command.DeviceName = StringTable.GetString(63286);
            // Picks one of two command strings for a fixed device name.
            command.Command = enable ? StringTable.GetString(63345) : StringTable.GetString(63244);

            DeviceResponse response = await SendCommandAndAwaitResponse(command, EmbeddedData.GetInt(58));
        }
    }
}
