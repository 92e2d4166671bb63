/*
 * Manages a serial link to a device. A thread-pool worker opens the port, starts receiving,
 * signals a waiting event and then polls until the port closes, when it reports the disconnection.
 * Received bytes are gathered into 16-byte blocks, AES-decrypted and split on NUL characters into
 * messages, each raised through ResponseReceived; a fragment not yet complete is held in
 * _pendingMessage and prefixed to the next word that completes. Commands go out as encoded JSON,
 * and a failed write closes the port. State changes are posted to StateChanged through Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;

internal sealed partial class DeviceConnection
{
    /// <summary>
    /// Context on which StateChanged handlers run; when null, NotifyPortState posts to a new
    /// SynchronizationContext, which queues the callback to the thread pool.
    /// </summary>
    public SynchronizationContext Dispatcher;
    private ConnectionStateEnum _connectionState;

    private SerialDataReceivedEventHandler _dataReceivedHandler;

    public DebugLogger Logger;

    private SerialPort _serialPort;
    private AesManaged _crypto;
    /// <summary>
    /// Text of a message split across blocks, kept until a word that ends a message arrives;
    /// cleared on each connect.
    /// </summary>
    private string _pendingMessage;
    private bool _hasSentCommand;
    /// <summary>
    /// Sized to exactly one AES block; it is also the lock object of LocalRead, and _receiveIndex
    /// counts how many of its bytes are filled.
    /// </summary>
    private byte[] _receiveBuffer = new byte[16];
    private int _receiveIndex = 0;

    public DeviceConnection()
    {
        // Elsewhere than on Windows a raised priority needs privileges an ordinary user lacks.
        if (OperatingSystem.IsWindows())
            Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;

        _dataReceivedHandler = LocalRead;

        _crypto = new AesSetup().Cipher;
    }

    private string decryptReceivedMesage(byte[] message)
    {
        // One AES block of 16 bytes is decrypted, matching the receive buffer; shorter arrays throw
        // here.
        using (var ms = new MemoryStream(message, 0, 16))
        using (var ms_2 = _crypto.CreateDecryptor())
        using (var cs = new CryptoStream(ms, ms_2, CryptoStreamMode.Read))
        using (var csw = new StreamReader(cs, Encoding.UTF8))
        {
            return csw.ReadToEnd();
        }
    }

    /// <summary>
    /// Collects the received bytes into 16-byte blocks; each full block is decrypted and parsed.
    /// </summary>
    private void LocalRead(object sender, SerialDataReceivedEventArgs e)
    {
        // Serializes runs of the handler so that two of them cannot interleave bytes into the same
        // block.
        lock (_receiveBuffer)
        {
            try
            {
                while (_serialPort.IsOpen && _serialPort.BytesToRead > 0)
                {
                    // Read may return fewer bytes than asked for: 10 bytes and then 6 bytes leave
                    // the index at 10 and then 16, and only then is the block decrypted.
                    _receiveIndex += _serialPort.Read(_receiveBuffer, _receiveIndex, _receiveBuffer.Length - _receiveIndex);
                    if (_receiveIndex < _receiveBuffer.Length) continue;
                    // Reset before decrypting, so a block that fails to decrypt or parse is
                    // dropped and the next bytes start a fresh block.
                    _receiveIndex = 0;
                    parseResponse(decryptReceivedMesage(_receiveBuffer));
                }
            }
            catch (Exception exception)
            {
                // A failure ends this loop; bytes still waiting stay in the port for the next
                // DataReceived event.
                DebugLogWriter.Write(Logger, exception.Message);
            }
        }
    }

    /// <summary>
    /// Starts receiving on the port just opened.
    /// </summary>
    private Task ConnectAsync()
    {
        // Bytes left from an earlier connection would shift the 16-byte blocks.
        _serialPort.DiscardInBuffer();
        _receiveIndex = 0;
        _pendingMessage = null;
        _serialPort.DataReceived += _dataReceivedHandler;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Writes the command's JSON to the device.
    /// </summary>
    public void SendData(DeviceCommand command)
    {
        string json = command.GetJson();
        DebugLogWriter.Write(Logger, json);
        byte[] data = ByteEncoder.Encode(json);
        try
        {
            _serialPort.Write(data, 0, data.Length);
            // Set only after a complete write; OpenPortAsync clears it again.
            _hasSentCommand = true;
        }
        catch (Exception)
        {
            // A port that can no longer be written to is gone: closing it ends the port's worker,
            // which reports the lost connection.
            ClosePort();
            throw;
        }
    }

    public event EventHandler<ResponseReceivedEventArgs> ResponseReceived;

    protected void OnResponseReceived(string message)
    {
        DebugLogWriter.Write(Logger, StringTable.Get(8469) + message);
        OnResponseReceived(new DeviceResponse(message));
    }

    protected void OnResponseReceived(DeviceResponse response)
    {
        try
        {
            // With no subscribers the response is discarded.
            if (ResponseReceived == null)
            {
                return;
            }

            var args = new ResponseReceivedEventArgs(response);
            ResponseReceived(this, args);
        }
        catch (Exception e)
        {
            // Handler exceptions are logged here, so they do not reach parseResponse, which would
            // otherwise skip the block's remaining words.
            DebugLogWriter.Write(Logger, StringTable.Get(8535) + e.Message);
        }
    }

    private void parseResponse(string response)
    {
        // A one-element char array holds '\0', so the split is on NUL characters; empty entries
        // are removed, so runs of NULs yield no words.
        var words = response.Split(new char[1], StringSplitOptions.RemoveEmptyEntries);

        bool hasWords = words.Length > 0;

        if (hasWords)
        {
            for (int i = 0; i < words.Length; i++)
            {
                var word = words[i];
                string computedResp;
                bool isMatch;

                try
                {
                    // The carriage-return test covers the whole block, not the word: if any \r is
                    // present, every word is complete, the last one included. Without one,
                    // "AB\0CD" emits "AB", joined to any pending text, and keeps "CD" pending.
                    isMatch = response.Contains("\r");
                    if ((i < words.Length - 1) | isMatch)
                    {
                        if (_pendingMessage == null)
                        {
                            OnResponseReceived(word);
                        }
                        else
                        {
                            computedResp = _pendingMessage + word;
                            OnResponseReceived(computedResp);
                            _pendingMessage = null;
                        }
                    }
                    else
                    {
                        // Appending to a null string gives the word itself, so the first fragment
                        // needs no special case.
                        _pendingMessage += word;
                    }
                }
                catch (System.Exception)
                {
                    DebugLogWriter.Write(Logger, StringTable.Get(9019));
                }
            }

            return;
        }

        if (response.Length == 0)
        {
            return;
        }

        try
        {
            // A non-empty block made only of NUL characters ends the pending message and emits it.
            string localString = _pendingMessage;
            OnResponseReceived(localString);
            _pendingMessage = null;
        }
        catch (Exception)
        {
            DebugLogWriter.Write(Logger, StringTable.Get(9019));
        }
    }

    public List<string> PortNames
    {
        get
        {
            // WMI, which tells the tester's FTDI ports apart, is there on Windows only; elsewhere the
            // tester is reached over a pseudo-terminal this process holds open.
            return OperatingSystem.IsWindows() ? GetFtdiPorts().ToList() : GetHeldPseudoTerminals();
        }
    }

    /// <summary>
    /// The setter notifies only when the value actually changes.
    /// </summary>
    private ConnectionStateEnum ConnectionState
    {
        get => _connectionState;
        set
        {
            if (_connectionState == value) return;
            _connectionState = value;
            NotifyPortState();
        }
    }

    public event EventHandler StateChanged;

    public void NotifyPortState()
    {
        // The arguments are captured before posting, so handlers see the state at the time of the
        // call; _serialPort must already exist.
        PortEvents args = new PortEvents();
        args.HWOpenState = _serialPort.IsOpen;
        args.ConnectionState = ConnectionState;

        (Dispatcher ?? new SynchronizationContext()).Post(_ =>
        {
            var handler = StateChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, args);
        }, null);
    }

    private static List<string> GetHeldPseudoTerminals()
    {
        var ports = new List<string>();
        foreach (string info in Directory.GetFiles("/proc/self/fdinfo"))
        {
            try
            {
                // fdinfo entries of terminal descriptors carry a "tty-index:" line; Substring(10)
                // drops that 10-character prefix, so "tty-index:\t3" gives "/dev/pts/3".
                string index = File.ReadLines(info).FirstOrDefault(l => l.StartsWith("tty-index:"));
                if (index != null) ports.Add("/dev/pts/" + index.Substring(10).Trim());
            }
            catch (IOException)
            {
            }
        }

        return ports;
    }

    private IList<string> GetFtdiPorts()
    {
        var ports = new List<string>();
        // Distinct keeps a port that is listed twice from being queried and added twice.
        var DeviceIds = SerialPort.GetPortNames().Distinct();
        foreach (string did in DeviceIds)
        {
            try
            {
                // Escapes backslashes and single quotes so the port name can sit inside a quoted
                // WMI query literal.
                string escapedId = did.Replace("\\", "\\\\").Replace("'", "\\'");
                var sysEntities = new ManagementObjectSearcher(StringTable.Get(9064) + escapedId + StringTable.Get(9354));
                List<ManagementBaseObject> desc = sysEntities.Get().Cast<ManagementBaseObject>().ToList();
                IEnumerable<string> selectedText = desc.Select(t => t[StringTable.Get(9880)].ToString());

                //match items:
                if (selectedText.Count() > 0)
                {
                    // Only the first matching WMI object is checked.
                    if ((selectedText.First().Contains(StringTable.Get(9428))) || (selectedText.First().Contains(StringTable.Get(9409))))
                    {
                        ports.Add(did);
                    }
                }
            }
            catch (System.NullReferenceException)
            {
                // A missing property makes ToString throw when Count enumerates; that port is
                // logged and skipped.
                ErrorLogger.Write(StringTable.Get(9267));
            }
        }

        return ports;
    }

    /// <summary>
    /// Clears _hasSentCommand and returns true when there is no port or it is already closed;
    /// otherwise it closes the port on a pool thread and returns ClosePort's result.
    /// </summary>
    public async Task<bool> OpenPortAsync()
    {
        _hasSentCommand = false;

        if (_serialPort == null)
        {
            return true;
        }

        if (!_serialPort.IsOpen)
        {
            return true;
        }

        return await Task.Run(new Func<bool>(ClosePort));
    }

    public async void HandleThreadPoolWork(object state)
    {
        // state must be a myThreadPool that carries the port name and the event to signal.
        string portName = (state as myThreadPool).comport;
        ManualResetEvent portOpened = (state as myThreadPool).myevent;
        DebugLogWriter.Write(Logger, StringTable.Get(9652) + portName);

        try
        {
            _serialPort = new SerialPort();
            _serialPort.PortName = portName;
            _serialPort.BaudRate = 256000;
            _serialPort.ReadTimeout = 2000;

            _serialPort.Open();
            await ConnectAsync();
            // Signalled only after a successful open, once the port receives, so the waiter's
            // first command cannot be answered unheard; on failure it is never set.
            portOpened.Set();

            // Polls every 20 ms until the port is closed elsewhere, keeping this worker alive for
            // the port's lifetime; the wait gives its pool thread back in between.
            while (_serialPort.IsOpen)
            {
                await Task.Delay(20);
            }

            // The setter notifies only on a change; the explicit call reports the closed port even
            // when the state was already DISCONNECTED.
            ConnectionState = ConnectionStateEnum.DISCONNECTED;
            NotifyPortState();
        }
        catch (Exception exception)
        {
            DebugLogWriter.Write(Logger, StringTable.Get(9875) + portName + StringTable.Get(9977) + exception.Message);
            if (_serialPort != null)
            {
                _serialPort.Close();
            }
        }
    }

    /// <summary>
    /// Returns false rather than throwing; SendData ignores the result and rethrows the original
    /// write error.
    /// </summary>
    private bool ClosePort()
    {
        try
        {
            _serialPort.Close();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
