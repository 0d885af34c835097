// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System;
using Abot.Poco;

namespace Abot.Crawler
{
    /// <summary>
    /// A crawler: its events, its decision callbacks and the crawl itself.
    /// </summary>
    public interface IWebCrawler
    {
        /// <summary>Raised before a page allowed by ShouldCrawlPage is requested.</summary>
        event EventHandler<PageCrawlStartingArgs> PageCrawlStarting;

        /// <summary>Raised after a page has been requested, unless its content was refused.</summary>
        event EventHandler<PageCrawlCompletedArgs> PageCrawlCompleted;

        /// <summary>Raised when ShouldCrawlPage or ShouldDownloadPageContent refuses a page.</summary>
        event EventHandler<PageCrawlDisallowedArgs> PageCrawlDisallowed;

        /// <summary>Registers the decision asked before each page is requested.</summary>
        void ShouldCrawlPage(Func<PageToCrawl, CrawlContext, CrawlDecision> decisionMaker);

        /// <summary>Registers the decision asked before a page's content is read.</summary>
        void ShouldDownloadPageContent(Func<CrawledPage, CrawlContext, CrawlDecision> decisionMaker);

        /// <summary>Crawls from uri and returns when the crawl is over.</summary>
        CrawlResult Crawl(Uri uri);
    }
}
