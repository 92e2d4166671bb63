using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014Software-Design Document_PC 6.6.31
    /// 
    /// 
    /// Response type: HeapFree
    /// </summary>
    public class HeapFreeResponse : DeviceResponse
    {
        /// <summary>
        /// The same "size" key as StackFree, read here as free heap.
        /// </summary>
        [JsonProperty("size")]
        public int HeapFree { get; set; }
    }
}
