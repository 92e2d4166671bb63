/*
 * Holds a flow channel's run state, enabled flags and flow value, and notifies bindings when they
 * change. Both enabled flags raise one shared event, whose handler list is updated without locks.
 * A nested starter carries an owner and a restart flag into one asynchronous activation call.
 */
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Конфигурация канала расхода.
    /// </summary>
    public partial class FlowChannelViewModel : ViewModel
    {
        /// <summary>
        /// Определяет, выполняется ли измерение.
        /// </summary>
        public bool IsTestRunning
        {
            get => isBusy;
            // Only this class can set it, and each set notifies even when the value is unchanged.
            private set
            {
                isBusy = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Возникает при изменении включения канала.
        /// </summary>
        public event EventHandler FlowChannelEnabledChanged
        {
            add
            {
                EventHandler current = enabledChangedHandler;
                EventHandler previous;
                // If another thread replaced the handler list after it was read, CompareExchange
                // returns the newer list and the combine is retried on it, so no concurrent
                // subscription is lost.
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref enabledChangedHandler, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                EventHandler current = enabledChangedHandler;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref enabledChangedHandler, reduced, previous);
                }
                while (current != previous);
            }
        }

        private void RaiseFlowChannelEnabledChanged()
        {
            // The field is read once, so a concurrent removal cannot leave a null to invoke;
            // handlers get null instead of EventArgs and must not use it.
            enabledChangedHandler?.Invoke(this, null);
        }

        /// <summary>
        /// Определяет, что канал включен.
        /// </summary>
        public bool IsFlowChannelEnabled
        {
            get => flowChannelEnabled;
            set
            {
                flowChannelEnabled = value;
                // Raised on every set, even if unchanged, before the property notification.
                RaiseFlowChannelEnabledChanged();
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// Определяет, что канал переполнения включен.
        /// </summary>
        public bool IsOverFlowChannelEnabled
        {
            get => isInjectorSelected;
            set
            {
                // Raises the same event as IsFlowChannelEnabled, so subscribers cannot tell which
                // flag changed.
                isInjectorSelected = value;
                RaiseFlowChannelEnabledChanged();
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// Максимальный расход.
        /// </summary>
        public double MaxFlow
        {
            get => lastReading;
            set
            {
                lastReading = value;
                NotifyPropertyChanged();
            }
        }


        internal sealed class FlowChannelStarter
        {
            /// <summary>
            /// Must be assigned before RunAsync, or reading CrTester throws NullReferenceException.
            /// </summary>
            public FlowChannelViewModel Owner;
            public bool ForceRestart;

            internal async Task RunAsync()
            {
                // Exceptions from this call propagate to the caller of RunAsync.
                await Owner.CrTester.ChangeInjectorActivationStateAsync(Owner.Injector, ForceRestart);
            }
        }
    }
}
