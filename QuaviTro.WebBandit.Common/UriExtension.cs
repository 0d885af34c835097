/*
 * Turns a link into an absolute URL against domainUrl.
 */
using System;

namespace QuaviTro.WebBandit.Common
{
    public static class UriExtension
    {
        public static string ToAbsolute(string domainUrl, string relativeUrl)
        {
            if (relativeUrl.StartsWith("//"))
            {
                return string.Format("{0}:{1}", new Uri(domainUrl).Scheme, relativeUrl);
            }

            // Relative links are joined with one slash after trimming spaces and slashes, so
            // "base/" plus "/a" gives "base/a".
            if (!new Uri(relativeUrl, UriKind.RelativeOrAbsolute).IsAbsoluteUri)
            {
                //it's relative
                return string.Format("{0}/{1}", domainUrl.TrimEnd(' ', '/'), relativeUrl.TrimStart(' ', '/'));
            }

            //it's absolute
            return relativeUrl;
        }
    }
}
