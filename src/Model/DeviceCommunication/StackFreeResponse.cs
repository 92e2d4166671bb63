using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014Software-Design Document_PC 6.6.29
    /// 
    /// 
    /// Response type: StackFree
    /// </summary>
    public class StackFreeResponse : DeviceResponse
    {
        /// <summary>
        /// Shares the "size" key with HeapFree; which one applies depends only on the response
        /// type.
        /// </summary>
        [JsonProperty("size")]
        public int StackFree { get; set; }
    }
}
