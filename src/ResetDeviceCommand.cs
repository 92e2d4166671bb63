/// <summary>
/// Device command whose JSON holds a single "reset" field, its value taken from StringTable.
/// </summary>
internal sealed class ResetDeviceCommand : Cascade.Model.DeviceCommand {
	[Newtonsoft.Json.JsonPropertyAttribute("reset")]
	public string Reset = StringTable.rnf(8380);
}
