// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace QuaviTro.Framework.Security.Cryptography
{
    /// <summary>
    /// AES encryption of text with a key derived from a key text; the result is Base64 of the IV, the
    /// cipher text and its HMAC, so decrypting with another key fails.
    /// </summary>
    public class CryptoAES
    {
        public string EncryptString(string text, string key)
        {
            using (var aes = Aes.Create())
            {
                var keys = DeriveKeys(key);
                aes.Key = keys.Item1;
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(text);
                using (var encryptor = aes.CreateEncryptor())
                {
                    var data = aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray();
                    using (var hmac = new HMACSHA256(keys.Item2))
                    {
                        return Convert.ToBase64String(data.Concat(hmac.ComputeHash(data)).ToArray());
                    }
                }
            }
        }

        public string DecryptString(string text, string key)
        {
            var bytes = Convert.FromBase64String(text);
            var keys = DeriveKeys(key);
            if (bytes.Length < 48)
                throw new CryptographicException("The text is not an encrypted string.");
            var data = bytes.Take(bytes.Length - 32).ToArray();
            using (var hmac = new HMACSHA256(keys.Item2))
            {
                if (!hmac.ComputeHash(data).SequenceEqual(bytes.Skip(data.Length)))
                    throw new CryptographicException("The text was not encrypted with this key.");
            }

            using (var aes = Aes.Create())
            {
                aes.Key = keys.Item1;
                aes.IV = data.Take(16).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
        }

        private static Tuple<byte[], byte[]> DeriveKeys(string key)
        {
            using (var derive = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes("QuaviTro.Framework.CryptoAES"), 1000))
            {
                return Tuple.Create(derive.GetBytes(32), derive.GetBytes(32));
            }
        }
    }
}
