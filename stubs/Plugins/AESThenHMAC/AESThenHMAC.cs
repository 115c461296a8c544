// Stand-in for the public-domain AESThenHMAC snippet: AES-CBC encryption then an HMAC-SHA256 tag, as Base64 text.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class AESThenHMAC
{
    const int IvLength = 16;
    const int TagLength = 32;

    // Message layout: non-secret payload | IV | ciphertext | HMAC-SHA256 over everything before it.
    public static string SimpleEncrypt(string secretMessage, byte[] cryptKey, byte[] authKey, byte[] nonSecretPayload = null)
    {
        if (string.IsNullOrEmpty(secretMessage)) throw new ArgumentException("Secret Message Required!", "secretMessage");
        CheckKeys(cryptKey, authKey);
        nonSecretPayload = nonSecretPayload ?? new byte[0];
        byte[] plain = Encoding.UTF8.GetBytes(secretMessage);
        using (Aes aes = Aes.Create())
        {
            aes.Key = cryptKey;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
            using (var stream = new MemoryStream())
            {
                stream.Write(nonSecretPayload, 0, nonSecretPayload.Length);
                stream.Write(aes.IV, 0, IvLength);
                stream.Write(cipher, 0, cipher.Length);
                byte[] body = stream.ToArray();
                byte[] tag = HMACSHA256.HashData(authKey, body);
                stream.Write(tag, 0, tag.Length);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }

    // Null when the tag does not match (wrong key or altered message).
    public static string SimpleDecrypt(string encryptedMessage, byte[] cryptKey, byte[] authKey, int nonSecretPayloadLength = 0)
    {
        if (string.IsNullOrWhiteSpace(encryptedMessage)) throw new ArgumentException("Encrypted Message Required!", "encryptedMessage");
        CheckKeys(cryptKey, authKey);
        byte[] message = Convert.FromBase64String(encryptedMessage);
        int cipherStart = nonSecretPayloadLength + IvLength;
        int cipherLength = message.Length - cipherStart - TagLength;
        if (nonSecretPayloadLength < 0 || cipherLength < IvLength || cipherLength % IvLength != 0) return null;
        byte[] tag = HMACSHA256.HashData(authKey, new ReadOnlySpan<byte>(message, 0, message.Length - TagLength));
        if (!CryptographicOperations.FixedTimeEquals(tag, new ReadOnlySpan<byte>(message, message.Length - TagLength, TagLength))) return null;
        using (Aes aes = Aes.Create())
        {
            aes.Key = cryptKey;
            byte[] iv = new ReadOnlySpan<byte>(message, nonSecretPayloadLength, IvLength).ToArray();
            byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(message, cipherStart, cipherLength), iv, PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(plain);
        }
    }

    // HMAC takes a key of any length; AES needs 16, 24 or 32 bytes.
    static void CheckKeys(byte[] cryptKey, byte[] authKey)
    {
        // This stub accepts a 128-, 192- or 256-bit crypt key and an auth key of any non-zero
        // length, whereas the public AESThenHMAC snippet throws unless both keys are exactly 256
        // bits.
        if (cryptKey == null || (cryptKey.Length != 16 && cryptKey.Length != 24 && cryptKey.Length != 32))
            throw new ArgumentException("Key needs to be 128, 192 or 256 bit!", "cryptKey");
        if (authKey == null || authKey.Length == 0) throw new ArgumentException("Auth key required!", "authKey");
    }
}
