using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Licenses;
using Cascade.Resources;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Input;

namespace Cascade.ViewModel
{
    public partial class LicenseManagerViewModel : DialogViewModel
    {
        public LicenseManagerViewModel(DeviceCommunicator coms, Root root)
        {
            Title = "License Manager";
            CloseCommand = new RelayCommand(CloseDialog);
            GenerateLicenseCommand = new RelayCommand(GenerateLicense);
            AddLicenseFromStringCommand = new RelayCommand(AddLicenseFromString);
            AddLicenseButtonCommand = new RelayCommand(SetPassWordPopup);
            DeleteLicenseButtonCommand = new RelayCommand(HelpPopup);
            SetSerialCommand = new RelayCommand(SetSerial);
            SelectFileCommand = new RelayCommand(SelectFile);
            KeyProcessCommand = new RelayCommand(RestrictedAreaPopup);
            // Debug options start hidden whenever the dialog is built.
            LicenseDebugOptionsVisible = false;

            licenseManager = new LicenseManager(coms, root);

            // Replaces any inherited key bindings so that Alt+L is the only shortcut, and it
            // closes the dialog.
            InputBindings.Clear();
            InputBindings.Add(new KeyBinding(CloseCommand, Key.L, ModifierKeys.Alt));

            // The initial read of the device is started without being awaited, so the constructor
            // returns before the license list and unique code are filled in.
            ReadLicensesStatus();
        }

        /// <summary>
        /// Wraps raw text in a License object and writes it to the device without refreshing the
        /// list; callers read the status themselves afterwards.
        /// </summary>
        private async Task AddLicenseString(string licenseString)
        {
            License license = new License();
            license.LicenseString = licenseString;
            // A licence the device refuses is reported on screen.
            if (!await licenseManager.AddLicenseToDevice(license))
                ShowDialog(new InformationDialogViewModel("License refused: " + licenseString));
        }

        private bool licenseDebugOptionsVisible;
        /// <summary>
        /// Whether the debug options are visible.
        /// </summary>
        public bool LicenseDebugOptionsVisible { get => licenseDebugOptionsVisible; set { licenseDebugOptionsVisible = value; NotifyPropertyChanged(); } }

        private ICommand closeCommand;
        public ICommand CloseCommand { get => closeCommand; private set => closeCommand = value; }
        private ICommand addLicenseFromStringCommand;
        public ICommand AddLicenseFromStringCommand { get => addLicenseFromStringCommand; private set => addLicenseFromStringCommand = value; }
        private ICommand generateLicenseCommand;
        public ICommand GenerateLicenseCommand { get => generateLicenseCommand; private set => generateLicenseCommand = value; }

        private ICommand addLicenseButtonCommand;

        public ICommand AddLicenseButtonCommand { get => addLicenseButtonCommand; private set => addLicenseButtonCommand = value; }

        private ICommand deleteLicenseButtonCommand;

        public ICommand DeleteLicenseButtonCommand { get => deleteLicenseButtonCommand; private set => deleteLicenseButtonCommand = value; }

        private ICommand setSerialCommand;
        public ICommand SetSerialCommand { get => setSerialCommand; private set => setSerialCommand = value; }

        private ICommand selectFileCommand;
        public ICommand SelectFileCommand { get => selectFileCommand; private set => selectFileCommand = value; }

        public event EventHandler LicensesUpdated;


        private bool boschCodingLicence = false;

        /// <summary>
        /// Whether this tool should be able to do a Bosch coding.
        /// </summary>
        public bool BoschCodingLicence { get => boschCodingLicence; set { boschCodingLicence = value; NotifyPropertyChanged(); } }

        private bool bridelixCodingLicence = false;
        /// <summary>
        /// Whether this tool should be able to do a Bridelix coding.
        /// </summary>
        public bool BridelixCodingLicence { get => bridelixCodingLicence; set { bridelixCodingLicence = value; NotifyPropertyChanged(); } }

