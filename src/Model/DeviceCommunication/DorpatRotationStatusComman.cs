using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014
    /// Software-Design Document_PC
    /// Response: DorpatRotationStatusResponse (6.6.61)
    /// 
    /// ID: DorpatRotationStatus
    /// </summary>
    public class DorpatRotationStatusComman : DeviceCommand
    {
        public DorpatRotationStatusComman()
        {
            Command = "DorpatRotationStatus";
        }
    }
}
