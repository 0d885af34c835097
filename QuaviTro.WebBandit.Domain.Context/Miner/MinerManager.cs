/*
 * Loads miner plug-ins and display-artifact types from the application's assemblies, then crawls
 * pages using the project's crawler settings and sources. Run resets per-run state and applies
 * logging settings. It then either crawls from one fixed start URL when the whole web is searched,
 * or builds a fresh crawler for each included URL in turn, checking cancellation between URLs.
 * GetCrawler wires every crawler to the three page event handlers and two decision callbacks, all
 * of which read the shared project model while the crawl runs. For each completed page, every
 * selected miner digs artifacts out of the HTML and may save or post them, and the page is then
 * recorded in the shared crawler model under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Abot.Poco;
using QuaviTro.Framework.ToolBelt;
using QuaviTro.Framework.Threading;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Reflection;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Models;
using QuaviTro.WebBandit.Models.Models;
using QuaviTro.WebBandit.Models.ValueTypes;
using Abot.Core;
using Abot.Crawler;
using IMiner = QuaviTro.WebBandit.Models.IMiner;
using log4net.Config;
using log4net;
using log4net.Repository;

namespace QuaviTro.WebBandit.Domain.Context.Miner
{
    public class MinerManager
    {
        /// <summary>
        /// Start page for whole-web mode. GetConfiguration removes this exact string from the
        /// caller's exclusion list, so the crawl's first page is not refused by the exclusion
        /// check.
        /// </summary>
        private const string WebSearchStartUrl = "http://www.wikipedia.org/";

        /// <summary>
        /// Cancellation token
        /// </summary>
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Miner project
        /// </summary>
        private readonly ProjectModel _project;

        /// <summary>
        /// Pages mined count
        /// </summary>
        private int _pageMinedCounter;

        /// <summary>
        /// Current proxy server
        /// </summary>
        private ProxyServer _currentProxyServer;

        /// <summary>
        /// Static constructor
        /// </summary>
        static MinerManager()
        {
            // Configures log4net once per process from the application's XML configuration, before
            // any instance exists. ConfigureLogging later re-applies or resets that configuration
            // on each run.
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public MinerManager()
        {
            // Union drops assemblies that appear in more than one of the three sources, so both
            // loaders scan each assembly once.
            Assembly[] binAssemblies = AssemblyLocator.LoadedAssemblies.Union(AssemblyLocator.ReferencedAssemblies).Union(AssemblyLocator.BinAssemblies).ToArray();
            Miners = new MinerLoader().Load(binAssemblies);
            DisplayMiningArtifacts = new ViewArtifactsLoader().Load(binAssemblies);

            foreach (var miner in Miners)
            {
                // Each loaded miner's Log event writes the message to the event log and the full
                // exception text to the system log. The handler is attached once per manager
                // instance.
                miner.Log += e =>
                {
                    Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, e.Message));
                    Locator<DataRegistrar>.Value.SystemLog(e.ToString());
                };
            }

            // The project object is captured here. If the locator later returns a different
            // project object, this manager keeps using this one.
            _project = Locator<ProjectModel>.Value;
        }

        /// <summary>
        /// Loaded miners
        /// </summary>
        public IEnumerable<IMiner> Miners { get; private set; }

        /// <summary>
        /// Mined artifacts suitable for display
        /// </summary>
        public IEnumerable<IViewMinerArtifacts> DisplayMiningArtifacts { get; private set; }

        /// <summary>
        /// Returns a crawler for given exclusions
        /// </summary>
        /// <param name="exclusions">List of exlusions</param>
        /// <returns></returns>
        private IWebCrawler GetCrawler(List<string> exclusions = null)
        {
            // The configuration must be built first. Besides copying limits, it may remove the
            // start URL from the same exclusions list that ConfigureCrawler then captures in its
            // ShouldCrawlPage callback.
            CrawlConfiguration configuration = GetConfiguration(exclusions);
            PageRequester pageRequester = GetPageRequester(configuration);
            IWebCrawler crawler = Crawler.GetCrawler(configuration, pageRequester);
            ConfigureCrawler(crawler, exclusions);
            return crawler;
        }

        /// <summary>
        /// Returns the page requester for the configuration
        /// </summary>
        /// <param name="configuration">Crawler configuration</param>
        /// <returns>PageRequester object</returns>
        private PageRequester GetPageRequester(CrawlConfiguration configuration)
        {
            // Stays null when no proxy is configured, and that null is passed on to
            // Crawler.GetCrawler.
            PageRequester requester = null;
            if (_project.ProxyModel.UseProxyServer)
            {
                // With a proxy enabled, a custom requester built from the project's proxy model is
                // used for the crawler's page requests.
                requester = new CustomPageRequester(configuration, _project.ProxyModel);
            }
            return requester;
        }


        /// <summary>
        /// Craweler configuration
        /// </summary>
        /// <param name="exclusions">List of url exclusions</param>
        /// <returns>Crawl configuration</returns>
        private CrawlConfiguration GetConfiguration(List<string> exclusions = null)
        {
            // A new configuration is built from the current settings on every call, so settings
            // changed between included URLs apply to the next crawler.
            CrawlerSettingsModel crawlerSettings = _project.CrawlerSettings;
            var configuration = new CrawlConfiguration
            {
                CrawlTimeoutSeconds = crawlerSettings.CrawlDurationInSeconds,
                DownloadableContentTypes = "text/html,text/plain,text/xml,application/json",
                IsExternalPageCrawlingEnabled = crawlerSettings.TraverseExternalPages,
                IsExternalPageLinksCrawlingEnabled = crawlerSettings.TraverseExternalPagesLinks,
                IsRespectRobotsDotTextEnabled = crawlerSettings.RespectRobotsText,
                IsUriRecrawlingEnabled = crawlerSettings.UriRecrawling,
                MaxConcurrentThreads = crawlerSettings.MaximumConcurrentThreads,
                MaxPagesToCrawl = crawlerSettings.MaximumPagesToCrawl,
                MaxPagesToCrawlPerDomain = crawlerSettings.MaximumPagesToCrawlPerDomain,
                MinCrawlDelayPerDomainMilliSeconds = crawlerSettings.MinimumCrawlDelayPerDomainInMilliseconds,
                UserAgentString = crawlerSettings.UserAgentString,
                MaxMemoryUsageInMb = crawlerSettings.MaximumMemoryUsageInMb,
                MaxMemoryUsageCacheTimeInSeconds = crawlerSettings.MaximumMemoryUsageCacheTimeInSeconds,
                HttpRequestMaxAutoRedirects = crawlerSettings.HttpRequestMaxAutoRedirects,
                HttpRequestTimeoutInSeconds = crawlerSettings.HttpRequestTimeoutInSeconds,
                IsForcedLinkParsingEnabled = crawlerSettings.IsForcedLinkParsingEnabled,
                IsHttpRequestAutoRedirectsEnabled = crawlerSettings.IsHttpRequestAutoRedirectsEnabled,
                MinAvailableMemoryRequiredInMb = crawlerSettings.MinAvailableMemoryRequiredInMb,
                HttpServicePointConnectionLimit = crawlerSettings.HttpServicePointConnectionLimit,
                IsRespectAnchorRelNoFollowEnabled = crawlerSettings.IsRespectAnchorRelNoFollowEnabled,
                IsHttpRequestAutomaticDecompressionEnabled = crawlerSettings.IsHttpRequestAutomaticDecompressionEnabled,
                IsRespectMetaRobotsNoFollowEnabled = crawlerSettings.IsRespectMetaRobotsNoFollowEnabled,
                MaxCrawlDepth = crawlerSettings.MaxCrawlDepth,
                MaxPageSizeInBytes = crawlerSettings.MaxPageSizeInBytes,
                RobotsDotTextUserAgentString = crawlerSettings.RobotsDotTextUserAgentString,
                MaxRobotsDotTextCrawlDelayInSeconds = crawlerSettings.MaxRobotsDotTextCrawlDelayInSeconds
            };

            // Whole-web mode overrides the settings: external pages and their links are always
            // followed, and both page caps are raised to long.MaxValue. Other limits, such as the
            // crawl timeout, still come from settings.
            if (_project.Sources.SearchEntireWeb)
            {
                configuration.IsExternalPageCrawlingEnabled = true;
                configuration.IsExternalPageLinksCrawlingEnabled = true;
                configuration.MaxPagesToCrawl = long.MaxValue;
                configuration.MaxPagesToCrawlPerDomain = long.MaxValue;

                // List.Remove edits the caller's list in place, so the removal persists after Run
                // returns. The match is exact string equality, so a start URL without the trailing
                // slash is not removed.
                if (exclusions != null && exclusions.Contains(WebSearchStartUrl))
                {
                    exclusions.Remove(WebSearchStartUrl);
                }
            }

            return configuration;
        }

        /// <summary>
        /// Configures the crawler
        /// </summary>
        /// <param name="crawler">Crawler object</param>
        /// <param name="exclusions">List of exclusions</param>
        private void ConfigureCrawler(IWebCrawler crawler, IEnumerable<string> exclusions = null)
        {
            // Handlers are attached to each newly created crawler, and Run creates one crawler per
            // start URL.
            crawler.PageCrawlCompleted += CrawlerOnPageCrawlCompleted;
            crawler.PageCrawlDisallowed += CrawlerOnPageCrawlDisallowed;
            crawler.PageCrawlStarting += CrawlerOnPageCrawlStarting;

            //Register a lambda expression that will make a "blocking" decision whether the uri should be crawled or not, 
            //this delegate will be run before allowing a uri to be crawled. 
            crawler.ShouldCrawlPage((pageToCrawl, crawlContext) =>
            {
                // Sources and settings are read when each decision is made, not when the crawler
                // is built, so edits made during a crawl affect later pages.
                SourcesModel sources = _project.Sources;
                CrawlerSettingsModel settings = _project.CrawlerSettings;

                // ToList makes a fresh copy on each call, so adding the caller's exclusions never
                // alters the project's own list. A caller exclusion that equals an entry in
                // UrlsToInclude, by StringValue equality, is not added.
                var urlsToExclude = sources.UrlsToExclude.ToList();
                if (exclusions != null)
                {
                    urlsToExclude.AddRange(exclusions.Where(e => !sources.UrlsToInclude.Contains(new StringValue(e))).Select(e => new StringValue(e)));
                }

                foreach (StringValue value in urlsToExclude)
                {
                    // A malformed exclusion makes new Uri throw. The catch logs it and the loop
                    // moves on to the next entry, so one bad entry does not block the page.
                    try
                    {
                        // This is whole-URI equality, not a prefix test. Excluding a site root
                        // does not exclude the pages beneath it.
                        if (pageToCrawl.Uri == new Uri(value.Value))
                        {
                            return new CrawlDecision
                            {
                                Allow = false,
                                Reason = "Explicit application exclusions"
                            };
                        }

                        // This depth check sits inside the loop, so it runs only when at least one
                        // exclusion exists. It compares the page's link depth: with a limit of 5,
                        // a page 6 links away from its start page is refused.
                        if (!settings.TraverseEntireWebsite && pageToCrawl.CrawlDepth > settings.TraverseWebsiteToDepth)
                        {
                            return new CrawlDecision
                            {
                                Allow = false
                                , Reason = string.Format("Website depth limit of {0} reached", settings.TraverseWebsiteToDepth)
                            };
                        }
                    }
                    catch (Exception ex)
                    {
                        Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                        Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                    }
                }

                // Reached when no exclusion matches, including when the combined exclusion list is
                // empty.
                return new CrawlDecision { Allow = true };
            });

            crawler.ShouldDownloadPageContent((crawledPage, crawlContext) =>
            {
                // Settings are read again on each call, matching the ShouldCrawlPage callback.
                CrawlerSettingsModel settings = _project.CrawlerSettings;

                // Same depth limit applied again before content is downloaded, whether or not any
                // exclusions exist.
                if (!settings.TraverseEntireWebsite && crawledPage.CrawlDepth > settings.TraverseWebsiteToDepth)
                {
                    return new CrawlDecision
                    {
                        Allow = false
                        , Reason = string.Format("Website depth limit of {0} reached", settings.TraverseWebsiteToDepth)
                    };
                }

                return new CrawlDecision { Allow = true };
            });
        }

        /// <summary>
        /// Runs the miner
        /// </summary>
        /// <param name="cancellationToken">Cancellation token used by UI to stop miner</param>
        /// <param name="exclusions">Additional exlusions</param>
        public void Run(CancellationToken cancellationToken, List<string> exclusions = null)
        {
            // Sources are read once per run here; the callbacks still re-read them for each page.
            SourcesModel sources = _project.Sources;
            // Run never clears CrawledResults, so results from successive runs accumulate in the
            // shared crawler model.
            CrawlerModel crawler = Locator<CrawlerModel>.Value;

            // The token is stored before any crawl starts, so handlers running on crawler threads
            // see this run's token.
            _cancellationToken = cancellationToken;
            _pageMinedCounter = 0;

            // Logging is applied on every run, so changing EnableCrawlerLog takes effect at the
            // next Run.
            ConfigureLogging();

            if (sources.SearchEntireWeb)
            {
                IWebCrawler webCrawler = GetCrawler(exclusions);

                CrawlResult res = StartCrawling(webCrawler, new Uri(WebSearchStartUrl));
                // A null result means the crawl threw. StartCrawling has already logged the error,
                // and no detail is recorded.
                if (res != null)
                {
                    var details = CrawlingDetailResult.Get(res);
                    crawler.CrawledResults.Add(details);
                }
            }
            else
            {
                // Each included URL gets its own crawler, configuration and handlers, and the
                // crawls run one after another. An empty include list means nothing is crawled.
                foreach (StringValue value in sources.UrlsToInclude)
                {
                    IWebCrawler webCrawler = GetCrawler(exclusions);

                    // The Uri is built before StartCrawling's try block runs, so a malformed
                    // include entry throws out of Run instead of being logged.
                    CrawlResult res = StartCrawling(webCrawler, new Uri(value.Value));
                    if (res != null)
                    {
                        var details = CrawlingDetailResult.Get(res);
                        crawler.CrawledResults.Add(details);
                    }

                    // This check runs only after a crawl returns. During a crawl, the event
                    // handlers stop it through the context flag instead.
                    if (_cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Configures miner logging
        /// </summary>
        private void ConfigureLogging()
        {
            CrawlerSettingsModel settings = _project.CrawlerSettings;
            if (settings.EnableCrawlerLog)
            {
                // Re-reads the XML configuration, restoring appenders that an earlier run without
                // crawler logging had reset.
                XmlConfigurator.Configure();
            }
            else
            {
                // Resets the default repository, removing its configured appenders. This silences
                // every logger using that repository until logging is configured again.
                ILoggerRepository repository = LogManager.GetRepository();
                repository.ResetConfiguration();
            }
        }

        /// <summary>
        /// Starts the crawling process
        /// </summary>
        /// <param name="crawler">Crawler to start crawling</param>
        /// <param name="uri">Uri to start crawling</param>
        /// <returns>CrawlResult or null</returns>
        private CrawlResult StartCrawling(IWebCrawler crawler, Uri uri)
        {
            try
            {
                // Any exception from the crawl is logged and turned into null, so in Run one
                // failing start URL does not prevent the rest.
                return crawler.Crawl(uri);
            }
            catch (Exception ex)
            {
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Crawler page crawling started event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="pageCrawlStartingArgs">Page crawl starting arguments</param>
        private void CrawlerOnPageCrawlStarting(object sender, PageCrawlStartingArgs pageCrawlStartingArgs)
        {
            // Setting the stop flag is how a cancellation request reaches the crawl that is
            // already running. The infobar is still updated for this page.
            if (_cancellationToken.IsCancellationRequested)
            {
                pageCrawlStartingArgs.CrawlContext.IsCrawlStopRequested = true;
            }

            // Written without a lock, so when several threads start pages at once, the last write
            // wins.
            Locator<InfobarModel>.Value.UrlBeingProcessed = pageCrawlStartingArgs.PageToCrawl.Uri.ToString();
        }

        /// <summary>
        /// Crawler page crawling disallowed event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="pageCrawlDisallowedArgs">Page crawl disallowed arguments</param>
        private void CrawlerOnPageCrawlDisallowed(object sender, PageCrawlDisallowedArgs pageCrawlDisallowedArgs)
        {
            if (_cancellationToken.IsCancellationRequested)
            {
                pageCrawlDisallowedArgs.CrawlContext.IsCrawlStopRequested = true;
            }

            // The lock keeps the disallowed-page list and its counter updated together, one thread
            // at a time.
            lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
            {
                Locator<CrawlerModel>.Value.DisallowedPages.Add(new DisallowedReason(pageCrawlDisallowedArgs.DisallowedReason, pageCrawlDisallowedArgs.PageToCrawl.ToString()));
                Locator<InfobarModel>.Value.UrlsDisallowed++;
            }

            // The information entry is written after the lock has been released.
            Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Information, string.Format("Mining page {0} was disallowed for reason {1}", pageCrawlDisallowedArgs.PageToCrawl, pageCrawlDisallowedArgs.DisallowedReason)));
        }

        /// <summary>
        /// Crawler page crawling completed event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="pageCrawlCompletedArgs">Page crawl completed arguments</param>
        private void CrawlerOnPageCrawlCompleted(object sender, PageCrawlCompletedArgs pageCrawlCompletedArgs)
        {
            // Cancellation is flagged here too, but this page is still mined and recorded below.
            if (_cancellationToken.IsCancellationRequested)
            {
                pageCrawlCompletedArgs.CrawlContext.IsCrawlStopRequested = true;
            }

            if (Miners != null)
            {
                // Selection is read on every page, so turning a miner on or off during a crawl
                // affects later pages.
                IMiner[] settingsEnabledMiners = Miners.Where(miner => miner.Settings.IsSelected).ToArray();
                foreach (IMiner miner in settingsEnabledMiners)
                {
                    // Each miner has its own try block, so one miner's failure is logged and the
                    // remaining selected miners still process the page.
                    try
                    {
                        // ToArray runs the miner's dig once, so the emptiness test and the three
                        // uses that follow all share the same artifacts.
                        IArtifact[] artifacts = miner.Dig(pageCrawlCompletedArgs.CrawledPage.HtmlDocument, pageCrawlCompletedArgs.CrawledPage.Uri.ToString()).ToArray();
                        // Pages that yield no artifacts skip notification, saving and posting for
                        // that miner.
                        if (artifacts.Any())
                        {
                            miner.AlertObserversArtifactsFound(artifacts);

                            if (miner.CanSaveToDestinationFile)
                            {
                                miner.SaveArtifacts(artifacts);
                            }

                            if (miner.CanPostToUrl)
                            {
                                miner.PostToUrl(artifacts);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                        Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                    }
                }
            }

            // The page is recorded after mining, even if cancellation was requested or a miner
            // failed.
            lock (SynchronizationLock.GetLock(Naming.GetMethodKey()))
            {
                // Size is the content's byte length, or -1 when Content.Bytes is null. ParentUrl
                // is null when the page has no parent URI.
                Locator<CrawlerModel>.Value.CrawledPages.Add(new CrawledResultPage
                {
                    Url = pageCrawlCompletedArgs.CrawledPage.Uri.ToString(),
                    ParentUrl = pageCrawlCompletedArgs.CrawledPage.ParentUri != null ? pageCrawlCompletedArgs.CrawledPage.ParentUri.ToString() : null,
                    Depth = pageCrawlCompletedArgs.CrawledPage.CrawlDepth,
                    Size = pageCrawlCompletedArgs.CrawledPage.Content.Bytes != null ? pageCrawlCompletedArgs.CrawledPage.Content.Bytes.LongLength : -1
                });
                // Incremented inside the lock, so concurrent completions count every page.
                Locator<InfobarModel>.Value.UrlsProcessed++;
            }
        }
    }
}
