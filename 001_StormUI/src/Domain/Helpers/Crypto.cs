using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Storm.Domain.Helpers
{
    /// <summary>AES with a key derived from a password; the text form is Base64 of the IV followed by
    /// the cipher text. Link configs that users paste and every saved server URL use it.</summary>
    public static class Crypto
    {
        public const string Pwd = "Storm.UI.ServerLink";

        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("Storm.Crypto.Salt");

        public static string Encrypt(string text, string pwd)
        {
            using (var aes = Create(pwd))
            using (var encryptor = aes.CreateEncryptor())
            {
                var data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray());
            }
        }

        public static string Decrypt(string text, string pwd)
        {
            var data = Convert.FromBase64String(text);
            using (var aes = Create(pwd))
            {
                aes.IV = data.Take(aes.BlockSize / 8).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, aes.IV.Length, data.Length - aes.IV.Length));
                }
            }
        }

        private static Aes Create(string pwd)
        {
            var aes = Aes.Create();
            using (var key = new Rfc2898DeriveBytes(pwd, Salt, 10000))
            {
                aes.Key = key.GetBytes(32);
            }
            return aes;
        }
    }
}
