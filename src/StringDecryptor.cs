using System;
using System.Text;

/// <summary>
/// Encoding of the save files: the text's UTF-8 bytes are XORed with the key's UTF-8 bytes
/// (repeated as often as needed) and written as Base64. DecryptString undoes EncryptString with
/// the same key.
/// </summary>
public static class StringDecryptor
{
    public static string EncryptString(string text, string key)
    {
        return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text), key));
    }

    public static string DecryptString(string text, string key)
    {
        return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text), key));
    }

    private static byte[] Xor(byte[] data, string key)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        for (int i = 0; i < data.Length; i++)
        {
            data[i] ^= keyBytes[i % keyBytes.Length];
        }
        return data;
    }
}
