using System.Security.Cryptography;
using System.Text;

internal sealed class AesSetup {
    public AesManaged Cipher;

    public AesSetup() {
        Cipher = CreateCipher();
    }

    private AesManaged CreateCipher() {
        var cipher = new AesManaged();
        cipher.KeySize = EmbeddedData.GetInt(144);
        cipher.Padding = (PaddingMode)EmbeddedData.GetInt(9);
        cipher.Mode = (CipherMode)EmbeddedData.GetInt(4);
        cipher.Key = KeyDerivation.Derive(KeyMaterialSource.GetKeyMaterial(), StringTable.GetString(8597));
        cipher.IV = new byte[EmbeddedData.GetInt(144) / 8];
        return cipher;
    }
}

/// <summary>
/// Derives the device cipher's key from the key material and a text.
/// </summary>
internal static class KeyDerivation {
    internal static byte[] Derive(byte[] material, string text) {
        var input = new byte[material.Length + Encoding.UTF8.GetByteCount(text)];
        material.CopyTo(input, 0);
        Encoding.UTF8.GetBytes(text, 0, text.Length, input, material.Length);
        return MD5.HashData(input);
    }
}
