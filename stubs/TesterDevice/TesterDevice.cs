// Stand-in for the tester device: the bench controller the program talks to over its serial line.
// The device is not rebuilt. This plain stand-in opens a Linux pseudo-terminal, reads each JSON
// command the program writes (ended by a carriage return) and answers it AES-framed as the program
// parses replies: the reply's JSON and a carriage return, NUL-padded to 16-byte blocks, each block
// enciphered on its own with the program's cipher set-up (AesSetup). Replies are computed from its
// own small state: power, pump, flow totals that grow while the pump runs, EEPROM settings, the
// debug options' PID sets and pressure correction.
// It runs the test sequence the CR tester sends: it keeps the sequence's pulse width, goes through
// the sequence states on each test status read (running, main pulses, done) with its injectors
// present (solenoid, the first PiezoInjectorsPresent piezo), and its flow meter reads each
// present injector's flow as the pulse width times FlowPerPulseWidth; stop, pause and next
// injector change that state. It keeps the C3I results written to it, per injector.
// It is also the licence store: it reports its unique code, holds no licence and refuses every
// licence written to it, always.
// A command it does not know gets an error code. The tests compile it in and start it with
// `new TesterDevice()`; the program finds it in its port list (the pseudo-terminals this process
// holds open). Dispose closes it, as a device that goes away.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

