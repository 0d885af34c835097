/*
 * Background work that fetches a URL's content as a string. The constructor checks the URL format
 * up front and throws InvalidDataException if it fails, so GetResult only runs on a URL that
 * passed the check.
 */
using System;
using System.IO;
using System.Net;

namespace QuaviTro.ParallelNET
{
    public class UrlReaderBackgroundWork : BackgroundWork
    {
        private readonly string _url;

        public UrlReaderBackgroundWork(string url)
        {
            if (!Validate(url))
            {
                throw new InvalidDataException(string.Format("Url is not in the proper format: {0}", url));
            }
            _url = url;
        }

        /// <summary>
        /// Returns false rather than throwing. Null or empty input fails, and so does a string the
        /// Uri constructor rejects, such as "example.com" with no scheme.
        /// </summary>
        private bool Validate(string url)
        {
            try
            {
                bool isValid = true;
                if (string.IsNullOrEmpty(url))
                {
                    isValid = false;
                }
                else
                {
                    try
                    {
                        Uri uri = new Uri(url);
                        // Relative or badly escaped URIs are rejected even when they parse.
                        if (!uri.IsAbsoluteUri || !uri.IsWellFormedOriginalString())
                        {
                            isValid = false;
                        }
                    }
                    catch (UriFormatException)
                    {
                        isValid = false;
                    }
                }

                return isValid;
            }
            catch (Exception )
            {
                return false;
            }
        }

        public override object GetResult()
        {
            // A new WebClient is used and disposed on each call. Download errors go to the caller.
            using (WebClient wc = new WebClient())
            {
                return wc.DownloadString(_url);
            }
        }
    }
}