        private bool bridelixC4iCodingLicence = false;
        /// <summary>
        /// Whether this tool should be able to do a Bridelix C4i coding.
        /// </summary>
        public bool BridelixC4iCodingLicence { get => bridelixC4iCodingLicence; set { bridelixC4iCodingLicence = value; NotifyPropertyChanged(); } }
        private bool valderiaCodingLicence = false;
        /// <summary>
        /// Whether this tool should be able to do a Valderia coding.
        /// </summary>
        public bool ValderiaCodingLicence { get => valderiaCodingLicence; set { valderiaCodingLicence = value; NotifyPropertyChanged(); } }
        private bool siemensCodingLicence = false;
        /// <summary>
        /// Whether this tool should be able to do a Siemens coding.
        /// </summary>
        public bool SiemensCodingLicence { get => siemensCodingLicence; set { siemensCodingLicence = value; NotifyPropertyChanged(); } }
        private bool softwareUpdateLicence = false;
        /// <summary>
        /// Whether this tool should be able to do Software Updates on the tester.
        /// </summary>
        public bool SoftwareUpdateLicence { get => softwareUpdateLicence; set { softwareUpdateLicence = value; NotifyPropertyChanged(); } }

        private List<License> licenses;
        /// <summary>
        /// List containing statuses on licenses.
        /// </summary>
        public List<License> Licenses { get => licenses;}

        /// <summary>
        /// The LicenseManager.
        /// </summary>
        private LicenseManager licenseManager;

        private string serialNumber;
        public string serial { get => serialNumber; set { serialNumber = value; NotifyPropertyChanged(); } }

        private string uniqueCode;
        public string uniquecode { get => uniqueCode; set { uniqueCode = value; NotifyPropertyChanged(); } }

        private string yearText;
        /// <summary>
        /// A null backing field falls back to the default date of 2099-12-31 across Year, Month and
        /// Day; setting one of them to null brings its default back.
        /// </summary>
        public string Year { get => yearText ?? "2099"; set { yearText = value; NotifyPropertyChanged(); } }

        private string monthText;
        public string Month { get => monthText ?? "12"; set { monthText = value; NotifyPropertyChanged(); } }

        private string dayText;
        public string Day { get => dayText ?? "31"; set { dayText = value; NotifyPropertyChanged(); } }

        public string LicenseString { get; set; }

        /// <summary>
        /// Async void handlers for commands. The name arrives as the command parameter, and a
        /// parameter that is not a string becomes null.
        /// </summary>
        private async void DeleteNamedLicense(object sender)
        {
            await DeleteLicense(sender as string);
            await ReadLicensesStatus();
        }

        private async void AddNamedLicense(object sender)
        {
            await AddLicenseByName(sender as string);
            await ReadLicensesStatus();
        }

        private void GenerateLicense(object sender)
        {
            GenerateTemporaryLicenses();
        }

        private async void AddLicenseFromString(object sender)
        {
            await AddLicenseString(LicenseString);
            ReadLicensesStatus();
        }

        /// <summary>
        /// Calls resetLicense on the device; this is the same call that SetSerial makes before it
        /// writes a serial.
        /// </summary>
        public async Task ResetEEPROM()
        {
            await licenseManager.resetLicense();
        }

        private async void SelectFile(object sender)
        {
            var vm = new OpenFileDialogViewModel();
            vm.Filter = Strings.TextFileDialogFilter;
            ShowDialog(vm);
            if (vm.FileExists)
            {
                // One license string is expected per line of the chosen text file.
                StreamReader sr = new StreamReader(vm.FileName);
                string line;
                // Reading stops at the first empty line or at end of file, so any licenses after a
                // blank line are never added. Each line is written to the device before the next
                // is read, and the list is refreshed once after the loop.
                while (!string.IsNullOrEmpty(line = await sr.ReadLineAsync()))
                {
                    await AddLicenseString(line);
                }
            }
            await ReadLicensesStatus();
        }

        private async void SetSerial(object sender)
        {
            // A null serial or one shorter than 8 characters returns without asking the user or
            // touching the device.
            if (serial == null || serial.Length < 8)
            {
                return;
            }
            ConfirmationDialogViewModel vm = new ConfirmationDialogViewModel();
            vm.ShowModal = true;
            vm.Message = Strings.WriteSerialPopupText;
            ShowDialog(vm);
            // Only a Yes answer writes anything. The stored licenses are reset first, then a
            // WriteSerial license for the typed serial is generated and written.
            if (vm.Result == ConfirmationDialogResult.Yes)
            {
                await licenseManager.resetLicense();
                // The serial license is generated with a fixed date of 1 January 2000 rather than
                // the Year, Month and Day fields.
                License license = await licenseManager.GenerateLicense(LicenseCommands.WriteSerial, serial, new DateTime(2000, 1, 1));
                await licenseManager.AddLicenseToDevice(license);
                ReadLicensesStatus();
            }
        }