internal sealed partial class TesterDevice : IDisposable
{
    [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
    [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
    [DllImport("libc", SetLastError = true)] private static extern nint read(int fd, byte[] buffer, nint count);
    [DllImport("libc", SetLastError = true)] private static extern nint write(int fd, byte[] buffer, nint count);
    [DllImport("libc", SetLastError = true)] private static extern int poll([In, Out] PollFd[] fds, nuint count, int timeout);

    [StructLayout(LayoutKind.Sequential)]
    private struct PollFd { public int Fd; public short Events; public short Revents; }

    private const int O_RDWR = 2, O_NOCTTY = 0x100;
    private const short POLLIN = 1;

    public const int UnknownCommandCode = 2;
    public const int LicenseRefusedCode = 3;

    private readonly int master;
    private readonly Thread worker;
    private readonly AesManaged cipher = new AesSetup().Cipher;
    private readonly StringBuilder received = new StringBuilder();
    private volatile bool closed;

    // The device's own state.
    public string ProductName = "Triumph";
    public bool PowerOn;
    public bool PumpOn;
    public double FlowTotal;
    // Numbers in decimal, as the program reads them; the injector drive's voltage in hexadecimal
    // steps, as the response graph reads it.
    public readonly Dictionary<string, JToken> Eeprom = new Dictionary<string, JToken> { ["Cal Offset"] = 12, ["Disc Max"] = 63, ["BTERM_CMC_SET1_Voltage1 (uC)"] = "2A" };
    // The debug options' values: PID sets by workflow (proportional, integral, differential),
    // pressure correction and spring compensation.
    public readonly Dictionary<string, double[]> Pids = new Dictionary<string, double[]>();
    public readonly JObject PressureCorrection = new JObject { ["PressureCorrection"] = 1.0, ["PressureSensorNominal"] = 2000.0, ["PressureSupplyVoltage"] = 5.0 };
    public double SpringCompensation;
    public readonly List<string> Commands = new List<string>();
    public readonly string UniqueCode = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
    public readonly List<string> LicensesRefused = new List<string>();
    public readonly Dictionary<string, string> C3iResults = new Dictionary<string, string>();

    // The CR tester's test sequence: its four injector channels, how many are present, the
    // sequence's pulse width, the sequence state (CrTesterState's numbers) and the status reads
    // the main pulses last.
    public static readonly string[] InjectorNames = { "One", "Two", "Three", "Four" };
    public int InjectorsPresent = 2;
    public int PiezoInjectorsPresent;
    public double FlowPerPulseWidth = 0.05;
    public int MainPulseReads = 3;
    public int PulseWidth;
    public int TesterState;
    public int ActiveInjector;
    public int PulseCount;
    public readonly List<int> PulseWidthsRun = new List<int>();
    private int mainPulseReadsLeft;

    public string PortName { get; }

    public TesterDevice()
    {
        master = posix_openpt(O_RDWR | O_NOCTTY);
        if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            throw new InvalidOperationException("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
        PortName = Marshal.PtrToStringAnsi(ptsname(master));
        Answer(JObject.Parse("{\"command\":\"LI\",\"id\":0}"));
        Commands.Clear();
        worker = new Thread(Run) { IsBackground = true, Name = "TesterDevice" };
        worker.Start();
    }

    public void Dispose()
    {
        if (closed) return;
        closed = true;
        worker.Join();
        Bootloader?.Dispose();
        close(master);
    }

    private void Run()
    {
        var buffer = new byte[4096];
        var fds = new[] { new PollFd { Fd = master, Events = POLLIN } };
        while (!closed)
        {
            if (poll(fds, 1, 20) <= 0 || (fds[0].Revents & POLLIN) == 0)
            {
                // Until the program opens its end, the pseudo-terminal reports a hang-up at once.
                Thread.Sleep(5);
                continue;
            }
            nint n = read(master, buffer, buffer.Length);
            if (n <= 0) { Thread.Sleep(5); continue; }
            received.Append(Encoding.UTF8.GetString(buffer, 0, (int)n));
            int end;
            while ((end = received.ToString().IndexOf('\r')) >= 0)
            {
                string line = received.ToString(0, end);
                received.Remove(0, end + 1);
                if (line.Trim().Length > 0) Send(Answer(JObject.Parse(line)));
            }
        }
    }

    private void Send(JObject reply)
    {
        byte[] text = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None) + "\r");
        var padded = new byte[(text.Length + 15) / 16 * 16];
        text.CopyTo(padded, 0);
        var framed = new byte[padded.Length];
        for (int i = 0; i < padded.Length; i += 16)
        {
            using (var encryptor = cipher.CreateEncryptor())
                Array.Copy(encryptor.TransformFinalBlock(padded, i, 16), 0, framed, i, 16);
        }
        write(master, framed, framed.Length);
    }

    private JObject Answer(JObject request)
    {
        string command = (string)request["command"];
        string action = (string)request["action"];
        lock (Commands) Commands.Add(command);
        var reply = new JObject { ["id"] = request["id"], ["device"] = request["device"], ["response"] = command, ["code"] = 0 };

        if (command == "LI")
            reply["list"] = new JArray(new[] { ProductName, "flowMeter", "termoController", "root" }.Select(d => new JObject { ["device"] = d }));
        else if (command == "2" && request["device"] == null)
            CalibrationStatus(reply);
        else if (command == null && request["parameter"] != null)
            StartCalibration(double.Parse((string)request["parameter"], System.Globalization.CultureInfo.InvariantCulture));
        else if (command == "1" || command == "2")
            PowerOn = command == "1";
        else if (command == "pump")
            PumpOn = (string)request["parameter"] == "on";
        else if (command == StringTable.GetString(50433))
        {
            reply["door"] = true;
            reply["hpPumpStatus"] = PumpOn;
            reply["oilSensor"] = true;
            reply["systemReadyStatus"] = PowerOn;
        }
        else if (command == StringTable.GetString(50368))
        {
            reply["oilLevelOk"] = true;
            reply["mainPowerOn"] = PowerOn;
            reply["doorClosed"] = true;
            reply["TemperatureOk"] = true;
        }
        else if (command == "single" || command == "stable")
        {
            // The measured total grows while the pump runs.
            if (PumpOn) FlowTotal += 1.5;
            reply["unit"] = 0;
            reply["transducers"] = new JArray(((JArray)request["transducers"] ?? new JArray()).Select(t =>
                new JObject { ["sensor"] = t, ["measurement"] = Measurement((string)t), ["stable"] = command == "stable", ["valid"] = PowerOn || InjectorFlow((string)t) != null }));
        }
        else if (command == "set_test_sequence_data")
        {
            if (action == null) PulseWidth = (int)request["pulse_width"];
        }
        else if (command == "TEST_COMMAND" || command == "start_test_sequence" || command == StringTable.GetString(62858) || command == StringTable.GetString(62864))
        {
            TesterState = 1;
            mainPulseReadsLeft = MainPulseReads;
            lock (PulseWidthsRun) PulseWidthsRun.Add(PulseWidth);
        }
        else if (command == "Status" && action == "ReadTestStatus")
            TestStatus(reply);
        else if (command == "stop_test_sequence")
            TesterState = 0;
        else if (command == "pause_test_sequence")
            TesterState = 9;
        else if (command == "select_next_injector")
            ActiveInjector = (ActiveInjector + 1) % InjectorsPresent;
        else if (command == "c3i_results")
        {
            lock (C3iResults) C3iResults[action] = (string)request["parameter"];
        }
        else if (command == "FMDrain" || command == "FMReset")
            FlowTotal = 0;
        else if (command == StringTable.GetString(12257))
        {
            reply["unit"] = 0;
            reply["transducers"] = new JArray(new[] { "injector 1", "injector 2", "qFlow", "qoverflow", "qTank" }.Select((s, i) =>
                new JObject { ["sensor"] = s, ["measurement"] = (PowerOn ? 40.0 : 20.0) + i, ["valid"] = true, ["status"] = 0 }));
        }
        else if ((string)request["device"] == "termoController" || command == "InterfaceVersion")
        {
            // The set-up requests and the interface version request are acknowledged.
        }
        else if (command == "AESTRACT GET_ACTIVE_PIDS" || command == "AESTRACT SET_PNEUMATICS_FORMAT")
            Pid(request, reply);
        else if (command == StringTable.rnf(46771))
            reply.Merge(PressureCorrection);
        else if (command == StringTable.rnf(45105))
        {
            PressureCorrection["PressureCorrection"] = request["PressureCorrection"];
            PressureCorrection["PressureSensorNominal"] = request["PressureSensorNominal"];
            PressureCorrection["PressureSupplyVoltage"] = request["PressureSensorSupplyVoltage"];
        }
        else if (command == StringTable.rnf(45811))
            SpringCompensation = (double)request["springCompensation"];
        else if (command == "Get Settings" && action == "Get Settings List")
            reply["ram"] = new JArray(Eeprom.Select(kv => new JObject { [kv.Key] = kv.Value }));
        else if (command == "Get Settings" && action == "Get Settings Value")
            reply["type"] = new JArray(Eeprom.Select(kv => new JObject { [kv.Key] = kv.Key }));
        else if (command == "Set Settings")
        {
            foreach (JObject setting in (JArray)request["config"])
                foreach (var property in setting.Properties()) Eeprom[property.Name] = property.Value;
        }
        else if (command == "10")
            reply["tasks"] = new JArray(new JObject { ["task"] = "main", ["stack"] = 512 }, new JObject { ["task"] = "comms", ["stack"] = PowerOn ? 256 : 384 });
        else if (command == "pressure")
        {
            reply["pressure"] = PumpOn ? 1800 : 0;
            reply["target_pressure"] = PowerOn ? 1800 : 0;
        }
        else if (command == "PulseCurve" || command == StringTable.Get(42642))
        {
            // A pulse sampled at eight points, scaled by the injector's number.
            int injector = (int)request["injector_number"] + 1;
            var curve = new JArray(Enumerable.Range(0, 8).Select(i => injector * i * (8 - i)));
            reply["curve"] = curve;
            reply["curve_length"] = curve.Count;
            reply["time_constant"] = 0.5;
            reply["value_constant"] = 0.1;
        }
        else if (command == "DorpatRotationStatus")
        {
            // The rotation sensor turns with the pump.
            reply["speed"] = reply["live"] = PumpOn ? 1000 : 0;
            reply["angle"] = PumpOn ? 45 : 0;
            reply["angle2"] = 90;
        }
        else if (command == "bootloader" && HasBootloader)
            EnterBootloader();
        else if (command == "HeapFree")
            reply["size"] = 30000 - Commands.Count;
        else if (command == "StackFree")
            reply["size"] = 2048;
        else if (command == "LICENSE")
        {
            reply["unique code"] = UniqueCode;
            reply["license"] = new JArray();
            if (action == "ADD")
            {
                lock (LicensesRefused) LicensesRefused.Add((string)request["license"]);
                reply["code"] = LicenseRefusedCode;
            }
        }
        else
            reply["code"] = UnknownCommandCode;
        return reply;
    }

    /// <summary>
    /// A test status read: the sequence goes from running to its main pulses, which last
    /// MainPulseReads reads, then to done and back to idle; each present injector is listed, as
    /// a solenoid injector.
    /// </summary>
    private void TestStatus(JObject reply)
    {
        if (TesterState == 1) TesterState = 7;
        else if (TesterState == 7 && --mainPulseReadsLeft <= 0) TesterState = 10;
        else if (TesterState == 10) TesterState = 0;
        bool running = TesterState == 7;
        if (running) PulseCount += 10;
        reply["cr_tester_state"] = TesterState;
        reply["current_count"] = PulseCount;
        reply["current_pwm"] = PumpOn ? 50.0 : 0.0;
        reply["transducers"] = new JArray(InjectorNames.Take(InjectorsPresent).Select((name, index) => new JObject
        {
            ["injector_name"] = name,
            ["is_detected"] = true,
            ["detected_type"] = index < PiezoInjectorsPresent ? 2 : 1,
            ["is_active"] = running,
            ["test_state"] = running ? 1 : 0,
            ["response_time"] = 250,
            ["pulse_count"] = PulseCount,
            ["resistance"] = 0.4,
        }));
    }

    /// <summary>
    /// A PID set, by the workflow the request names: a write keeps the terms it carries, and the
    /// reply gives the set's terms.
    /// </summary>
    private void Pid(JObject request, JObject reply)
    {
        string[] terms = { "pid1_proportional", "pid2_integral", "pid3_differential" };
        string workflow = (string)request["parameter"];
        if (!Pids.TryGetValue(workflow, out double[] pid)) Pids[workflow] = pid = new[] { 1.0, 0.5, 0.1 };
        for (int i = 0; i < terms.Length; i++)
        {
            if (request[terms[i]] != null) pid[i] = (double)request[terms[i]];
            reply[terms[i]] = pid[i];
        }
    }

    // The flow meter's reading of a present injector's flow (or overflow) sensor: the names the
    // program asks for are the flow and overflow prefixes with the channel number.
    private double? InjectorFlow(string sensor)
    {
        foreach (var prefix in new[] { StringTable.GetString(53090), StringTable.GetString(61575) })
        {
            if (sensor == null || !sensor.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
            if (!int.TryParse(sensor.Substring(prefix.Length), out int channel) || channel < 1 || channel > InjectorsPresent) return null;
            double flow = PulseWidth * FlowPerPulseWidth;
            return prefix == StringTable.GetString(53090) ? flow : flow / 10;
        }
        return null;
    }

    private double Measurement(string sensor) => InjectorFlow(sensor) ?? FlowTotal;
}
