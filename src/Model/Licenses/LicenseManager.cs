using Cascade.Model.DeviceCommunication;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Cascade.Model.Licenses
{
    /// <summary>
    /// Reads and writes the licences the tester device holds. The device alone decides whether a
    /// licence written to it is valid; nothing here makes or checks a key.
    /// </summary>
    public class LicenseManager
    {
        private readonly Root root;

        /// <summary>
        /// The device's unique code, as reported by the last licence read.
        /// </summary>
        public string UniqueCode { get; private set; }

        /// <summary>
        /// The licences sit with the device's root, reached through the root's own link to coms.
        /// </summary>
        public LicenseManager(DeviceCommunicator coms, Root root)
        {
            this.root = root;
        }

        /// <summary>
        /// Reads the unique code and the licences from the device; no answer gives an empty list
        /// and leaves UniqueCode as it was.
        /// </summary>
        public async Task<List<License>> ActuateGetLicense()
        {
            LicenseResponse response = await Send("GET", null);
            if (response == null) return new List<License>();
            UniqueCode = response.UniqueCode;
            return response.Licenses ?? new List<License>();
        }

        /// <summary>
        /// Writes one licence to the device. Returns whether the device took it: a refusal is an
        /// error code, which the communicator reports and answers with null; it is logged here too.
        /// </summary>
        public async Task<bool> AddLicenseToDevice(License license)
        {
            LicenseResponse response = await Send("ADD", license.LicenseString);
            if (response != null) return true;
            LogService.Log(LogLevel.Warning, "License refused by the device: " + license.LicenseString, null);
            return false;
        }

        /// <summary>
        /// Packs the command code, the date and the name into the licence text the device command
        /// carries: two hex digits, yyyyMMdd, then the name. It holds no secret and no signature.
        /// </summary>
        public Task<License> GenerateLicense(LicenseCommands command, string name, DateTime date)
        {
            License license = new License();
            license.LicenseString = ((byte)command).ToString("X2") + date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + name;
            return Task.FromResult(license);
        }

        public Task<License> GenerateLicense(LicenseCommands command, string name, int year, int month)
        {
            return GenerateLicense(command, name, new DateTime(year, month, 1));
        }

        /// <summary>
        /// Clears the licence store of the device.
        /// </summary>
        public async Task resetLicense()
        {
            await Send("RESET", null);
        }

        private async Task<LicenseResponse> Send(string action, string licenseString)
        {
            LicenseCommand command = new LicenseCommand();
            command.DeviceName = Root.DeviceName;
            command.Command = "LICENSE";
            command.Action = action;
            command.LicenseString = licenseString;
            return await root.SendCommandWaitForResultAsync<LicenseResponse>(command);
        }
    }
}
