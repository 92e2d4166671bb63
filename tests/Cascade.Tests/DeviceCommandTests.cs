using Cascade.Model;
using Xunit;

namespace Cascade.Tests
{
    public class DeviceCommandTests
    {
        [Fact]
        public void GetJsonWritesTheCommandKeysAndLeavesUnsetOnesOut()
        {
            var command = new DeviceCommand { DeviceName = "CR", Command = "status", Action = "read" };

            // The key order is fixed. An unset id is still written as 0, while unset string keys
            // are omitted.
            Assert.Equal("{\"device\":\"CR\",\"command\":\"status\",\"id\":0,\"action\":\"read\"}", command.GetJson());
        }
    }
}
