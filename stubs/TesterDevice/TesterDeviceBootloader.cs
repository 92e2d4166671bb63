// Stand-in for the tester's bootloader (part of the tester-device stand-in, TesterDevice.cs): asked
// over the link ("bootloader"), the device comes up on a programming port of its own, a second
// pseudo-terminal, that answers the monitor commands the firmware upload sends, unframed:
// "N#" (binary mode, answers "\n\r"), "w<address>,#" (reads a word: the chip id), "S<address>,<length>#"
// followed by the bytes (writes flash), "R<address>,<length>#" (reads flash back) and "G<address>#"
// (runs the new firmware: the programming port goes away). A device made with HasBootloader false
// does not know the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

internal sealed partial class TesterDevice
{
    public const uint ChipId = 0x29970EE0;
    public bool HasBootloader = true;
    public BootloaderPort Bootloader;

    private void EnterBootloader() => Bootloader = new BootloaderPort();

    internal sealed class BootloaderPort : IDisposable
    {
        private readonly int master;
        private readonly Thread worker;
        private readonly List<byte> received = new List<byte>();
        private volatile bool closed;

        /// <summary>Flash as written, from the flash's start address on.</summary>
        public readonly byte[] Flash = new byte[1 << 20];
        public int FlashWritten;
        public bool Started;
        public string PortName { get; }

        public BootloaderPort()
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new InvalidOperationException("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            PortName = Marshal.PtrToStringAnsi(ptsname(master));
            worker = new Thread(Run) { IsBackground = true, Name = "TesterBootloader" };
            worker.Start();
        }

        public void Dispose()
        {
            closed = true;
            worker.Join();
        }

        private void Run()
        {
            var buffer = new byte[4096];
            var fds = new[] { new PollFd { Fd = master, Events = POLLIN } };
            while (!closed)
            {
                if (poll(fds, 1, 20) <= 0 || (fds[0].Revents & POLLIN) == 0) { Thread.Sleep(5); continue; }
                nint n = read(master, buffer, buffer.Length);
                if (n <= 0) { Thread.Sleep(5); continue; }
                for (int i = 0; i < n; i++) received.Add(buffer[i]);
                while (!closed && Step()) { }
            }
            close(master);
        }

        /// <summary>Answers one whole command from what was received; false when none is complete.</summary>
        private bool Step()
        {
            int end = received.IndexOf((byte)'#');
            if (end < 0) return false;
            string command = Encoding.ASCII.GetString(received.GetRange(0, end).ToArray());
            string[] args = command.Length > 1 ? command.Substring(1).Split(',') : new string[0];
            uint address = args.Length > 0 && args[0].Length > 0 ? uint.Parse(args[0], NumberStyles.HexNumber) : 0;
            int length = args.Length > 1 && args[1].Length > 0 ? int.Parse(args[1], NumberStyles.HexNumber) : 0;
            int offset = (int)(address & (Flash.Length - 1));
            switch (command[0])
            {
                case 'S':
                    // The bytes follow the command; wait until all are there.
                    if (received.Count < end + 1 + length) return false;
                    received.CopyTo(end + 1, Flash, offset, length);
                    FlashWritten = Math.Max(FlashWritten, offset + length);
                    received.RemoveRange(0, end + 1 + length);
                    return true;
                case 'N':
                    Write(Encoding.ASCII.GetBytes("\n\r"));
                    break;
                case 'w':
                    Write(BitConverter.GetBytes(ChipId));
                    break;
                case 'R':
                    Write(new ArraySegment<byte>(Flash, offset, length).ToArray());
                    break;
                case 'G':
                    Started = true;
                    closed = true;
                    break;
            }
            received.RemoveRange(0, end + 1);
            return true;
        }

        private void Write(byte[] data) => write(master, data, data.Length);
    }
}
