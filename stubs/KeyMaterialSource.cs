// Stand-in for the obfuscator's hidden key material behind the device cipher (AesSetup). It is not
// in the repository and is not recovered: there is none, so the key rests on the derivation text.
internal static class KeyMaterialSource
{
    internal static byte[] GetKeyMaterial() => new byte[0];
}
