/*
 * Event arguments reporting whether a port's hardware is open and its connection state.
 */
using System;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014
    /// Software-Design Document_PC
    /// </summary>
    public class PortEvents : EventArgs
    {
        public bool HWOpenState;
        public ConnectionStateEnum ConnectionState;
    }
}
