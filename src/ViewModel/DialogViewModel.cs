using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cascade.ViewModel.Commands;

namespace Cascade.ViewModel
{
    public class DialogViewModel : ViewModel
    {
        private List<KeyBinding>? _inputBindings;

        /// <summary>
        /// Made on first use, so a dialog that binds no keys never loads the WPF input types.
        /// </summary>
        public List<KeyBinding> InputBindings => _inputBindings ??= new List<KeyBinding>();
        private ICommand? _closeDialogCommand;
        public bool ShowModal;
        private string _title = "";
        private bool _isFixed;
        /// <summary>
        /// Dialogs open maximized unless a derived type or caller turns this off.
        /// </summary>
        private bool _isMaximizedByDefault = true;

        public DialogViewModel()
        {
            ShowModal = true;
            CloseDialogCommand = new RelayCommand(ExecuteCloseDialog);
        }

        public ICommand CloseDialogCommand
        {
            get => _closeDialogCommand;
            protected set => _closeDialogCommand = value;
        }

        public string Title
        {
            get => _title;
            set
            {
                // Unlike the other setters, raises PropertyChanged even when the title is
                // unchanged.
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public bool IsFixed
        {
            get => _isFixed;
            set
            {
                if (value == _isFixed)
                    return;
                _isFixed = value;
                OnPropertyChanged(nameof(IsFixed));
            }
        }

        public bool IsMaximizedByDefault
        {
            get => _isMaximizedByDefault;
            set
            {
                if (value == _isMaximizedByDefault)
                    return;
                _isMaximizedByDefault = value;
                OnPropertyChanged(nameof(IsMaximizedByDefault));
            }
        }

        /// <summary>
        /// True once the user accepted the dialog (OK, Yes, a chosen file); false when it was
        /// refused; null while nothing was decided.
        /// </summary>
        public bool? DialogResult { get; set; }

        /// <summary>
        /// Only raises CloseRequested; with no subscriber nothing happens, so the view must listen for
        /// the dialog to actually close.
        /// </summary>
        public virtual void Close()
        {
            // Copies the delegate before the null check so a handler unsubscribing on another
            // thread between check and call cannot cause a null invocation.
            var closeDialog = CloseRequested;
            if (closeDialog == null)
                return;
            closeDialog(this, EventArgs.Empty);
        }

        public virtual void DialogClosed()
        {
            var dialogIsClosed = DialogIsClosed;
            if (dialogIsClosed == null)
                return;
            dialogIsClosed(this, EventArgs.Empty);
        }

        public event EventHandler? DialogIsClosed;

        public event EventHandler? CloseRequested;

        // The names some callers use for CloseRequested and DialogIsClosed.
        public event EventHandler? Closing { add => CloseRequested += value; remove => CloseRequested -= value; }

        public event EventHandler? Closed { add => DialogIsClosed += value; remove => DialogIsClosed -= value; }

        /// <summary>
        /// Veto hook for closing; the base never objects, so overrides decide whether a close
        /// request may proceed.
        /// </summary>
        public virtual bool CanClose() => true;

        public event EventHandler<NewDialogEventArgs>? NewDialog;

        protected virtual void OnNewDialog(NewDialogEventArgs e)
        {
            var newDialog = NewDialog;
            if (newDialog == null)
                return;
            newDialog(this, e);
        }

        protected void OnNewDialog(DialogViewModel dialogViewModel) => OnNewDialog(new NewDialogEventArgs(dialogViewModel));

        /// <summary>
        /// Asks the window that hosts this dialog to open another one through NewDialog.
        /// </summary>
        public void ShowDialog(DialogViewModel dialog) => OnNewDialog(dialog);

        private void ExecuteCloseDialog(object parameter) => Close();

        /// <summary>
        /// Nested so it can reach the protected OnNewDialog; a child view model can be handed this
        /// to open dialogs through its owner's NewDialog event.
        /// </summary>
        public class DialogHandler : IDialogHandler
        {
            private DialogViewModel _viewModel;

            public DialogHandler(DialogViewModel viewModel)
            {
                _viewModel = viewModel;
            }

            public void ShowDialog(DialogViewModel dialog)
            {
                _viewModel.OnNewDialog(dialog);
            }
        }
    }
}
