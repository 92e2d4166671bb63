/*
 * Requests the response buffer of one injector, whose number is sent under the key
 * injector_number.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// DC0002.006.00014Software-Design Document_PC 6.6.13.2
    /// 
    /// 
    /// Response type: ResponseBuffer
    /// </summary>
    public class ResponseBufferCommand : DeviceCommand
    {
        [JsonProperty("injector_number")]
        public int InjectorNumberToPoll { get; set; }
    }
}
