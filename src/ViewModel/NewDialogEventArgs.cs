/*
 * Event data that carries one non-null dialog view model, readable through Dialog or
 * RequestedDialog, which return the same instance.
 */
using System;

namespace Cascade.ViewModel
{
  public class NewDialogEventArgs : EventArgs
  {
    private DialogViewModel _dialog;

    public NewDialogEventArgs(DialogViewModel dialog)
    {
      // Rejecting null here lets handlers use Dialog without checking it.
      if (dialog == null) throw new ArgumentNullException("dialog");
      this.Dialog = dialog;
    }

    public DialogViewModel Dialog
    {
      get => _dialog;
      private set => _dialog = value;
    }

    public DialogViewModel RequestedDialog => Dialog;
  }
}
