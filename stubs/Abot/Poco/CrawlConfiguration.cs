// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
namespace Abot.Poco
{
    /// <summary>
    /// Settings of one crawl. A limit of zero or less means no limit. The crawl is sequential, so
    /// MaxConcurrentThreads and HttpServicePointConnectionLimit are kept but not used; the memory
    /// limits and IsForcedLinkParsingEnabled are kept but not used either.
    /// </summary>
    public class CrawlConfiguration
    {
        #region Limits

        /// <summary>Seconds after which the crawl stops; it sets CrawlContext.IsCrawlHardStopRequested.</summary>
        public long CrawlTimeoutSeconds { get; set; }

        /// <summary>Pages requested, at most, over the whole crawl.</summary>
        public long MaxPagesToCrawl { get; set; }

        /// <summary>Pages requested, at most, from one host.</summary>
        public long MaxPagesToCrawlPerDomain { get; set; }

        /// <summary>Links followed, at most, from the start page (the start page has depth 0).</summary>
        public int MaxCrawlDepth { get; set; }

        /// <summary>Larger pages are crawled without their content.</summary>
        public long MaxPageSizeInBytes { get; set; }

        /// <summary>Least time between two requests to the same host.</summary>
        public int MinCrawlDelayPerDomainMilliSeconds { get; set; }

        public int MaxConcurrentThreads { get; set; }
        public int MaxMemoryUsageInMb { get; set; }
        public int MaxMemoryUsageCacheTimeInSeconds { get; set; }
        public int MinAvailableMemoryRequiredInMb { get; set; }
        /// <summary>Largest robots.txt Crawl-delay that raises the delay between two requests to the same host.</summary>
        public int MaxRobotsDotTextCrawlDelayInSeconds { get; set; }

        #endregion Limits

        #region Pages and links

        /// <summary>Comma-separated content types whose content is downloaded; empty means any.</summary>
        public string DownloadableContentTypes { get; set; }

        /// <summary>Whether pages on hosts other than the start page's are crawled.</summary>
        public bool IsExternalPageCrawlingEnabled { get; set; }

        /// <summary>Whether the links of a crawled external page are followed.</summary>
        public bool IsExternalPageLinksCrawlingEnabled { get; set; }

        /// <summary>Whether a page already scheduled may be scheduled again.</summary>
        public bool IsUriRecrawlingEnabled { get; set; }

        /// <summary>Whether anchors with rel="nofollow" are skipped.</summary>
        public bool IsRespectAnchorRelNoFollowEnabled { get; set; }

        /// <summary>Whether a page whose robots meta tag says nofollow has its links skipped.</summary>
        public bool IsRespectMetaRobotsNoFollowEnabled { get; set; }

        /// <summary>Whether pages that each domain's robots.txt disallows, for "*" or RobotsDotTextUserAgentString, are refused.</summary>
        public bool IsRespectRobotsDotTextEnabled { get; set; }
        public string RobotsDotTextUserAgentString { get; set; }
        public bool IsForcedLinkParsingEnabled { get; set; }

        #endregion Pages and links

        #region Http requests

        public string UserAgentString { get; set; }
        public int HttpRequestTimeoutInSeconds { get; set; }
        public bool IsHttpRequestAutoRedirectsEnabled { get; set; }
        public int HttpRequestMaxAutoRedirects { get; set; }
        public bool IsHttpRequestAutomaticDecompressionEnabled { get; set; }
        public int HttpServicePointConnectionLimit { get; set; }

        #endregion Http requests
    }
}
