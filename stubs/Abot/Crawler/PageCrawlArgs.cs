// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System;
using Abot.Poco;

namespace Abot.Crawler
{
    /// <summary>
    /// Arguments of PageCrawlStarting.
    /// </summary>
    public class PageCrawlStartingArgs : EventArgs
    {
        internal PageCrawlStartingArgs(CrawlContext crawlContext, PageToCrawl pageToCrawl)
        {
            CrawlContext = crawlContext;
            PageToCrawl = pageToCrawl;
        }

        public CrawlContext CrawlContext { get; private set; }
        public PageToCrawl PageToCrawl { get; private set; }
    }

    /// <summary>
    /// Arguments of PageCrawlCompleted.
    /// </summary>
    public class PageCrawlCompletedArgs : EventArgs
    {
        internal PageCrawlCompletedArgs(CrawlContext crawlContext, CrawledPage crawledPage)
        {
            CrawlContext = crawlContext;
            CrawledPage = crawledPage;
        }

        public CrawlContext CrawlContext { get; private set; }
        public CrawledPage CrawledPage { get; private set; }
    }

    /// <summary>
    /// Arguments of PageCrawlDisallowed.
    /// </summary>
    public class PageCrawlDisallowedArgs : EventArgs
    {
        internal PageCrawlDisallowedArgs(CrawlContext crawlContext, PageToCrawl pageToCrawl, string disallowedReason)
        {
            CrawlContext = crawlContext;
            PageToCrawl = pageToCrawl;
            DisallowedReason = disallowedReason;
        }

        public CrawlContext CrawlContext { get; private set; }
        public PageToCrawl PageToCrawl { get; private set; }
        public string DisallowedReason { get; private set; }
    }
}
