/*
 * Builds Abot polite crawlers, using either a configuration the caller supplies or a default one,
 * plus an optional custom page requester. The default limits a crawl to 10 pages on the start
 * site, with 10 threads and a one-second delay per domain.
 */
using Abot.Core;
using Abot.Crawler;
using Abot.Poco;

namespace QuaviTro.WebBandit.Domain.Context.Miner
{
    internal static class Crawler
    {
        public static IWebCrawler GetCrawler(CrawlConfiguration configuration = null, PageRequester requester = null)
        {
            if (configuration == null)
            {
                configuration = GetDefaultCrawlerConfiguration();
            }
            
            return new PoliteWebCrawler(configuration, null, null, null, requester, null, null, null, null);
        }

        /// <summary>
        /// Uses Abot's parameterless constructor, so the default configuration below is not
        /// applied.
        /// </summary>
        public static IWebCrawler GetDefaultWebCrawler()
        {
            return new PoliteWebCrawler();
        }

        public static CrawlConfiguration GetDefaultCrawlerConfiguration()
        {
            // In Abot a zero disables the crawl timeout and the per-domain page cap, which leaves
            // MaxPagesToCrawl as the only page limit.
            return new CrawlConfiguration
            {
                CrawlTimeoutSeconds = 0,
                DownloadableContentTypes = "text/html, text/plain, text/xml, application/json",
                IsExternalPageCrawlingEnabled = false,
                IsExternalPageLinksCrawlingEnabled = false,
                IsRespectRobotsDotTextEnabled = false,
                IsUriRecrawlingEnabled = false,
                MaxConcurrentThreads = 10,
                MaxPagesToCrawl = 10,
                MaxPagesToCrawlPerDomain = 0,
                MinCrawlDelayPerDomainMilliSeconds = 1000,
                UserAgentString = "Web Bandit - Bot"
            };
        }

    }
}
