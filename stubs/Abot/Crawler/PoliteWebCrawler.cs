// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Abot.Core;
using Abot.Poco;
using Abot.Util;
using HtmlAgilityPack;
using log4net;

namespace Abot.Crawler
{
    /// <summary>
    /// Sequential breadth-first crawler that waits MinCrawlDelayPerDomainMilliSeconds, or a longer
    /// robots.txt Crawl-delay, between two requests to the same host. Events and callbacks run on
    /// the thread that calls Crawl.
    /// </summary>
    public class PoliteWebCrawler : IWebCrawler
    {
        private static readonly ILog Logger = LogManager.GetLogger("AbotLogger");
        private readonly CrawlConfiguration _config;
        private readonly PageRequester _pageRequester;
        private Func<PageToCrawl, CrawlContext, CrawlDecision> _shouldCrawlPage;
        private Func<CrawledPage, CrawlContext, CrawlDecision> _shouldDownloadPageContent;

        public PoliteWebCrawler() : this(null, null, null, null, null, null, null, null, null)
        {
        }

        /// <summary>
        /// A null configuration or page requester is replaced by a default one; the object
        /// arguments are not used.
        /// </summary>
        public PoliteWebCrawler(CrawlConfiguration crawlConfiguration, object notUsed1, object notUsed2, object notUsed3,
            PageRequester pageRequester, object notUsed4, object notUsed5, object notUsed6, object notUsed7)
        {
            // A null configuration becomes a new CrawlConfiguration with every setting at its
            // default: zero limits, false flags and null strings. Abot instead reads the abot
            // section of the application's config file. Because zero means no limit here, a
            // default-built crawler has no timeout, page cap, depth cap or delay, and does not
            // follow external links or respect robots.txt.
            _config = crawlConfiguration ?? new CrawlConfiguration();
            _pageRequester = pageRequester ?? new PageRequester(_config);
        }

        public event EventHandler<PageCrawlStartingArgs> PageCrawlStarting;
        public event EventHandler<PageCrawlCompletedArgs> PageCrawlCompleted;
        public event EventHandler<PageCrawlDisallowedArgs> PageCrawlDisallowed;

        public void ShouldCrawlPage(Func<PageToCrawl, CrawlContext, CrawlDecision> decisionMaker)
        {
            _shouldCrawlPage = decisionMaker;
        }

        public void ShouldDownloadPageContent(Func<CrawledPage, CrawlContext, CrawlDecision> decisionMaker)
        {
            _shouldDownloadPageContent = decisionMaker;
        }

        public CrawlResult Crawl(Uri uri)
        {
            var context = new CrawlContext { CrawlStartDate = DateTime.Now, MemoryUsageBeforeCrawlInMb = MemoryInfo.CurrentUsageInMb() };
            var result = new CrawlResult { RootUri = uri, CrawlContext = context };
            Stopwatch timer = Stopwatch.StartNew();
            Logger.InfoFormat("About to crawl site [{0}]", uri);
            try
            {
                CrawlSite(uri, context, timer);
            }
            catch (Exception ex)
            {
                result.ErrorException = ex;
                Logger.Error(string.Format("An error occurred while crawling site [{0}]", uri), ex);
            }
            result.Elapsed = timer.Elapsed;
            context.MemoryUsageAfterCrawlInMb = MemoryInfo.CurrentUsageInMb();
            Logger.InfoFormat("Crawl complete for site [{0}]: [{1}] pages in [{2}]", uri, context.CrawledCount, result.Elapsed);
            return result;
        }

        private void CrawlSite(Uri rootUri, CrawlContext context, Stopwatch timer)
        {
            var queue = new Queue<PageToCrawl>();
            var scheduled = new HashSet<Uri> { rootUri };
            var siteHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { rootUri.Host };
            var lastRequestByHost = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
            var pagesByHost = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            var robotsByDomain = new Dictionary<string, RobotsDotText>(StringComparer.OrdinalIgnoreCase);
            queue.Enqueue(new PageToCrawl { Uri = rootUri });

            while (queue.Count > 0 && !context.IsCrawlStopRequested)
            {
                if (_config.CrawlTimeoutSeconds > 0 && timer.Elapsed.TotalSeconds >= _config.CrawlTimeoutSeconds)
                {
                    context.IsCrawlHardStopRequested = true;
                    break;
                }
                if (_config.MaxPagesToCrawl > 0 && context.CrawledCount >= _config.MaxPagesToCrawl)
                {
                    break;
                }

                PageToCrawl page = queue.Dequeue();
                string host = page.Uri.Host;
                long hostPages;
                pagesByHost.TryGetValue(host, out hostPages);
                if (_config.MaxPagesToCrawlPerDomain > 0 && hostPages >= _config.MaxPagesToCrawlPerDomain)
                {
                    continue;
                }

                RobotsDotText robots = GetRobotsDotText(page.Uri, robotsByDomain);
                if (robots.IsDisallowed(page.Uri))
                {
                    Logger.DebugFormat("Page [{0}] not crawled: disallowed by robots.txt", page.Uri);
                    PageCrawlDisallowed?.Invoke(this, new PageCrawlDisallowedArgs(context, page, "Page is disallowed by robots.txt"));
                    continue;
                }

                CrawlDecision decision = _shouldCrawlPage != null ? _shouldCrawlPage(page, context) : null;
                if (decision != null && !decision.Allow)
                {
                    Logger.DebugFormat("Page [{0}] not crawled: [{1}]", page.Uri, decision.Reason);
                    PageCrawlDisallowed?.Invoke(this, new PageCrawlDisallowedArgs(context, page, decision.Reason));
                    continue;
                }

                PageCrawlStarting?.Invoke(this, new PageCrawlStartingArgs(context, page));
                WaitForHost(host, lastRequestByHost, robots);

                bool contentRefused = false;
                CrawledPage crawledPage = _pageRequester.MakeRequest(page, p =>
                {
                    CrawlDecision download = _shouldDownloadPageContent != null ? _shouldDownloadPageContent(p, context) : null;
                    contentRefused = download != null && !download.Allow;
                    if (contentRefused)
                    {
                        PageCrawlDisallowed?.Invoke(this, new PageCrawlDisallowedArgs(context, p, download.Reason));
                    }
                    return !contentRefused;
                });
                lastRequestByHost[host] = DateTime.Now;
                pagesByHost[host] = hostPages + 1;
                context.CrawledCount++;
                if (contentRefused)
                {
                    continue;
                }

                // A start page that redirects to another host makes that host part of the site.
                if (page.CrawlDepth == 0)
                {
                    siteHosts.Add(crawledPage.ResponseUri.Host);
                }
                Logger.InfoFormat("Page crawl complete, Url:[{0}] Parent:[{1}]", page.Uri, page.ParentUri);
                PageCrawlCompleted?.Invoke(this, new PageCrawlCompletedArgs(context, crawledPage));

                foreach (PageToCrawl link in GetLinks(crawledPage, siteHosts))
                {
                    if (_config.IsUriRecrawlingEnabled || scheduled.Add(link.Uri))
                    {
                        queue.Enqueue(link);
                    }
                }
            }
        }

