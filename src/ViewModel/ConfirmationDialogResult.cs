namespace Cascade.ViewModel
{
    /// <summary>
    /// Cancel is first, so a default result counts as cancel, never as Yes.
    /// </summary>
    public enum ConfirmationDialogResult
    {
        /// <summary>
        /// Use when the 'x' or 'cancel/close' is pressed
        /// </summary>
        Cancel,

        /// <summary>
        /// Use when the 'yes' or 'ok' is pressed
        /// </summary>
        Yes,

        /// <summary>
        /// Use when the 'no' is pressed
        /// </summary>
        No
    }
}
