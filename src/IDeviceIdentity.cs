/// <summary>
/// Exposes a device's base name as one read-write string property.
/// </summary>
internal interface IDeviceIdentity
{
    string BaseDeviceName { get; set; }
}
