// Stand-in for Windows DPAPI (System.Security.Cryptography.ProtectedData), which throws off Windows;
// compiled into the library off Windows only. It really encrypts: AES-GCM under a key derived (SHA-256)
// from the user name, the machine name and the optional entropy, with the random nonce kept with the data.
using System.Text;

namespace System.Security.Cryptography;

internal enum DataProtectionScope
{
    CurrentUser
}

internal static class ProtectedData
{
    private const int NonceSize = 12;
    private const int TagSize = 16;

    public static byte[] Protect(byte[] userData, byte[]? optionalEntropy, DataProtectionScope scope)
    {
        var result = new byte[NonceSize + TagSize + userData.Length];
        RandomNumberGenerator.Fill(result.AsSpan(0, NonceSize));
        using var aes = new AesGcm(DeriveKey(optionalEntropy), TagSize);
        aes.Encrypt(result.AsSpan(0, NonceSize), userData, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize));
        return result;
    }

    public static byte[] Unprotect(byte[] encryptedData, byte[]? optionalEntropy, DataProtectionScope scope)
    {
        if (encryptedData.Length < NonceSize + TagSize)
            throw new CryptographicException("The data was not protected for this user on this machine.");
        var result = new byte[encryptedData.Length - NonceSize - TagSize];
        using var aes = new AesGcm(DeriveKey(optionalEntropy), TagSize);
        aes.Decrypt(encryptedData.AsSpan(0, NonceSize), encryptedData.AsSpan(NonceSize + TagSize), encryptedData.AsSpan(NonceSize, TagSize), result);
        return result;
    }

    private static byte[] DeriveKey(byte[]? entropy)
        => SHA256.HashData([.. Encoding.UTF8.GetBytes($"{Environment.UserName}\0{Environment.MachineName}"), .. entropy ?? []]);
}
