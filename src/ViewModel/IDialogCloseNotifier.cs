/*
 * Exposes one event, CloseDialogRequest, that subscribers handle when a dialog close is requested.
 */
namespace Cascade.ViewModel
{
    using System;

    public interface IDialogCloseNotifier
    {
        event EventHandler CloseDialogRequest;
    }
}
