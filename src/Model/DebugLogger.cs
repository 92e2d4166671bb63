using System;
using System.IO;
using System.Threading;
using Cascade.ViewModel;

namespace Cascade.Model {
    public class DebugLogger : IDisposable {
        private static readonly Object Lock = new Object();
        private readonly ViewModel.ViewModel _vm;

        public DebugLogger(ViewModel.ViewModel attached) {
            _vm = attached;
        }

        public DebugLogger() : this(ViewModel.ViewModel.Instance) { }

        public void init() {
            var version = VersionHandling.Version.GetVersion();
            var pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            DebugLog("Starting" + Environment.NewLine + version + Environment.NewLine + $"pid: {pid}");
        }

        /// <summary>
        /// Timestamp is captured here on the calling thread, so entries keep the time of the call
        /// even if the pool runs the write later; queued writes may finish in any order.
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
            // Each entry gets its own file named by type and tick count, e.g. "log_debug_637...";
            // two entries with the same type and tick overwrite one another.
            var lgName = $"log_{logType}_{dt}";
            // Static lock serializes writes across all logger instances in the process.
            lock (Lock) {
                using (var stream = new StreamWriter(lgName)) {
                    stream.Write($"{dt} {info}" + Environment.NewLine);
                }
            }
        }

        public void DebugLog(string info) {
            // Nothing is queued or printed unless debug logging is enabled on the attached view
            // model.
            if (!_vm.DebugLoggingEnabled) return;
            _DebugLog("debug", info);
            Console.WriteLine("debug " + DateTime.Now.ToString("O") + " " + info);
        }

        public void CommandLog(string info) {
            if (!_vm.DebugLoggingEnabled) return;
            _DebugLog("command", info);
        }

        public void Dispose()
        {
        }
    }
}
