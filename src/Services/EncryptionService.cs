/*
 * Encrypts and decrypts strings with AES in CBC mode with PKCS7 padding, producing and accepting
 * Base64 text. The key and IV either come from a per-user key file protected with Windows DPAPI,
 * created on first use, or are passed in directly. Text only round-trips when both calls use the
 * same pair.
 */
using System.Security.Cryptography;
using ProGradeFinance.Domain.Interfaces;

namespace ProGradeFinance.Infrastructure.Services;

public class EncryptionService : IEncryptionService
{
    /// <summary>
    /// Before protection, the key file holds 48 bytes: the 32-byte key followed by the 16-byte IV.
    /// </summary>
    private readonly byte[] _key;
    private readonly byte[] _iv;

    public EncryptionService()
    {
        var keyPath = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "ProGradeFinance", ".keystore");

        if (System.IO.File.Exists(keyPath))
        {
            // Unprotect only succeeds for the same Windows user who wrote the file, and the slices
            // rely on the 48-byte layout written below.
            var data = ProtectedData.Unprotect(System.IO.File.ReadAllBytes(keyPath), null, DataProtectionScope.CurrentUser);
            _key = data[..32];
            _iv = data[32..48];
        }
        else
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(keyPath)!);
            _key = RandomNumberGenerator.GetBytes(32);
            _iv = RandomNumberGenerator.GetBytes(16);
            var combined = new byte[48];
            Buffer.BlockCopy(_key, 0, combined, 0, 32);
            Buffer.BlockCopy(_iv, 0, combined, 32, 16);
            var protectedData = ProtectedData.Protect(combined, null, DataProtectionScope.CurrentUser);
            System.IO.File.WriteAllBytes(keyPath, protectedData);
        }
    }

    /// <summary>
    /// The arrays are stored as passed; the AES key and IV setters in Encrypt and Decrypt reject a
    /// key that isn't 16, 24 or 32 bytes or an IV that isn't 16 bytes.
    /// </summary>
    public EncryptionService(byte[] key, byte[] iv)
    {
        _key = key;
        _iv = iv;
    }

    public string Encrypt(string plainText)
    {
        // Null and empty strings pass through unchanged in both directions, so an empty value
        // never becomes ciphertext.
        if (string.IsNullOrEmpty(plainText))
            return plainText;

        using var aes = Aes.Create();
        aes.Key = _key;
        aes.IV = _iv;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;

        using var encryptor = aes.CreateEncryptor();
        var plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        var cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        return Convert.ToBase64String(cipherBytes);
    }

    public string Decrypt(string cipherText)
    {
        if (string.IsNullOrEmpty(cipherText))
            return cipherText;

        using var aes = Aes.Create();
        aes.Key = _key;
        aes.IV = _iv;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;

        using var decryptor = aes.CreateDecryptor();
        // Malformed Base64 throws here, and a wrong key or damaged data usually fails the padding
        // check in TransformFinalBlock.
        var cipherBytes = Convert.FromBase64String(cipherText);
        var plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
        return System.Text.Encoding.UTF8.GetString(plainBytes);
    }
}
