using System;
using System.Security.Cryptography;
using System.Text;

namespace Utility.Encryption
{
    /// <summary>
    /// Decrypts values saved by other programs with a shared key.
    /// </summary>
    public class EncryptionUtil
    {
        /// <summary>
        /// Decrypts the Base64 text of OpenSSL's enc output ("Salted__", an 8-byte salt, then
        /// AES-256-CBC ciphertext); key and IV come from PBKDF2-HMAC-SHA1 with 10000 iterations.
        /// </summary>
        /// <param name="sEncrypted">The Base64 text.</param>
        /// <param name="sKey">The shared key.</param>
        /// <returns>The UTF-8 text.</returns>
        public static string Decrypt(string sEncrypted, string sKey)
        {
            byte[] aData = Convert.FromBase64String(sEncrypted);
            byte[] aSalt = new byte[8];
            Array.Copy(aData, 8, aSalt, 0, 8);
            using (Rfc2898DeriveBytes oDerive = new Rfc2898DeriveBytes(sKey, aSalt, 10000))
            using (Aes oAes = Aes.Create())
            {
                oAes.Mode = CipherMode.CBC;
                oAes.Padding = PaddingMode.PKCS7;
                oAes.Key = oDerive.GetBytes(32);
                oAes.IV = oDerive.GetBytes(16);
                using (ICryptoTransform oDecryptor = oAes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(oDecryptor.TransformFinalBlock(aData, 16, aData.Length - 16));
                }
            }
        }
    }
}
