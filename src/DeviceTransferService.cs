using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Cascade;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;

/// <summary>
/// Uploads the embedded firmware image to the tester: the device is asked over its link to enter
/// its bootloader, which then answers on a programming port of its own (SAM-BA monitor commands:
/// N# binary mode, w chip id read, S write, R read back, G go).
/// </summary>
internal sealed partial class DeviceTransferService
{
    /// <summary>Name of the embedded image, after the resource prefix.</summary>
    private const string FirmwareResourceName = "firmware.bin";
    private const uint FlashAddress = 0x00400000;
    private const uint ChipIdAddress = 0x400E0740;
    private const int ChunkSize = 256;
    private const int PortWaitMilliseconds = 5000;

    private readonly DeviceCommunicator communicator;
    private ul_status currentFwUploadState;

    public event EventHandler StateChanged;
    public event EventHandler MessageReceived;

    public DeviceTransferService(DeviceCommunicator communicator)
    {
        this.communicator = communicator;
        // The image is embedded at build time, so its date is the program's own build date.
        Assembly assembly = Assembly.GetExecutingAssembly();
        if (assembly.GetManifestResourceInfo(ResourceName(FirmwareResourceName)) != null)
            EmbeddedFirmwareDate = File.GetLastWriteTime(assembly.Location);
    }

    public DateTime EmbeddedFirmwareDate { get; }

    public string LastMessage { get; private set; }

    public ul_status CurrentFwUploadState
    {
        get { return currentFwUploadState; }
        private set
        {
            currentFwUploadState = value;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// async void: started from the dialog's command; the outcome is seen as DONE or FAILED.
    /// </summary>
    public async void StartUpload()
    {
        MemoryStream image = LoadResourceStream(FirmwareResourceName);
        if (image == null)
        {
            Message(Localizer.GetLocalized("stdNoFirmwareImageEmbedded"));
            CurrentFwUploadState = ul_status.FAILED;
            return;
        }
        await UploadAsync(image);
    }

    /// <summary>
    /// Runs the upload of the given image through its states; true when the device took it.
    /// </summary>
    internal async Task<bool> UploadAsync(MemoryStream image)
    {
        byte[] firmware = image.ToArray();
        CurrentFwUploadState = ul_status.FIND_PORT;
        List<string> portsBefore = PortList();
        // The device acknowledges, then resets into its bootloader, which brings up the
        // programming port.
        DeviceResponse response = await communicator.SendCommandWaitForResultAsync(new DeviceCommand { DeviceName = Root.DeviceName, Command = "bootloader" });
        if (response == null) return Fail(Localizer.GetLocalized("stdDeviceDoesNotAnswerBootloader"));
        string programmingPort = null;
        for (int waited = 0; programmingPort == null && waited < PortWaitMilliseconds; waited += 100)
        {
            await Task.Delay(100);
            programmingPort = PortList().Except(portsBefore).FirstOrDefault();
        }
        if (programmingPort == null) return Fail(Localizer.GetLocalized("stdNoProgrammingPort"));

        CurrentFwUploadState = ul_status.ENTER_BOOTLOADER;
        using (SerialPort port = new SerialPort(programmingPort, 115200) { ReadTimeout = 2000, WriteTimeout = 2000 })
        {
            try
            {
                port.Open();
                return await Upload(port, firmware);
            }
            catch (Exception ex) when (ex is IOException || ex is TimeoutException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                return Fail(Localizer.GetLocalized("stdDeviceDoesNotAnswerBootloader") + " " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Each port operation runs on the pool; the states are set between them on the caller's
    /// context, so the dialog sees them on its own thread.
    /// </summary>
    private async Task<bool> Upload(SerialPort port, byte[] firmware)
    {
        CurrentFwUploadState = ul_status.SWITCH_TO_BINARY;
        await Send(port, "N#");
        await Receive(port, 2);

        CurrentFwUploadState = ul_status.GET_CHIP_ID;
        await Send(port, string.Format("w{0:X8},#", ChipIdAddress));
        Message(BitConverter.ToUInt32(await Receive(port, 4), 0).ToString("X8"));

        CurrentFwUploadState = ul_status.UPLOAD_INIT;
        CurrentFwUploadState = ul_status.WRITE_FW;
        for (int offset = 0; offset < firmware.Length; offset += ChunkSize)
        {
            int length = Math.Min(ChunkSize, firmware.Length - offset);
            await Send(port, string.Format("S{0:X8},{1:X8}#", FlashAddress + offset, length), firmware, offset, length);
        }

        CurrentFwUploadState = ul_status.CHECK_FW;
        for (int offset = 0; offset < firmware.Length; offset += ChunkSize)
        {
            int length = Math.Min(ChunkSize, firmware.Length - offset);
            await Send(port, string.Format("R{0:X8},{1:X8}#", FlashAddress + offset, length));
            if (!(await Receive(port, length)).SequenceEqual(firmware.Skip(offset).Take(length)))
                return Fail(Localizer.GetLocalized("stdFirmwareCheckFailed"));
        }

        CurrentFwUploadState = ul_status.REBOOT;
        await Send(port, string.Format("G{0:X8}#", FlashAddress));
        CurrentFwUploadState = ul_status.DONE;
        return true;
    }

    private static Task Send(SerialPort port, string command, byte[] data = null, int offset = 0, int length = 0)
    {
        return Task.Run(() =>
        {
            port.Write(command);
            if (data != null) port.Write(data, offset, length);
        });
    }

    private static Task<byte[]> Receive(SerialPort port, int count) => Task.Run(() => ReadExactly(port, count));

    private static byte[] ReadExactly(SerialPort port, int count)
    {
        byte[] buffer = new byte[count];
        for (int read = 0; read < count; )
            read += port.Read(buffer, read, count - read);
        return buffer;
    }

    private static List<string> PortList()
    {
        return OperatingSystem.IsWindows() ? SerialPort.GetPortNames().ToList() : new DeviceConnection().PortNames;
    }

    private bool Fail(string message)
    {
        Message(message);
        CurrentFwUploadState = ul_status.FAILED;
        return false;
    }

    private void Message(string message)
    {
        LastMessage = message;
        MessageReceived?.Invoke(this, EventArgs.Empty);
    }

    private static string ResourceName(string resourceName) => string.Concat(StringTable.Get(20832), resourceName);

    /// <summary>
    /// Returns an in-memory copy of the resource, or null when no such resource is embedded; the
    /// caller owns the returned stream.
    /// </summary>
    private MemoryStream LoadResourceStream(string resourceName)
    {
        Assembly assembly = Assembly.GetExecutingAssembly();
        // The given name is only a suffix; a prefix is added before the lookup.
        Stream resourceStream = assembly.GetManifestResourceStream(ResourceName(resourceName));
        if (resourceStream == null) return null;
        MemoryStream memoryStream = new MemoryStream();
        resourceStream.CopyTo(memoryStream);
        // The copy leaves the position at the end, so it is reset before returning.
        memoryStream.Position = EmbeddedData.GetInt(0);
        return memoryStream;
    }
}
