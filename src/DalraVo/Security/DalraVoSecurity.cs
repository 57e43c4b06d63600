/*
 * Encrypts text with AES in CBC mode and PKCS7 padding, under a key made by hashing the key string
 * with SHA-256, and decrypts that output. The output is Base64 of the 16-byte IV followed by the
 * cipher bytes, and decryption reads the IV back from the front. Both sides must pass the same key
 * string; a different one gives other bytes or a padding error.
 */
namespace DalraVo.Security
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public static class DalraVoSecurity
    {
        private const int IV_LENGTH = 16;

        public static string EncryptStringAES(string plainText, string key)
        {
            using (Aes aes = CreateAes(key))
            {
                // The IV of a new Aes instance is random, so encrypting the same text twice gives
                // different output.
                byte[] iv = aes.IV;
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv, PaddingMode.PKCS7);
                // For example, "abc" is 3 bytes, padded to one 16-byte block; with the IV that
                // makes 32 bytes, or 44 Base64 characters. Even empty text gets a full padding
                // block, so output is never under 32 bytes.
                byte[] output = new byte[IV_LENGTH + cipher.Length];
                Buffer.BlockCopy(iv, 0, output, 0, IV_LENGTH);
                Buffer.BlockCopy(cipher, 0, output, IV_LENGTH, cipher.Length);
                return Convert.ToBase64String(output);
            }
        }

        public static string DecryptStringAES(string cipherText, string key)
        {
            byte[] input = Convert.FromBase64String(cipherText);

            // Input no longer than the IV cannot hold a cipher block, so it is rejected before
            // decrypting; text that is not valid Base64 has already thrown FormatException above.
            if (input.Length <= IV_LENGTH)
            {
                throw new CryptographicException("Cipher text is too short.");
            }

            using (Aes aes = CreateAes(key))
            {
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(input, IV_LENGTH, input.Length - IV_LENGTH), new ReadOnlySpan<byte>(input, 0, IV_LENGTH), PaddingMode.PKCS7);
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            // SHA-256 always yields 32 bytes, so any key string becomes a 256-bit AES key.
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
            return aes;
        }
    }
}
