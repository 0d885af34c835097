/*
 * Encrypts and decrypts under a per-instance key with one CryptoAES helper that every instance
 * shares. The string overloads work on text directly. The generic pair serializes an object,
 * Base64-encodes it through Encoder and then encrypts, and Decrypt<T> undoes those steps in
 * reverse order.
 */
using QuaviTro.Framework;
using QuaviTro.Framework.Security.Cryptography;
using QuaviTro.Framework.ToolBelt.Serialization;

namespace QuaviTro.WebBandit.Common.Cryptography
{
    public class Cypher
    {
        private readonly string _securityKey;
        private static readonly CryptoAES Cryptographer = new CryptoAES();

        public Cypher(string securityKey)
        {
            _securityKey = securityKey;
        }

        public string Encrypt(string data)
        {
            return Cryptographer.EncryptString(data, _securityKey);
        }

        public string Encrypt<T>(T data) where T : new()
        {
            var text = Serializer.Serialize<T>(data);
            var encodedText = Encoder.Encode(text);
            return Cryptographer.EncryptString(encodedText, _securityKey);
        }

        public string Decrypt(string data)
        {
            return Cryptographer.DecryptString(data, _securityKey);
        }

        /// <summary>
        /// This only pairs with Encrypt&lt;T&gt;, because text from the plain Encrypt lacks the
        /// Base64 layer that this method removes.
        /// </summary>
        public T Decrypt<T>(string data) where T : new()
        {
            var text = Cryptographer.DecryptString(data, _securityKey);
            var decodedText = text.Base64Decode();
            return Serializer.Deserialize<T>(decodedText);
        }
    }
}
