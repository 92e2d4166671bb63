using System.Security.Cryptography;

internal sealed class AesSetup {
    public AesManaged Cipher;

    public AesSetup() {
        Cipher = AesCipherFactory.Create(this);
    }

    private AesManaged CreateCipher() {
        var cipher = AesInstanceFactory.Create();
        KeySizeApplier.Apply(cipher, EmbeddedData.GetInt(144));
        PaddingApplier.Apply(cipher, (PaddingMode)EmbeddedData.GetInt(9));
        CipherModeApplier.Apply(cipher, (CipherMode)EmbeddedData.GetInt(4));
        KeyApplier.Apply(cipher, KeyDerivation.Derive(KeyMaterialSource.GetKeyMaterial(), StringTable.GetString(8597)));
        IvApplier.Apply(cipher, EmbeddedData.GetInt(144));
        return cipher;
    }
}
