// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System;

namespace Abot.Poco
{
    /// <summary>
    /// State of one running crawl, handed to the decision callbacks and the event handlers.
    /// </summary>
    public class CrawlContext
    {
        /// <summary>Set by a handler or callback to end the crawl before the next page.</summary>
        public bool IsCrawlStopRequested { get; set; }

        /// <summary>Set by the crawler when CrawlTimeoutSeconds has run out.</summary>
        public bool IsCrawlHardStopRequested { get; internal set; }

        /// <summary>Pages requested so far; the page being decided on is not yet counted.</summary>
        public int CrawledCount { get; internal set; }

        public DateTime CrawlStartDate { get; internal set; }
        public int MemoryUsageBeforeCrawlInMb { get; internal set; }
        public int MemoryUsageAfterCrawlInMb { get; internal set; }
    }
}
