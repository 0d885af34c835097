// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System;

namespace Abot.Poco
{
    /// <summary>
    /// Outcome of one crawl. A failed page request is not an error; an exception thrown by a
    /// callback or handler ends the crawl and is kept in ErrorException.
    /// </summary>
    public class CrawlResult
    {
        public Uri RootUri { get; internal set; }
        public TimeSpan Elapsed { get; internal set; }
        public Exception ErrorException { get; internal set; }
        public CrawlContext CrawlContext { get; internal set; }

        public bool ErrorOccurred
        {
            get { return ErrorException != null; }
        }
    }
}
