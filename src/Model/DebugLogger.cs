/*
 * Writes log messages to files in the working directory, but only while an attached view model has
 * debug logging enabled. DebugLog and CommandLog check that switch, bundle the message with its
 * log type and the current time, and queue it to the thread pool. There, WriteToFile names a file
 * from the type and tick count and writes it under a shared static lock. The alias methods route
 * into DebugLog, while Error and Fatal pass to ErrorLogger.
 */
using System;
using System.IO;
using System.Threading;
using Cascade.ViewModel;

namespace Cascade.Model {
    public class DebugLogger : IDisposable {
        /// <summary>
        /// Static, so file writes from every instance are serialized on this one lock.
        /// </summary>
        private static readonly Object Lock = new Object();
        /// <summary>
        /// When null, the logger is detached and its logging methods return without writing
        /// anything.
        /// </summary>
        private readonly ViewModel.ViewModel _vm;

        public DebugLogger(ViewModel.ViewModel attached) {
            _vm = attached;
        }

        /// <summary>
        /// Attaches to the view model of the program's logger, so it follows the same debug switch.
        /// </summary>
        public DebugLogger() : this(Logger?._vm) { }

        /// <summary>
        /// A logger whose entries are written under its own log type, e.g. "log_Valve_637...".
        /// </summary>
        public DebugLogger(string logType) : this() {
            // Runs after the chained constructors, replacing the "debug" default set by the field
            // initializer.
            _logType = logType;
        }

        private readonly string _logType = "debug";

        /// <summary>
        /// The program's logger, set when the module view model creates it.
        /// </summary>
        public static DebugLogger Logger { get; set; }

        /// <summary>
        /// The program's logger, or a detached one (that writes nothing) before it exists.
        /// </summary>
        public static DebugLogger GetLogger() => Logger ?? new DebugLogger((ViewModel.ViewModel)null);
        /// <summary>
        /// Neither alias stores a logger, so calling it before Logger is set yields a new detached
        /// instance each time.
        /// </summary>
        public static DebugLogger GetInstance() => GetLogger();
        public static DebugLogger InitializeLogger() => GetLogger();

        public void init() {
            var version = typeof(DebugLogger).Assembly.GetName().Version;
            var pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            DebugLog("Starting" + Environment.NewLine + version + Environment.NewLine + $"pid: {pid}");
        }

        /// <summary>
        /// The timestamp is taken here, so it reflects the logging call rather than the moment the
        /// worker writes.
        /// </summary>
        private async void _DebugLog(string logType, string info) {
            var logInfo = new Tuple<string, string, DateTime>(logType, info, DateTime.Now);
            ThreadPool.QueueUserWorkItem(WriteToFile, logInfo);
        }

        public static void WriteToFile(Object msg) {
            var obj = msg as Tuple<string, string, DateTime>;
            if (obj == null) return;
            var logType = $"{obj.Item1}";
            var dt = $"{obj.Item3.Ticks}";
            var info = $"{obj.Item2}";
            var lgName = $"log_{logType}_{dt}";
            lock (Lock) {
                // The StreamWriter(path) constructor creates or overwrites the file, so an entry
                // with the same type and tick count replaces the earlier file.
                using (var stream = new StreamWriter(lgName)) {
                    stream.Write($"{dt} {info}" + Environment.NewLine);
                }
            }
        }

        public void DebugLog(string info) {
            if (_vm == null || !_vm.DebugLoggingEnabled) return;
            _DebugLog(_logType, info);
            // Only DebugLog also echoes to the console; CommandLog writes the file alone.
            Console.WriteLine("debug " + DateTime.Now.ToString("O") + " " + info);
        }

        public void CommandLog(string info) {
            if (_vm == null || !_vm.DebugLoggingEnabled) return;
            _DebugLog("command", info);
        }

        public void Log(string info) => DebugLog(info);
        public void log(string info) => DebugLog(info);
        public void LogRecord(string info) => DebugLog(info);
        public void LogMessage(string info) => DebugLog(info);
        public void Info(string info) => DebugLog(info);
        public void WriteLine(string info) => DebugLog(info);
        /// <summary>
        /// Convert.ToString turns a null object into an empty string before it is logged.
        /// </summary>
        public void WriteCoding(object codingData) => DebugLog(Convert.ToString(codingData));
        public void Error(string info) => ErrorLogger.LogError(info);
        public void Fatal(string info) => ErrorLogger.LogError(info);

        public void Dispose()
        {
        }
    }
}
