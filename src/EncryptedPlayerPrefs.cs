/*
 * Each int is stored with SetString under the hex SHA-256 of its key, as Base64 AES-CBC ciphertext
 * of "key:value". The AES key is the SHA-256 of a fixed text and the IV comes from a hash of the
 * key, so both are the same on every call and GetInt rebuilds them to decrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Ints kept AES-encrypted under a hashed key. The text holds the key too, so a changed or
/// copied value fails to decrypt or to match and reads as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
    private static readonly byte[] secret = hash("ring-prefs:7f3a91c2e4b05d68");

    private static byte[] hash(string text)
    {
        return SHA256.HashData(Encoding.UTF8.GetBytes(text));
    }

    private static string storedKey(string key)
    {
        return Convert.ToHexString(hash(key));
    }

    private static byte[] iv(string key)
    {
        // The first 16 bytes of the 32-byte hash fill one AES block, so the same key and value
        // always give the same stored text.
        return hash("iv:" + key).AsSpan(0, 16).ToArray();
    }

    public static void SetInt(string key, int value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = secret;
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(key + ":" + value), iv(key));
            PlayerPrefs.SetString(storedKey(key), Convert.ToBase64String(data));
        }
    }

    public static int GetInt(string key, int defaultValue)
    {
        string stored = PlayerPrefs.GetString(storedKey(key), "");
        if (stored.Length == 0)
        {
            return defaultValue;
        }

        try
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = secret;
                string text = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(stored), iv(key)));
                int value;
                // E.g. key "best", value 120: plaintext "best:120", and Substring(5) gives "120".
                // Text stored under another key fails the prefix check.
                if (text.StartsWith(key + ":", StringComparison.Ordinal) && int.TryParse(text.Substring(key.Length + 1), out value))
                {
                    return value;
                }
            }
        }
        catch (FormatException)
        {
        }
        catch (CryptographicException)
        {
        }
        return defaultValue;
    }
}
