// Half the view models name RelayCommand without a using of its namespace.
global using Cascade.ViewModel.Commands;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Cascade.ViewModel.Commands
{
    public class RelayCommand : ICommand, INotifyPropertyChanged
    {
        private bool executeState;

        private Action<object> executeCall;

        private Predicate<object> canExecuteCall;

        private bool canExecuteValue;

        private EventHandler canExecuteChanged;

        private PropertyChangedEventHandler propertyChanged;
      
        public bool ExecuteState
        {
            get
            {
                return this.executeState;
            }
            set
            {
                this.executeState = value;
                // Notifies on every set regardless of whether the value changed; ExecuteState is
                // independent of CanExecuteValue and never affects CanExecute or Execute.
                this.OnPropertyChanged("ExecuteState");
            }

        }
      
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            // Assigning through the properties raises both events, but no handler can be attached
            // yet inside the constructor, so these only set the initial state: not executing,
            // enabled.
            this.ExecuteState = false;
            this.CanExecuteValue = true;
            this.executeCall = execute;
            this.canExecuteCall = canExecute;
        }

        public bool IsEnabled
        {
            get { return this.CanExecuteValue; }
            set { this.CanExecuteValue = value; }
        }

        //
        // Zusammenfassung:
        //     Wird aufgerufen, wenn der CanExecuteValue-Wert von ICommand geändert wird.
        public event EventHandler CanExecuteChanged
        {
            add
            {
                EventHandler eventHandler = this.canExecuteChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    // Retry loop: CompareExchange installs the combined list only if the field
                    // still holds the snapshot read before; if another thread changed it
                    // meanwhile, the returned current value becomes the new snapshot and the
                    // combine is redone, so no concurrent subscription is lost.
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this.canExecuteChanged, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.canExecuteChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    // Same lock-free retry as add; removing a handler that is not subscribed
                    // leaves the list unchanged and the loop ends after one pass.
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this.canExecuteChanged, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
        }

        //
        // Zusammenfassung:
        //     Erhält oder legt einen Wert fest, der angibt, ob das Element ausgeführt werden
        //     kann.
        //
        // Rückgabewerte:
        //     true, wenn das Element ausgeführt werden kann, andernfalls false.
        public bool CanExecuteValue
        {
            get
            {
                return this.canExecuteValue;
            }
            set
            {
                this.canExecuteValue = value;
                // Raised on every assignment, even when the value is unchanged, so bound controls
                // always re-query CanExecute after a set.
                this.OnCanExecuteChanged();
            }
        }

        //
        // Zusammenfassung:
        //     Löst das Ereignis CanExecuteChanged aus.
        protected virtual void OnCanExecuteChanged()
        {
            // The handler list is copied to a local first so an unsubscribe on another thread
            // between the null check and the call cannot make the invoked reference null.
            EventHandler eventHandler = this.canExecuteChanged;
            if (eventHandler == null)
            {
                return;
            }
            eventHandler(this, EventArgs.Empty);
        }

        //
        // Zusammenfassung:
        //     Definiert die Methode, die bestimmt, ob ein Befehl im aktuellen Zustand ausgeführt
        //     werden kann.
        //
        // Parameter:
        //   parameter:
        //     Vom Befehl genutzte Daten. Wenn der Befehl keine Daten erfordert, kann dieses
        //     Objekt auf null festgelegt werden.
        //
        // Rückgabewerte:
        //     true, wenn dieser Befehl ausgelöst werden kann, andernfalls false.
        public bool CanExecute(object parameter)
        {
            // Without a canExecute predicate enablement depends only on CanExecuteValue.
            return this.CanExecuteValue && (this.canExecuteCall == null || this.canExecuteCall(parameter));
        }

        //
        // Zusammenfassung:
        //     Führt den Befehl aus.
        //
        // Parameter:
        //   parameter:
        //     Vom Befehl genutzte Daten. Wenn der Befehl keine Daten erfordert, kann dieses
        //     Objekt auf null festgelegt werden.
        public void Execute(object parameter)
        {
            // Execute checks the flag again because callers may invoke it directly without asking
            // CanExecute first; a disabled command then does nothing instead of running the
            // action.
            if (!this.CanExecute(parameter))
            {
                return;
            }
            // executeCall is never checked for null, so a command constructed with null throws
            // here once enabled and executed.
            this.executeCall(parameter);
        }

        //
        // Zusammenfassung:
        //     Tritt auf, wenn sich ein Eigenschaftswert ändert.
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    // Same compare-and-retry pattern as CanExecuteChanged, keeping concurrent
                    // PropertyChanged subscriptions from overwriting each other.
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);

                } while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);

                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChangedEventHandler2);
                } while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }

        //
        // Zusammenfassung:
        //     Löst das PropertyChanged-Ereignis aus.
        //
        // Parameter:
        //   propertyName:
        //     Der Name der Eigenschaft, deren Wert sich geändert hat.
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Local copy guards against the handler list turning null between the check and the
            // invocation, matching OnCanExecuteChanged.
            PropertyChangedEventHandler propertyChangedEventHandler = this.propertyChanged;
            if (propertyChangedEventHandler == null)
            {
                return;
            }

            propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
