/*
 * Returns true only when the string parses as an absolute URI, so a relative path like "a/b" gives
 * false.
 */
using System;

namespace QuaviTro.WebBandit.Common.Validation
{
    public static class UriValidator
    {
        public static bool Validate(string urlString)
        {
            Uri uri;
            return Uri.TryCreate(urlString, UriKind.Absolute, out uri);
        }
    }
}
