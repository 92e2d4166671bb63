/*
 * Gives the configuration three integer properties whose setters store into backing fields and
 * then raise PropertyChanged with a name read from StringTable, plus the event itself and a
 * shallow copy. The event's add and remove accessors update the shared handler field with a
 * compare-and-swap loop, and OnPropertyChanged reads that field once before invoking it, so
 * subscribers can change on other threads while notifications are raised.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
        public int PulseWidthCorrection
        {
            get
            {
                return gainStep;
            }
            set
            {
                gainStep = value;
                // Raised on every assignment, even when the new value equals the old one.
                OnPropertyChanged(global::StringTable.rnf(10643));
            }
        }
        public int FlowMinTime
        {
            get
            {
                return flowMinValue;
            }
            set
            {
                flowMinValue = value;
                OnPropertyChanged(global::StringTable.rnf(11896));
            }
        }
        public int FlowMaxTime
        {
            get
            {
                return calibrationStep;
            }
            set
            {
                calibrationStep = value;
                OnPropertyChanged(global::StringTable.rnf(12281));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler eventHandler = this.propertyChangedHandler;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = eventHandler;
                    // Combine onto the snapshot and publish only if the field still holds that
                    // snapshot; otherwise CompareExchange returns the newer value and the loop
                    // retries with it instead of losing another thread's subscription.
                    eventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value), eventHandler);
                }
                while (eventHandler != propertyChangedEventHandler);
            }
            remove
            {
                PropertyChangedEventHandler eventHandler = this.propertyChangedHandler;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = eventHandler;
                    eventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value), eventHandler);
                }
                while (eventHandler != propertyChangedEventHandler);
            }
        }
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying to a local means a remove on another thread between the null check and the
            // call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        // Raises PropertyChanged for the setters of the other parts.
        private static class PropertyChangeNotifier
        {
            internal static void RaisePropertyChanged(CrTestConfiguration configuration, string propertyName) => configuration.OnPropertyChanged(propertyName);
        }

        public CrTestConfiguration ShallowCopy()
        {
            // MemberwiseClone copies every field, including the handler field, so the copy starts
            // with the same subscribers as the original.
            return (CrTestConfiguration)MemberwiseClone();
        }
    }
}
