/*
 * Base view model for one tab module. It holds the tab's header and abbreviation and notifies
 * bindings when they change. It offers virtual hooks for keys, menu commands and shutdown, which
 * subclasses override. It exposes events for shutdown requests and new dialogs. ShowDialog records
 * the dialog as current, arranges for it to be cleared when that same dialog closes, and then
 * raises NewDialog so a listener can display it.
 */
using System;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Coding;

namespace Cascade.ViewModel
{
    public class TestModuleViewModel : ViewModel, IDialogHandler
    {
        #region Public Fields

        public Coding Coder;

        // Handed down by MainWindowViewModel when the module is created.
        public DebugLogger Logger;
        public object ReportContext;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Unlike Header and Abbreviation, setting CodingOptionsVisible makes no OnPropertyChanged
        /// call.
        /// </summary>
        private bool _codingOptionsVisible;
        private string _tabHeader;
        private string _tabAbbreviation;
        private EventHandler RequestShutdownEvent;
        private EventHandler<NewDialogEventArgs> NewDialogEvent;

        #endregion Private Fields

        #region Public Properties

        public bool CodingOptionsVisible
        {
            get => _codingOptionsVisible;
            set => _codingOptionsVisible = value;
        }

        public string Header
        {
            get => _tabHeader;
            set
            {
                _tabHeader = value;
                // The property name is passed as a literal string, so renaming the property means
                // updating this string too.
                OnPropertyChanged("Header");
            }
        }

        public string Abbreviation
        {
            get => _tabAbbreviation;
            set
            {
                _tabAbbreviation = value;
                OnPropertyChanged("Abbreviation");
            }
        }

        /// <summary>
        /// Empty by default; subclasses override these to react, receiving the sender unchanged.
        /// </summary>
        public virtual void ProcessKeys(object sender)
        {
        }

        public virtual void ProcessMenuCommand(object sender)
        {
        }

        /// <summary>
        /// By default a module may always close, and shutdown has no work to wait for.
        /// </summary>
        public virtual bool CanShutdown => true;

        public virtual Task ShutdownAsync() => Task.CompletedTask;

        public event EventHandler RequestShutdown
        {
            // Lock-free subscribe: combine with the delegate last read, and swap it in only if the
            // field still holds that delegate; otherwise retry, so concurrent subscriptions are
            // not lost.
            add { EventHandler handler2, handler = RequestShutdownEvent; do { handler2 = handler; handler = System.Threading.Interlocked.CompareExchange(ref RequestShutdownEvent, handler2 + value, handler); } while (handler != handler2); }
            remove { EventHandler handler2, handler = RequestShutdownEvent; do { handler2 = handler; handler = System.Threading.Interlocked.CompareExchange(ref RequestShutdownEvent, handler2 - value, handler); } while (handler != handler2); }
        }

        protected void OnRequestShutdow()
        {
            if (RequestShutdownEvent == null) return;
            // Raised with null event args, so handlers must not read e.
            RequestShutdownEvent(this, null);
        }

        public event EventHandler<NewDialogEventArgs> NewDialog
        {
            add { EventHandler<NewDialogEventArgs> handler2, handler = NewDialogEvent; do { handler2 = handler; handler = System.Threading.Interlocked.CompareExchange(ref NewDialogEvent, handler2 + value, handler); } while (handler != handler2); }
            remove { EventHandler<NewDialogEventArgs> handler2, handler = NewDialogEvent; do { handler2 = handler; handler = System.Threading.Interlocked.CompareExchange(ref NewDialogEvent, handler2 - value, handler); } while (handler != handler2); }
        }

        protected virtual void OnNewDialog(NewDialogEventArgs e)
        {
            if (NewDialogEvent == null) return;
            NewDialogEvent(this, e);
        }

        /// <summary>
        /// Wraps the dialog in event args and goes through the virtual overload, so subclass
        /// overrides also see these calls.
        /// </summary>
        protected void OnNewDialog(DialogViewModel dialogViewModel)
        {
            NewDialogEventArgs newDialogEventArgs = new NewDialogEventArgs(dialogViewModel);
            OnNewDialog(newDialogEventArgs);
        }

        public void ShowDialog(DialogViewModel dialog)
        {
            // Set before raising NewDialog so handlers already see the dialog as current.
            DialogViewModel = dialog;
            // Clears only if this dialog is still current. If A is shown, then B, and A closes
            // later, DialogViewModel stays B.
            dialog.Closed += (sender, e) => { if (DialogViewModel == sender) DialogViewModel = null; };
            OnNewDialog(dialog);
        }

        /// <summary>
        /// The dialog shown last, until it closes; the module ignores F-keys while it is open.
        /// </summary>
        public DialogViewModel DialogViewModel { get; private set; }

        // Other names the modules use for ShowDialog.
        protected void OpenDialog(DialogViewModel dialog) => ShowDialog(dialog);

        protected void LoadDialog(DialogViewModel dialog) => ShowDialog(dialog);

        #endregion Public Properties
    }
}
