// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System;
using System.Text;

namespace QuaviTro.Framework
{
    /// <summary>
    /// Base64 of the UTF-8 bytes of a text, as a helper and as string extensions.
    /// </summary>
    public static class Base64
    {
        public static string Base64Encode(this string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Base64Decode(this string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
