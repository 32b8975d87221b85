using System.Security.Cryptography;
using System.Text;

namespace IxmeZa.Core.Helpers
{
    public static class RsaHelper
    {
        /// <summary>
        ///     Encrypts the text with the PEM public key, for values that may be logged only encrypted.
        /// </summary>
        public static string Encrypt(string text, string publicKey)
        {
            using var rsa = RSA.Create();
            rsa.ImportFromPem(publicKey);
            return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.OaepSHA256));
        }
    }
}
