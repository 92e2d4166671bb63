/// <summary>
/// Restores a string by XOR-ing each UTF-16 char with the integer key, through one shared Decryptor
/// instance.
/// </summary>
internal sealed class StringDecryptor
{
    public static string Decrypt(string a, int b)
    {
        return StringDecryptor.Decryptor.Instance.DecryptChars(a, b);
    }
    private sealed class Decryptor
    {
        private Decryptor()
        {
        }
        public string DecryptChars(string a, int b)
        {
            int a2 = a.Length;
            char[] a3 = a.ToCharArray();
            // Walks from the last index down to zero, so an empty string returns empty.
            while ((a2 = a2 - 1) >= 0)
                a3[a2] = (char)(a3[a2] ^ b);
            return new string(a3);
        }
        public static readonly StringDecryptor.Decryptor Instance = new StringDecryptor.Decryptor();
    }
}
