/*
 * Carries a received device response to event handlers, and builds two flow-meter commands that
 * set their command string and a default list of transducer names, serialized as "transducers".
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Cascade.Model.Coding;

namespace Cascade.Model.DeviceCommunication
{
	public class ResponseReceivedEventArgs : EventArgs
	{
		/// <summary>
		/// The private setter means handlers can read the response but not replace it.
		/// </summary>
		public DeviceResponse Response { get; private set; }

		public ResponseReceivedEventArgs(DeviceResponse response)
		{
			this.Response = response;
		}
	}

	public class FlowMeterResetCommand : DeviceCommand
	{
		public FlowMeterResetCommand()
		{
			this.Command = "FMReset";
			// Each command gets its own new list, so callers can edit it without affecting other
			// instances.
			this.Transducers = new System.Collections.Generic.List<string>() { "FlowMaster1", "FlowMaster2", "FlowMeter160", "FlowMeter161", "FlowMeter146", "FlowMeter81", "FlowMeter80", "FlowMeter63" };
		}

		/// <summary>
		/// Order = 100 places this property after lower-ordered properties in the JSON output.
		/// </summary>
		[JsonProperty("transducers", Order = 100)]
		public System.Collections.Generic.List<string> Transducers { get; set; }
	}

	public class FlowMeterDrainCommand : DeviceCommand
	{
		public FlowMeterDrainCommand()
		{
			this.Command = "FMDrain";
			this.Transducers = new System.Collections.Generic.List<string>() { "FlowMaster2", "FlowMeter161" };
		}

		[JsonProperty("transducers", Order = 100)]
		public System.Collections.Generic.List<string> Transducers { get; set; }
	}
}
