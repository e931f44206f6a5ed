using System.Security.Cryptography;
using System.Text;

namespace ControlSoftware.Properties.Helpers
{
    /// <summary>
    /// Decrypts texts of the update file, e.g. the download link: Base64 of a 16 byte IV followed by
    /// the AES-256-CBC (PKCS7) cipher text under <see cref="Key"/>.
    /// </summary>
    public static class EncryptingDecrypting
    {
        /// <summary>
        /// A SHA-256 digest is 32 bytes, exactly the key length AES-256 needs.
        /// </summary>
        internal static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("GALLANIX Control Software Update"));

        /// <summary>
        /// Throws FormatException on invalid Base64 and CryptographicException on a wrong key or
        /// bad padding.
        /// </summary>
        public static string DecryptFromBase64(string cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using var aes = Aes.Create();
            aes.Key = Key;
            // The first 16 bytes are the IV and the rest is cipher text, so input shorter than 16
            // bytes throws.
            return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
        }
    }
}