        /// <summary>
        /// Reads the current status of licenses on the device.
        /// </summary>
        public async Task ReadLicensesStatus()
        {
            // Fetches the license list from the device, then copies the manager's UniqueCode into
            // uniquecode, so the code shown always comes from the read just made.
            var l = await licenseManager.ActuateGetLicense();
            UpdateLicenses(l);

            uniquecode = licenseManager.UniqueCode;
        }

        /// <summary>
        /// Adds the six feature licenses one after another using the current Year and Month, then
        /// reads the device once at the end instead of after each add.
        /// </summary>
        public async Task GenerateTemporaryLicenses()
        {
            await AddLicenseByName("Bosch");
            await AddLicenseByName("Bridelix");
            await AddLicenseByName("BridelixC4i");
            await AddLicenseByName("Valderia");
            await AddLicenseByName("Siemens");
            await AddLicenseByName("SoftwareUpdate");
            await ReadLicensesStatus();
        }

        private async Task AddLicenseByName(string licenseName)
        {
            // Year and Month are plain text. When they were never set they read as "2099" and
            // "12", so a license is generated with year 2099 and month 12. Convert.ToInt32 throws
            // on text that is not a number.
            int year = Convert.ToInt32(Year);
            int month = Convert.ToInt32(Month);
            // Day is not passed here; only the year and month reach the generated license.
            License license = await licenseManager.GenerateLicense(LicenseCommands.AddLicense, licenseName, year, month);
            await licenseManager.AddLicenseToDevice(license);
        }

        private async Task DeleteLicense(string licenseName)
        {
            // A delete is sent as a generated DeleteLicense license that is written to the device
            // in the same way as an add, using the fixed 1 January 2000 date.
            License license = await licenseManager.GenerateLicense(LicenseCommands.DeleteLicense, licenseName, new DateTime(2000, 1, 1));
            await licenseManager.AddLicenseToDevice(license);
        }

        /// <summary>
        /// The coding gate: a feature is licensed only when the licences last read from the device
        /// hold the licence for it, so before any read nothing is licensed.
        /// </summary>
        public bool IsLicensed(LicensedFeature feature)
        {
            switch (feature)
            {
                case LicensedFeature.CodingNew:
                case LicensedFeature.CodingBosch: return BoschCodingLicence;
                case LicensedFeature.CodingBridelix: return BridelixCodingLicence;
                case LicensedFeature.CodingValderia:
                case LicensedFeature.CodingValderiaWDLLR: return ValderiaCodingLicence;
                default: return false;
            }
        }

        /// <summary>
        /// Keeps the licences read from the device and sets each feature flag from the licence
        /// names (the name ends the licence text, as GenerateLicense packs it).
        /// </summary>
        private void UpdateLicenses(List<License> l)
        {
            licenses = l;
            Predicate<string> held = name => l.Exists(x => x.LicenseString != null && x.LicenseString.EndsWith(name));
            BoschCodingLicence = held("Bosch");
            BridelixCodingLicence = held("Bridelix");
            BridelixC4iCodingLicence = held("BridelixC4i");
            ValderiaCodingLicence = held("Valderia");
            SiemensCodingLicence = held("Siemens");
            SoftwareUpdateLicence = held("SoftwareUpdate");
            NotifyPropertyChanged(nameof(Licenses));
            LicensesUpdated?.Invoke(this, EventArgs.Empty);
        }

        private void CloseDialog(object sender) => Close();
        private void SetPassWordPopup(object sender) => AddNamedLicense(sender);
        private void HelpPopup(object sender) => DeleteNamedLicense(sender);
        /// <summary>
        /// Passes the executing assembly's name to ReceiveUserName.
        /// </summary>
        private void RestrictedAreaPopup(object sender) => ReceiveUserName(this, Assembly.GetExecutingAssembly().GetName().Name);

        /// <summary>
        /// The user-name/password step before the restricted area (serial, temporary licences,
        /// add/delete by name): the password dialog asks for the user's password, and only an
        /// accepted one shows the area. The password is not in this tree, so the dialog is given
        /// none and no entry passes.
        /// </summary>
        private static void ReceiveUserName(LicenseManagerViewModel owner, string userName)
        {
            var vm = new PWInputDialogViewModel(null) { Title = userName };
            owner.ShowDialog(vm);
            if (vm.DialogResult == true)
                owner.LicenseDebugOptionsVisible = true;
        }

        private ICommand keyProcessCommand;

        public ICommand KeyProcessCommand { get => keyProcessCommand; set => keyProcessCommand = value; }
    }
}
