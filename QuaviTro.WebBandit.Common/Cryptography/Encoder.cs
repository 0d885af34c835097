/*
 * Thin named wrappers over the framework's Base64Encode and Base64Decode string extensions;
 * Cypher.Encrypt<T> uses Encode.
 */
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Common.Cryptography
{
    public static class Encoder
    {
        public static string Encode(string text)
        {
            return text.Base64Encode();
        }

        public static string Decode(string text)
        {
            return text.Base64Decode();
        }
    }
}
