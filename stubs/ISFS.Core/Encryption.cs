// Stand-in for the ISFS.Core library's Encryption, which can't be had here:
// AES with a key of the stand-in's own, a random IV before the cipher text, all as Base64.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ISFS.Core
{
    public static class Encryption
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("ISFS.Core stand-in AES key 256b!");

        public static string Encrypt(string val)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                var plainText = Encoding.UTF8.GetBytes(val);
                using (var encryptor = aes.CreateEncryptor())
                {
                    var cipherText = encryptor.TransformFinalBlock(plainText, 0, plainText.Length);
                    return Convert.ToBase64String(aes.IV.Concat(cipherText).ToArray());
                }
            }
        }

        public static string Decrypt(string val)
        {
            var data = Convert.FromBase64String(val);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = data.Take(aes.BlockSize / 8).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, aes.IV.Length, data.Length - aes.IV.Length));
                }
            }
        }
    }
}
