namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Connection state enumeration
    /// </summary>
    public enum ConnectionStateEnum
    {
        DISCONNECTED,
        CONNECTED,
        /// <summary>
        /// CONNECTING is last, so its value is 2 rather than sitting between the other two.
        /// </summary>
        CONNECTING
    }
}
