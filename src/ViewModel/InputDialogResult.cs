namespace Cascade.ViewModel
{
    /// <summary>
    /// Cancel is first, so a default InputDialogResult means cancel.
    /// </summary>
    public enum InputDialogResult
    {
        /// <summary>
        /// Use when the 'x' or 'cancel/close' is pressed
        /// </summary>
        Cancel,

        /// <summary>
        /// Use when the 'ok' is pressed
        /// </summary>
        OK
    }
}
