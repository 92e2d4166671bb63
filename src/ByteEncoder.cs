using System.Text;

/// <summary>
/// Turns a command's JSON into the bytes sent to the device: UTF-8 text ending in a carriage return.
/// </summary>
internal sealed class ByteEncoder {
    internal static byte[] Encode(string json) => Encoding.UTF8.GetBytes(json + "\r");
}