        /// <summary>
        /// The domain's robots.txt, read once per crawl; it bars nothing when robots.txt is not
        /// respected, missing or unreadable.
        /// </summary>
        private RobotsDotText GetRobotsDotText(Uri uri, Dictionary<string, RobotsDotText> robotsByDomain)
        {
            string domain = uri.GetLeftPart(UriPartial.Authority);
            RobotsDotText robots;
            if (!robotsByDomain.TryGetValue(domain, out robots))
            {
                string text = _config.IsRespectRobotsDotTextEnabled ? _pageRequester.GetText(new Uri(domain + "/robots.txt")) : null;
                robots = new RobotsDotText(text, _config.RobotsDotTextUserAgentString);
                robotsByDomain[domain] = robots;
            }
            return robots;
        }

        /// <summary>
        /// Sleeps until MinCrawlDelayPerDomainMilliSeconds, or the robots.txt Crawl-delay up to
        /// MaxRobotsDotTextCrawlDelayInSeconds when that is longer, have passed since the last
        /// request to host.
        /// </summary>
        private void WaitForHost(string host, Dictionary<string, DateTime> lastRequestByHost, RobotsDotText robots)
        {
            DateTime last;
            double robotsDelay = (_config.MaxRobotsDotTextCrawlDelayInSeconds > 0 ? Math.Min(robots.CrawlDelayInSeconds, _config.MaxRobotsDotTextCrawlDelayInSeconds) : robots.CrawlDelayInSeconds) * 1000;
            double delay = Math.Max(_config.MinCrawlDelayPerDomainMilliSeconds, robotsDelay);
            if (delay > 0 && lastRequestByHost.TryGetValue(host, out last))
            {
                TimeSpan wait = last.AddMilliseconds(delay) - DateTime.Now;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
        }

        /// <summary>
        /// The http(s) links of a page to follow, one depth further, without fragments.
        /// </summary>
        private IEnumerable<PageToCrawl> GetLinks(CrawledPage page, HashSet<string> siteHosts)
        {
            var links = new List<PageToCrawl>();
            HtmlNode root = page.HtmlDocument.DocumentNode;
            if (page.Content.Bytes == null
                || (_config.MaxCrawlDepth > 0 && page.CrawlDepth >= _config.MaxCrawlDepth)
                || (!siteHosts.Contains(page.Uri.Host) && !_config.IsExternalPageLinksCrawlingEnabled)
                || (_config.IsRespectMetaRobotsNoFollowEnabled && root.SelectSingleNode("//meta[@name='robots' and contains(translate(@content, 'NOFLW', 'noflw'), 'nofollow')]") != null))
            {
                return links;
            }

            HtmlNodeCollection anchors = root.SelectNodes("//a[@href]");
            if (anchors == null)
            {
                return links;
            }
            foreach (HtmlNode anchor in anchors)
            {
                Uri link;
                if ((_config.IsRespectAnchorRelNoFollowEnabled && anchor.GetAttributeValue("rel", "").IndexOf("nofollow", StringComparison.OrdinalIgnoreCase) >= 0)
                    || !Uri.TryCreate(page.ResponseUri, HtmlEntity.DeEntitize(anchor.GetAttributeValue("href", "")).Trim(), out link)
                    || (link.Scheme != Uri.UriSchemeHttp && link.Scheme != Uri.UriSchemeHttps)
                    || (!_config.IsExternalPageCrawlingEnabled && !siteHosts.Contains(link.Host)))
                {
                    continue;
                }
                links.Add(new PageToCrawl { Uri = new Uri(link.GetLeftPart(UriPartial.Query)), ParentUri = page.Uri, CrawlDepth = page.CrawlDepth + 1 });
            }
            return links;
        }
    }
}
