/*
 * Reads a device's task list: the tasks array becomes TaskListTask objects, each pairing a task
 * name with its stack figure.
 */
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Newtonsoft.Json;
using System.Collections.Generic;

/// <summary>
/// DC0002.006.00014Software-Design Document_PC 6.6.28
/// 
/// 
/// Response type: InternalTaskList
/// </summary>
internal sealed class TaskListResponse : DeviceResponse
{
    [JsonProperty("tasks")]
    public List<TaskListTask> Tasks { get; set; }
}

namespace Cascade.Model.DeviceCommunication
{
    public class TaskListTask
    {
        [JsonProperty("task")]
        public string Name { get; set; }

        /// <summary>
        /// Unsigned, so a negative stack value in the reply fails deserialization.
        /// </summary>
        [JsonProperty("stack")]
        public uint StackFree { get; set; }
    }
}
