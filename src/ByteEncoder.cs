/// <summary>
/// Declares no members, so any encoding must be added here before use.
/// </summary>
internal sealed class ByteEncoder {
}
