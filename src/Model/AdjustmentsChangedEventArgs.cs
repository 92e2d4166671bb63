using System;

namespace Cascade.Model
{
    /// <summary>
    /// Names where the product's adjustments changed, for the module's cycles-update notice.
    /// </summary>
    public class AdjustmentsChangedEventArgs : EventArgs
    {
        public string Location { get; set; }
    }
}
