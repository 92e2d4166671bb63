/*
 * Event argument that carries one unsigned correction id to event handlers.
 */
using System;

namespace Cascade.Model.Testplans
{
    public class CorrectionArgs : EventArgs
    {
        public uint Correction_id;
    }
}
